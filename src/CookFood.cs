/*
 * Lets the player drag an ingredient into the pot. A click on it starts a drag that follows the
 * mouse, and releasing anywhere else snaps it back to where it spawned. Touching the pot's trigger
 * mid-drag parks it beside the pot, starts its animation, particles and sound, and hands it to the
 * cooking display. After waitTime, the display calls FinishedAdd to destroy it.
 */
using UnityEngine;

public class CookFood : MonoBehaviour
{
    //时间
    public float waitTime = 1f;
    //扔进去之后的动画id
    public int stateID = 1;

    /// <summary>
    /// Start point recorded by Init; a released drag returns here.
    /// </summary>
    private Vector2 originPos = Vector2.zero;

    public string audioEffectName;
    public ParticleSystem ps;
    public Animator animator;

    public string Voice;

    private enum CookFoodState
    {
        wait,
        move,
        back,
        adding,
        finished
    }

    /// <summary>
    /// Only wait and move are handled each frame; adding and finished leave the object still until
    /// it is destroyed.
    /// </summary>
    private CookFoodState cookFoodState;

    // Use this for initialization
    void Start()
    {
        Init(transform.position);
         

        if (!string.IsNullOrEmpty(Voice))
        {
            VoiceManager.Instance.PlayVoices(Voice);
        }
    }

    public void Init(Vector2 pos)
    {
        originPos = pos;
        transform.position = pos;
    }

    // Update is called once per frame
    void Update()
    {
        switch (cookFoodState)
        {
            case CookFoodState.wait:
                UpdateWait();
                break;
            case CookFoodState.move:
                UpdateMove();
                break;
        }
    }

    private void UpdateWait()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (Singleton<CookShow>.Instance.IsCooked())
                return;

            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction);
            if (hit)
            {
                if (hit.collider.gameObject == gameObject)
                {
                    cookFoodState = CookFoodState.move;
                }
            }
        }
    }

    private void UpdateMove()
    {
        // Assigning a Vector2 drops the camera's z, so the dragged item stays at z 0.
        transform.position = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if (Input.GetMouseButtonUp(0))
        {
            transform.position = originPos;
            cookFoodState = CookFoodState.wait;
        }
    }

    //完成加入，销毁当前对象
    public void FinishedAdd()
    {
        cookFoodState = CookFoodState.finished;
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Once the pot is reached the state becomes adding, so a later mouse release or a second
        // pot contact has no effect.
        if (cookFoodState != CookFoodState.move)
            return;

        switch (collision.tag)
        {
            case "烹调锅":
                //播放对应动画
                transform.position = collision.gameObject.transform.position + new Vector3(2,2,0);
                animator.GetComponent<Animator>().SetInteger("state", stateID);
                ps.Play();

                Singleton<TipsDirection>.Instance.Close();

                Singleton<AudioManager>.Instance.PlayEffect(audioEffectName, false);

                Singleton<CookShow>.Instance.AddCookFood(this, waitTime);

                cookFoodState = CookFoodState.adding;
                break;
        }
    }
}
