/*
 * Runs a persistent clock and spawns three canvases from Resources/Prefabs, each at most once. A
 * recommendation canvas comes after recTimer seconds and a rating canvas after rateTimer seconds;
 * both also need time to be paused or isRightTime to be set. The LoadMoreOfUs_Open message sets
 * isRightTime and LoadMoreOfUs_Close clears it. A mini-game hint comes after miniTimer seconds,
 * but only while the main scene is active.
 */
using UnityEngine;

public class LoadMoreOfUs : Singleton<LoadMoreOfUs>
{
    [Tooltip("推荐的Canvas")]
    public string strNameOfRecPrefabs = "自动弹出游戏推荐Canvas";
    [Tooltip("弹出推荐组件的秒数")]
    public float recTimer = 180;

    [Tooltip("评分的Canvas")]
    public string strNameOfRatePrefabs = "自动弹出评分Canvas";
    [Tooltip("弹出评分组件的秒数")]
    public float rateTimer = 360;

    [Tooltip("主场景入口")]
    public string mainSceneName = "寿司游戏入口";

    [Tooltip("miniGame的手指组件")]
    public string strNameOfMiniPrefabs = "自动弹出小游戏点击提示Canvas";
    [Tooltip("弹出小游戏组件的秒数")]
    public float miniTimer = 240;

    /// <summary>
    /// This uses scaled time, so it does not grow while Time.timeScale is 0; the paused condition
    /// below only matters once a threshold has already been passed.
    /// </summary>
    private float _time;

    private bool isRecShowed;
    private bool isRateShowed;
    private bool isClickMeInvoked;

    private bool isRightTime;

    void Awake()
    {
        // Listeners are added before the duplicate check, and OnDestroy removes them, so a
        // duplicate that destroys itself also unregisters.
        MessageCenter.AddMsgListener("LoadMoreOfUs_Open", LoadMoreOfUs_Open);

        MessageCenter.AddMsgListener("LoadMoreOfUs_Close", LoadMoreOfUs_Close);
        // Any copy that is not the singleton instance destroys itself; the kept one survives scene
        // loads, so its clock runs across scenes.
        if (Singleton<LoadMoreOfUs>.Instance.gameObject != this.gameObject)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("LoadMoreOfUs_Open", LoadMoreOfUs_Open);
        MessageCenter.RemoveMsgListener("LoadMoreOfUs_Close", LoadMoreOfUs_Close);
    }
    void LoadMoreOfUs_Open(MessageEntity entity)
    {
        isRightTime = true;
    }

    void LoadMoreOfUs_Close(MessageEntity entity)
    {
        isRightTime = false;
    }

    void Start()
    {

    }
    void Update()
    {
        _time += Time.deltaTime;
        if (!isRecShowed && _time >= recTimer)
        {
            // With the defaults, at 180 s the recommendation waits until the first frame that is
            // paused or has received the open message, and the check repeats every frame until
            // then.
            if (Time.timeScale == 0 || isRightTime)
            {
                Instantiate(Resources.Load("Prefabs/" + strNameOfRecPrefabs));
                isRecShowed = true;
            }
        }

        if (!isRateShowed && _time >= rateTimer)
        {
            if (Time.timeScale == 0 || isRightTime)
            {
                Instantiate(Resources.Load("Prefabs/" + strNameOfRatePrefabs));
                isRateShowed = true;
            }

        }


        if (!isClickMeInvoked && _time >= miniTimer)
        {
            // The hint has no pause or message condition; it appears on the first frame past
            // miniTimer that the named main scene is active.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == mainSceneName)
            {
                Instantiate(Resources.Load("Prefabs/" + strNameOfMiniPrefabs));
                isClickMeInvoked = true;
            }
        }
    }
}
