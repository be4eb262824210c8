/*
 * Runs a "watch an ad to continue" offer that several mini-games share; the public flags select
 * which game it resumes. SetContinueUI stores a level index, loads localized sprites, slides the
 * panel in and starts a looping wiggle on the yes button. Yes asks the Android activity to show a
 * video. AfterVideoBasketBall plays a 3-2-1 countdown and then resumes the flagged game. Saying
 * no, dismissing the load-failure panel, or FailVideoBasketBall restores time and sends the game
 * to its retry or return path. Two games are notified through MessageCenter broadcasts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WatchVideoContinue : MonoBehaviour
{
    /// <summary>
    /// Holds the last object to run Awake.
    /// </summary>
    public static WatchVideoContinue Instance;

    public bool DodgeGame;
    public bool ShotGame;
    public bool HarvestingFruit;
    public bool SuperRotater;
    public bool AimedShot;
    public bool HighRisers;

    [SerializeField]
    private GameObject _continueUI;
    //根据顺序 0 是 1 否
    [SerializeField]
    private Button[] _continuebtn;

    //继续次数
    private int _continue;

    [SerializeField]
    private Text _time;

    private AndroidJavaObject ajc;

    [SerializeField]
    private GameObject _showloadfailUI;
    [SerializeField]
    private Button _showloadfailbtn;
    private int _dgindex;
    public bool _watchVideoContinue;
    private void Awake()
    {
        Instance = this;
    }
    public void CloseWatchVideo()
    {
        MessageCenter.DispatchMessage("CloseWatchVideo", null);
    }

    public void ShowLoadFail()
    {
        _showloadfailUI.SetActive(true);
        _continueUI.SetActive(false);
    }


    /// <summary> 播放视频 </summary>
    public void WatchVideoBasketBall()
    {
        // Looks up the running activity through UnityPlayer.currentActivity and calls its
        // ShowVideoAD method, which only exists in an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajc.Call("ShowVideoAD");
        Debug.Log("看广告继续");
    }

    /// <summary> 结束播放视频 继续游戏</summary>
    public void AfterVideoBasketBall()
    {
        // Time is restored before the countdown because DOTween's default tweens advance with
        // scaled time.
        Time.timeScale = 1;
        _continueUI.SetActive(false);
        _time.gameObject.SetActive(true);
        _time.text = "3";
        // Each number fades out while growing to double size over 1 s. The text then changes, and
        // alpha and scale snap back over 0.1 s. Every step starts in the previous scale tween's
        // OnComplete, which gives the nesting and about 3.2 s in total.
        _time.DOFade(0, 1);
        _time.transform.DOScale(2, 1).OnComplete(() =>
        {
            _time.text = "2";
            _time.DOFade(1, 0.1f);
            _time.transform.DOScale(1, 0.1f).OnComplete(() =>
            {
                _time.DOFade(0, 1);
                _time.transform.DOScale(2, 1).OnComplete(() =>
                {
                    _time.text = "1";
                    _time.DOFade(1, 0.1f);
                    _time.transform.DOScale(1, 0.1f).OnComplete(() =>
                    {
                        _time.DOFade(0, 1);
                        _time.transform.DOScale(2, 1).OnComplete(() =>
                        {
                            _time.gameObject.SetActive(false);
                            if (DodgeGame)
                            {
                                GameObject _dodgeCanvas = GameObject.Find("Canvas");
                                _dodgeCanvas.GetComponent<DodgeGameUI>().SetStart(true);
                                _dodgeCanvas.GetComponent<DodgeGameUI>().SetHp();
                                // _dgindex is the level index that SetContinueUI stored when the
                                // offer opened.
                                DodgeManager.Instance.CreateLevels(_dgindex);
                                DodgeManager.Instance.SetPlayerContinue();
                            }

                            if (HighRisers)
                            {
                                HighRisersManager.Instance.Continue();
                            }
                            
                            // These two broadcasts go out whatever the flags say; the listeners
                            // decide whether they apply.
                            MessageCenter.DispatchMessage("PillWatchVideoContinue", null);
                            MessageCenter.DispatchMessage("MiniCarContinue", null);
                            
                        });
                    });
                });
            });
        });
    }
    /// <summary>
    /// Static, so its value outlives this object and is shared by every instance; only the two load
    /// methods write it.
    /// </summary>
    public static bool IsLoadSuccess = true;

    /// <summary> 加载视频 失败 继续游戏</summary>
    public void LoadFailBasketBall()
    {
        IsLoadSuccess = false;
    }
    /// <summary> 加载视频 成功</summary>
    public void LoadSuccessBasketBall()
    {
        IsLoadSuccess = true;
    }
    /// <summary> 结束播放视频 不继续游戏</summary>
    public void FailVideoBasketBall()
    {
        Time.timeScale = 1;
        _continueUI.SetActive(false);
        if (DodgeGame)
        {
            GameObject.Find("Canvas").GetComponent<DodgeGameUI>().SetAgainUI();
        }

        if (HighRisers)
        {
            HighRisersManager.Instance.SetReturn();
        }
        MessageCenter.DispatchMessage("PillWatchVideoExit", null);
        MessageCenter.DispatchMessage("MiniCarExit", null);
    }

    private void Start()
    {
        // Ads are set up on the Android side only when this flag is set in the Inspector.
        if (_watchVideoContinue)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
            ajc.Call("InitVideoAds");
            Debug.Log("看看执行不");
        }
        
        _continuebtn[0].onClick.AddListener(()=>
        {
            WatchVideoBasketBall();
        });
        // The no button and the load-failure button repeat these steps. For HighRisers they call
        // HighRisersUI.SetReturnUI, while FailVideoBasketBall calls HighRisersManager.SetReturn.
        _continuebtn[1].onClick.AddListener(()=>
        {
            Debug.Log("看广告 按否");
            Time.timeScale = 1;
            _continueUI.SetActive(false);
            if (DodgeGame)
            {
                GameObject.Find("Canvas").GetComponent<DodgeGameUI>().SetAgainUI();
            }
            
            if (HighRisers)
            {
                GameObject.Find("Canvas").GetComponent<HighRisersUI>().SetReturnUI();
            }
            MessageCenter.DispatchMessage("PillWatchVideoExit", null);
            MessageCenter.DispatchMessage("MiniCarExit", null);
        });
        _showloadfailbtn.onClick.AddListener(()=>
        {
            Time.timeScale = 1;
            _showloadfailUI.SetActive(false);
            if (DodgeGame)
            {
                GameObject.Find("Canvas").GetComponent<DodgeGameUI>().SetAgainUI();
            }
            
            if (HighRisers)
            {
                GameObject.Find("Canvas").GetComponent<HighRisersUI>().SetReturnUI();
            }
            MessageCenter.DispatchMessage("PillWatchVideoExit", null);
            MessageCenter.DispatchMessage("MiniCarExit", null);
        });

    }
    
    public void SetContinueUI(int dgindex)
    {
        _dgindex = dgindex;
        // Child 1 is the panel image. It fades in and slides to local y 0 over 0.5 s, and only
        // then do the buttons fade in and the wiggle begin.
        _continueUI.transform.GetChild(1).GetComponent<Image>().sprite =
            LanguageLocalization.GetSprite("奖励界面UI");
        _continuebtn[0].GetComponent<Image>().sprite =
            LanguageLocalization.GetSprite("是");
        _continuebtn[1].GetComponent<Image>().sprite =
            LanguageLocalization.GetSprite("否");
        _continueUI.SetActive(true);
        _continueUI.transform.GetChild(1).GetComponent<Image>().DOFade(1, 0.5f);
        _continueUI.transform.GetChild(1).DOLocalMoveY(0, 0.5f).OnComplete(() =>
        {
            _continuebtn[0].GetComponent<Image>().DOFade(1, 0.5f);
            _continuebtn[1].GetComponent<Image>().DOFade(1, 0.5f);
            SetContinue();
        });
        
    }

    /// <summary>
    /// Traced cycle: at 0 s the button starts rotating to -20° and growing to 1.2. At 0.3 s button
    /// 2 appears and the shrink starts. At 0.6 s button 2 hides and the rotation to 20° starts. At
    /// 0.9 s the method calls itself again, so the cycle repeats every 0.9 s.
    /// </summary>
    private void SetContinue()
    {
        _continuebtn[0].transform.DOLocalRotate(new Vector3(0, 0, -20), 0.3f).OnComplete(() =>
        {
            _continuebtn[2].gameObject.SetActive(true);
        });
        _continuebtn[0].transform.DOScale(1.2f, 0.3f).OnComplete(() =>
        {
            _continuebtn[0].transform.DOScale(1, 0.3f).OnComplete(() =>
            {
                _continuebtn[0].transform.DOLocalRotate(new Vector3(0, 0, 20), 0.3f).OnComplete(() =>
                {
                    SetContinue();
                });
                _continuebtn[2].gameObject.SetActive(false);
            });
        });

    }

}
