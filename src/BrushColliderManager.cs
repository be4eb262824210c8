/*
 * Drives a brushing step in which the drawing image starts fully transparent and the player
 * presses on the brush to pick it up and drag it. Each HiddenCollider call made while dragging
 * counts colliderCount down, and at zero the brush hides. The image's alpha then rises by
 * Time.deltaTime per frame to 1, which takes about one second. After that objUnshow is hidden and
 * RollSushiManager.StartAddFood begins the next step. Releasing the button before the count runs
 * out returns the brush to wait and brings back the finger hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrushColliderManager : Singleton<BrushColliderManager>
{
    public GameObject objBrush;
    public GameObject objUnshow;
    public Image imgDraw;

    public int colliderCount;
    enum BCMState
    {
        wait,
        move,
        showing,
        showOver,
    }
    BCMState bcmState;

    public string Voice;

    // Start is called before the first frame update
    void Start()
    {
        // Alpha is zeroed on the image's material, so the drawing stays invisible until the
        // showing state raises it again.
        Color setColor = imgDraw.material.GetColor("_Color");
        setColor.a = 0;
        imgDraw.material.SetColor("_Color", setColor);

        Singleton<TipsFinger>.Instance.Show(objBrush.transform.position);
        if (!string.IsNullOrEmpty(Voice))
        {
            VoiceManager.Instance.PlayVoices(Voice);
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (bcmState)
        {
            case BCMState.wait:
                UpdateWait();
                break;
            case BCMState.move:
                UpdateMove();
                break;
            case BCMState.showing:
                UpdateShowing();
                break;
        }
    }

    void UpdateWait()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit)
            {
                // Only a press that lands on the brush's own 2D collider starts a drag; hits on
                // anything else are ignored.
                if (hit.collider.gameObject == objBrush.gameObject)
                {
                    Debug.Log("点中" + gameObject.name);
                    // 显示图片
                    Singleton<DrawMask>.Instance.SetAble(true);
                    Singleton<TipsFinger>.Instance.Close();
                    Singleton<TipsDirection>.Instance.Show(imgDraw.transform.position, TipsDirectionType.rotate);
                    bcmState = BCMState.move;
                }
            }
        }
    }

    void UpdateMove()
    {
        // The brush follows the pointer offset by one unit right and one unit up. For example, a
        // pointer at world (2, 3) places the brush at (3, 4).
        objBrush.transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector2(1, 1);
        if (Input.GetMouseButtonUp(0))
        {
            Singleton<DrawMask>.Instance.SetAble(false);
            Singleton<TipsFinger>.Instance.Show(objBrush.transform.position);
            Singleton<TipsDirection>.Instance.Close();
            bcmState = BCMState.wait;
        }
    }

    void UpdateShowing()
    {
        Color setColor = imgDraw.material.GetColor("_Color");
        setColor.a += Time.deltaTime;
        // Clamping to exactly 1 makes the test below succeed once, so the state leaves showing and
        // the follow-up calls run a single time.
        setColor.a = setColor.a >= 1 ? 1 : setColor.a;
        imgDraw.material.SetColor("_Color", setColor);

        if (setColor.a >= 1)
        {
            Debug.Log("显示完毕");
            bcmState = BCMState.showOver;

            Singleton<TipsFinger>.Instance.Close();
            Singleton<TipsDirection>.Instance.Close();
            objUnshow.SetActive(false);
            Singleton<RollSushiManager>.Instance.StartAddFood();

        }
    }

    public bool IsShowOver()
    {
        if (bcmState != BCMState.showOver)
        {
            return false;
        }

        return true;
    }

    public void HiddenCollider()
    {
        // Calls outside the move state do nothing, so collisions after release or after the image
        // has appeared never lower the count.
        if (bcmState != BCMState.move)
        {
            return;
        }

        colliderCount--;
        Singleton<AudioManager>.Instance.PlayEffect("刷1");

        // With colliderCount at 3, the third call made while dragging switches to showing. Later
        // calls are then ignored because the state is no longer move.
        if (colliderCount <= 0)
        {
            Debug.Log("开始显示");
            objBrush.SetActive(false);
            bcmState = BCMState.showing;
        }
    }
}
