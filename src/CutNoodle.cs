/*
 * Runs a noodle-cutting minigame as a small state machine driven from Update. Start subscribes to
 * the machine armature's COMPLETE event, then after 0.5 s spawns a raw noodle and plays the making
 * animation. The noodle stretches along x until a release past 1.5 plays "cut" at six times speed.
 * When "cut" completes, the raw noodle is swapped for a cut noodle under objParent, which after
 * another 0.5 s flies to the container at curPhase and shrinks on the way. Each arrival advances
 * curPhase and either starts the next round or, after the last container, records and stops the
 * timer and finishes the game.
 */
using System.Collections;
using System.Collections.Generic;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public class CutNoodle : MonoBehaviour
{
    /// <summary>
    /// 面条原材料
    /// </summary>
    public GameObject prefNoodle;
    /// <summary>
    /// 切完面
    /// </summary>
    public GameObject prefCutNoodle;

    /// <summary>
    /// Distance from objParent to the current container, captured when "cut" completes;
    /// UpdateCutting divides the remaining distance by its length to get the shrink ratio.
    /// </summary>
    private Vector2 originDis = Vector2.zero;

    public SpriteRenderer spriteRenderer;
    public UnityArmatureComponent mechine;

    //存放面条的容器
    public GameObject objParent;
    public GameObject[] objContainers;
    /// <summary>
    /// Index into objContainers for the noodle in flight; it only advances when a noodle lands.
    /// </summary>
    private int curPhase = 0;

    private GameObject objNoodle;
    // 面条的制作种类
    private enum CutNoodleState 
    {
        wait,
        //自动制作面条
        making,
        //按下按钮，切面条
        cutOff,
        //面条的滑动
        cutting,
        /// <summary>
        /// Entered after the release; Update does nothing here, and the "cut" COMPLETE callback
        /// moves the flow on. Update also ignores wait and cutOff, which are left by coroutines.
        /// </summary>
        waitToCut,
    }

    //当前状态
    private CutNoodleState cutNoodleState = CutNoodleState.wait;
    // Start is called before the first frame update
    void Start()
    {
        mechine.AddEventListener(EventObject.COMPLETE, FinishedAnimation);
        StartCoroutine(OpenMechine(0.5f));
        SushiMakeTimer.Instance.StartTimer();
        SceneLoader.Instance.ShowScene();
        VoiceManager.Instance.PlayVoices("点击面条机器制作面条");
    }

    // Update is called once per frame
    void Update()
    {
        switch (cutNoodleState)
        {
            case CutNoodleState.wait:
                break;
            case CutNoodleState.making:
                UpdateMaking();
                break;
            case CutNoodleState.cutOff:
                break;
            case CutNoodleState.cutting:
                UpdateCutting();
                break;
        }
    }
    //制作面条中
    private void UpdateMaking()
    {
        Vector3 noodleScale = objNoodle.transform.localScale;
        // x grows by one third per second, so from an x scale of 1 the 1.5 threshold is reached
        // after 1.5 seconds.
        noodleScale.x += Time.deltaTime / 3;
        objNoodle.transform.localScale = noodleScale;

        // The activeSelf check stops the finger tip from being re-shown every frame once it is
        // visible.
        if (noodleScale.x > 1.5f && !TipsFinger.Instance.boneFinger.gameObject.activeSelf)
        {
            TipsFinger.Instance.Show(objParent.transform.position);
        }

        // A release before the noodle passes 1.5 is ignored and stretching continues.
        if (Input.GetMouseButtonUp(0) && noodleScale.x > 1.5)
        {
            AudioManager.Instance.PlayEffect("通用动作2");
            mechine.animation.timeScale = 6;
            // Play count 1 runs "cut" once, so COMPLETE fires and FinishedAnimation can swap the
            // noodle.
            mechine.animation.Play("cut",1);
            // Leaving making stops the stretching and prevents a second cut from the same noodle.
            cutNoodleState = CutNoodleState.waitToCut;
        }
    }
    //切面中
    private void UpdateCutting()
    {
        
        Vector2 curPos = objNoodle.transform.position;
        // Moves in a straight line at 30 world units per second and never overshoots the
        // container.
        Vector2 movePos = Vector2.MoveTowards(curPos, objContainers[curPhase].transform.position, Time.deltaTime * 30f);
        objNoodle.transform.position = movePos;
        // Uses the position from before this frame's step, so the ratio lags one frame behind the
        // move.
        Vector2 curDis = (Vector2)objContainers[curPhase].transform.position - curPos;
        float scale = curDis.magnitude / originDis.magnitude;
        // The ratio is pulled 20% toward 1, so the noodle never shrinks below 0.2. Halfway gives
        // 0.5 + 0.5 × 0.2 = 0.6, and arrival gives 0.2.
        scale += (1 - scale) * 0.2f;
        Vector3 localScale = objNoodle.transform.localScale;
        localScale.y = localScale.z = localScale.x = scale;
        objNoodle.transform.localScale = localScale;
        float moveDis = (curPos - movePos).magnitude;
        // The step only shrinks to 0.01 or less once the remaining distance is that small, which
        // counts as arrival.
        if (moveDis <= 0.01f)
        {
            // cutOff parks Update until OpenMechine starts the next round or the game ends.
            cutNoodleState = CutNoodleState.cutOff;
            curPhase++;
            if (curPhase >= objContainers.Length)
            {
                Debug.Log("完成");
                SushiMakeTimer.Instance.RecordTime();
                SushiMakeTimer.Instance.StopTimer();
                GameManager.Instance.GameFinished();

            }
            else 
            {
                // CreateNoodle replaces objNoodle without destroying the landed cut noodle, so it
                // stays in its container.
                StartCoroutine(OpenMechine(0.5f));
            }
        }
    }

    private IEnumerator OpenMechine(float seconds) 
    {
        yield return new WaitForSeconds(seconds);
        CreateNoodle();
        Making();
    }
    /// <summary>
    /// 创建辅料
    /// </summary>
    public void CreateNoodle()
    {
        // Created with no parent, at the prefab's own transform.
        objNoodle = Instantiate(prefNoodle);
    }

    /// <summary>
    /// 开始制作面食
    /// </summary>
    public void Making()
    {
        // A play count of 0 loops the making animation until "cut" replaces it.
        mechine.animation.Play("makenoodle",0);
        cutNoodleState = CutNoodleState.making;
    }

    /// <summary>
    /// 当动画完成时回调此函数
    /// </summary>
    /// <param name="type"></param>
    /// <param name="eventObj"></param>
    private void FinishedAnimation(string type, EventObject eventObj)
    {
        switch (type)
        {
            case EventObject.COMPLETE:
                switch (eventObj.animationState.name)
                {
                    case "cut":
                        // The stretched raw noodle is discarded and replaced by the cut-noodle
                        // prefab.
                        Destroy(objNoodle);
                        objNoodle = Instantiate(prefCutNoodle);
                        objNoodle.transform.SetParent(objParent.transform, false);
                        // The cut noodle starts at objParent's origin, which is why originDis is
                        // measured from objParent.
                        objNoodle.transform.localPosition = Vector3.zero;
                        objNoodle.GetComponent<Animator>().SetInteger("state",0);
                        // Uses the curPhase container, which is the same one UpdateCutting will
                        // target.
                        originDis = objContainers[curPhase].transform.position - objParent.transform.position;
                        // Resets the six-times speed set for "cut" so the next making animation
                        // plays normally.
                        mechine.animation.timeScale = 1;
                        StartCoroutine(MoveToContainer(0.5f));
                        TipsFinger.Instance.Close();
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// The 0.5 s delay lets the Animator's state 0 play. Disabling the Animator before entering
    /// cutting leaves position and scale to UpdateCutting.
    /// </summary>
    private IEnumerator MoveToContainer(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        objNoodle.GetComponent<Animator>().enabled = false;
        cutNoodleState = CutNoodleState.cutting;
    }
}
