/*
 * Runs the rolling sequence. Start hides the container and picks the food object for the selected
 * dish. StartAddFood, called by BrushColliderManager, shows that food and counts placements
 * through AddFoodCount. When the count reaches zero, the player drags upward to roll the bamboo
 * curtain, then downward to unroll it. Each drag scrubs a DragonBones animation in proportion to
 * distance, and each stage completes at maxMoveDis world units. Finishing the unroll records and
 * stops the timer and calls GameManager.GameFinished.
 */
using System.Collections.Generic;
using UnityEngine;
using DragonBones;

public class RollSushiManager : Singleton<RollSushiManager>
{
    public UnityArmatureComponent bambooCurtain;

    public GameObject objContainer;
    public GameObject objBambooCurtain;
    public GameObject objBambooCurtainHandle;

    public GameObject objFood1;
    public GameObject objFood2;
    /// <summary>
    /// The number of pieces still needed before rolling can start; it drops by one per placement.
    /// </summary>
    public int addFoodCount = 6;
    /// <summary>
    /// The pieces placed so far; all of them are blanked through Remove once the curtain is fully
    /// rolled up.
    /// </summary>
    List<RollSushi> listRollSushi = new List<RollSushi>();

    Vector2 startPos = Vector2.zero;

    enum RollSushiState
    {
        wait,
        stall,
        addFood,
        rollUp, // 寿司卷的初始姿态
        rollDown, // 拉竹帘下来
        finished,
    }
    RollSushiState rollSushiState;
    /// <summary>
    /// Vertical drag accumulated in the current roll stage, in world units. It is capped at
    /// maxMoveDis and reset to zero by StartRollUp and StartRollDown.
    /// </summary>
    float moveDis;
    /// <summary>
    /// The offset from the handle to the grab point, kept so the handle moves with the pointer
    /// without jumping under it.
    /// </summary>
    Vector2 toBambooCurtainHandle = Vector2.zero;
    float maxMoveDis = 6;

    GameObject objCurFood;

    // Start is called before the first frame update
    void Start()
    {
        objContainer.SetActive(false);
        // Each recognised dish name selects one of the two food objects.
        switch (Singleton<DataManager>.Instance.GetGameData().selectDishName)
        {
            case "金枪鱼芒果青瓜卷寿司":
                objCurFood = objFood1;
                break;
            case "三文鱼牛油果青瓜卷寿司":
                objCurFood = objFood2;
                break;
        }

        Singleton<SushiMakeTimer>.Instance.StartTimer();
        Singleton<SceneLoader>.Instance.ShowScene();
    }

    // Update is called once per frame
    void Update()
    {
        switch (rollSushiState)
        {
            case RollSushiState.rollUp:
                UpdateRollUp();
                break;
            case RollSushiState.rollDown:
                UpdateRollDown();
                break;
        }
    }

    void UpdateRollUp()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            toBambooCurtainHandle = startPos - (Vector2)objBambooCurtainHandle.transform.position;
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                Vector2 nextPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 moveDir = nextPos - startPos;
                startPos = nextPos;
                // A downward step only re-anchors the grab point and adds nothing, so only upward
                // motion advances the roll.
                if (moveDir.y < 0)
                {
                    startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    toBambooCurtainHandle = startPos - (Vector2)objBambooCurtainHandle.transform.position;
                    return;
                }

                moveDis += moveDir.y;
                // For example, a moveDis of 5.7 plus a step of 0.5 gives 6.2, which is clamped to
                // 6.
                moveDis = moveDis >= maxMoveDis ? maxMoveDis : moveDis;
                objBambooCurtainHandle.transform.position = nextPos - toBambooCurtainHandle;

                // Play is called to obtain the animation state and its totalTime.
                // GotoAndStopByTime then freezes the curtain at the fraction of the drag already
                // done. For example, a moveDis of 3 out of 6 with a two-second animation shows the
                // frame at 1 second.
                DragonBones.AnimationState state = bambooCurtain.animation.Play("roll", -1);
                float currentTime = moveDis / maxMoveDis * state.totalTime;
                bambooCurtain.animation.GotoAndStopByTime("roll", currentTime);

                if (moveDis >= maxMoveDis)
                {
                    Singleton<AudioManager>.Instance.PlayEffect("刷东西");
                    StartRollDown();
                    // A full roll-up switches to the unroll stage and blanks every placed piece.
                    foreach (RollSushi rollSushi in listRollSushi)
                    {
                        rollSushi.Remove();
                    }
                }
            }
        }
    }

    void UpdateRollDown()
    {
        if (Input.GetMouseButtonDown(0))
        {
            startPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                Vector2 nextPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Vector2 moveDir = nextPos - startPos;
                startPos = nextPos;
                // In this stage upward steps are skipped and only the size of downward steps is
                // added.
                if (moveDir.y > 0)
                    return;

                moveDis += Mathf.Abs(moveDir.y);
                moveDis = moveDis >= maxMoveDis ? maxMoveDis : moveDis;

                DragonBones.AnimationState state = bambooCurtain.animation.Play("unroll", -1);
                float currentTime = moveDis / maxMoveDis * state.totalTime;
                bambooCurtain.animation.GotoAndStopByTime("unroll", currentTime);

                if (moveDis >= maxMoveDis)
                {
                    Singleton<AudioManager>.Instance.PlayEffect("刷东西");
                    Debug.Log("完成卷寿司");

                    Singleton<TipsFinger>.Instance.Close();
                    Singleton<TipsDirection>.Instance.Close();

                    Singleton<SushiMakeTimer>.Instance.RecordTime();
                    Singleton<SushiMakeTimer>.Instance.StopTimer();

                    Singleton<GameManager>.Instance.GameFinished();

                    rollSushiState = RollSushiState.finished;
                }
            }
        }
    }

    public void AddFoodCount(RollSushi rollSushi)
    {
        Singleton<AudioManager>.Instance.PlayEffect("摆1");
        // Starting from 6, the sixth placement brings the count to 0, which hides the food source
        // and starts the roll-up.
        addFoodCount--;

        listRollSushi.Add(rollSushi);

        if (addFoodCount <= 0)
        {
            objCurFood.SetActive(false);
            StartRollUp();
        }
    }

    public void SetContainerVisible(bool val)
    {
        objContainer.SetActive(val);
        if (val)
        {
            Singleton<TipsFinger>.Instance.Close();
            // The direction hint sits at the midpoint between the container and the food source.
            Singleton<TipsDirection>.Instance.Show((objContainer.transform.position + objCurFood.transform.position) / 2, TipsDirectionType.left);
        }
        else
        {
            // The finger hint returns to the food only while placement is still running. RollSushi
            // hides the container right after the last AddFoodCount, and by then the state has
            // become rollUp, so the roll-up hint is kept.
            if (rollSushiState == RollSushiState.addFood)
            {
                Singleton<TipsDirection>.Instance.Close();
                Singleton<TipsFinger>.Instance.Show(objCurFood.transform.position);
            }
        }
    }

    public bool IsAddFood()
    {
        if (rollSushiState != RollSushiState.addFood)
        {
            return false;
        }

        return true;
    }

    void StartRollUp()
    {
        // The brushing step's object is deactivated so its Update no longer runs during rolling.
        Singleton<BrushColliderManager>.Instance.gameObject.SetActive(false);

        Singleton<TipsFinger>.Instance.Close();
        Singleton<TipsDirection>.Instance.Show(objBambooCurtain.transform.position, TipsDirectionType.up);
        objBambooCurtain.SetActive(true);
        bambooCurtain.animation.Stop();
        // Resetting moveDis makes the scrubbing begin at the start of the roll animation.
        moveDis = 0;
        rollSushiState = RollSushiState.rollUp;

        VoiceManager.Instance.PlayVoices("按照提示方向拖动卷起竹帘");
    }

    void StartRollDown()
    {
        moveDis = 0;

        Singleton<TipsFinger>.Instance.Close();
        Singleton<TipsDirection>.Instance.Show(objBambooCurtain.transform.position, TipsDirectionType.down);
        rollSushiState = RollSushiState.rollDown;
    }

    public void StartAddFood()
    {
        objCurFood.SetActive(true);
        Singleton<TipsFinger>.Instance.Show(objCurFood.transform.position);
        rollSushiState = RollSushiState.addFood;

        VoiceManager.Instance.PlayVoices("拖动食材把他们放在米饭上");
    }
}
