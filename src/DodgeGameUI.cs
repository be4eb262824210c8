/*
 * Drives the UI of a timed dodge minigame: nine level buttons unlocked from PlayerPrefs progress,
 * a pause panel, and retry and next panels. A level button calls PlayVSDB, which plays an intro
 * DragonBones animation. That animation's completion runs OnStart, which has DodgeManager build
 * the level and plays a ready animation whose completion runs OnStartTime to start the countdown.
 * Update counts the timer down and, at zero, tells DodgeManager the level is won and saves
 * progress; failures arrive through the two SetAgainUI overloads. Time.timeScale is shared state:
 * pausing and the fail panel set it to 0, and most buttons set it back to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using DragonBones;
using UnityEngine.Events;

public class DodgeGameUI : MonoBehaviour
{
    /// <summary>
    /// Cleared while a pause-panel tween runs and set again in that tween's onComplete, so clicks
    /// during the slide are ignored.
    /// </summary>
    private bool _isPauseBtn = true;
    /// <summary>
    /// True while the pause panel is hidden; each accepted pause click flips it to choose between
    /// opening and closing.
    /// </summary>
    private bool _isPauseClosed = true;
    [SerializeField]
    private Button _returnBtn;
    [SerializeField]
    private Button[] _pauseBtn;
    [SerializeField]
    private GameObject _pauseUI;
    [SerializeField]
    private Text _timeUI;
    private bool _isStart = false;
    /// <summary>
    /// Seconds left in the current level; set by PlayVSDB and counted down in Update while _isStart
    /// is true.
    /// </summary>
    private float _time = 10;
    [SerializeField]
    private Button[] _levelbtns;
    [SerializeField]
    private UnityArmatureComponent _vsDB;
    [SerializeField]
    private UnityArmatureComponent _tipsDB;
    /// <summary>
    /// Level prefab index handed to DodgeManager.CreateLevels; it also picks which button panel is
    /// hidden and later shown again.
    /// </summary>
    private int _index;
    [SerializeField]
    private GameObject _againUI;
    [SerializeField]
    private Button _againbtn;
    [SerializeField]
    private GameObject _nextUI;
    [SerializeField]
    private Button _nextbtn;
    [SerializeField]
    private ParticleSystem[] _texiao;
    /// <summary>
    /// Progress slot of the running level: Update uses it to advance the saved unlock keys, and the
    /// next button uses it to unlock _levelbtns[_dgindex + 3].
    /// </summary>
    private int _dgindex;
    [SerializeField]
    public bool _watchVideoContinue;
    /// <summary>
    /// Failure count for the current level, reset by PlayVSDB. Each failure adds 1 when
    /// _watchVideoContinue is set and 2 otherwise, so a value of exactly 1 marks the first failure
    /// that gets the video-continue offer.
    /// </summary>
    private int _watchvideocontinue = 0;
    /// <summary>
    /// Lets SetAgainUI(int) act only once per second; it is cleared on entry and set back by a
    /// one-second delayed action.
    /// </summary>
    private bool level3 = true;
    private int _levelindex;
    /// <summary>
    /// Stores the level number so later UmengEndLevel calls report the same level; otherwise it
    /// only logs.
    /// </summary>
    public void UmentStartLevel(int level) //传递关卡
    {
        _levelindex = level;
        Debug.Log("Level_DodgeGame_" + level);
    }

    public void UmengEndLevel(int level) //传递关卡
    {
        Debug.Log("Level_DodgeGame_" + level);
    }

    /// <summary>
    /// Buttons form three columns of three (0,3,6 / 1,4,7 / 2,5,8), each with its own PlayerPrefs
    /// key holding the highest unlocked button index. Unlocking enables the button and hides its
    /// first child. Example: DodgeGameindex1 = 7 unlocks buttons 4 and 7, while a missing key reads
    /// 0 and unlocks nothing in that column.
    /// </summary>
    private void LevelPrefs()
    {
        int level1 = PlayerPrefs.GetInt("DodgeGameindex");
        int level2 = PlayerPrefs.GetInt("DodgeGameindex1");
        int level3 = PlayerPrefs.GetInt("DodgeGameindex2");
        Debug.Log(level1);
        // The first key stores a row count rather than a button index, so i * 3 maps 1 to button 3
        // and 2 to button 6.
        for (int i = 1; i <= level1; i++)
        {
            _levelbtns[i * 3].interactable = true;
            _levelbtns[i * 3].transform.GetChild(0).gameObject.SetActive(false);
        }

        for (int i = 4; i <= level2; i += 3)
        {
            _levelbtns[i].interactable = true;
            _levelbtns[i].transform.GetChild(0).gameObject.SetActive(false);
        }

        for (int i = 5; i <= level3; i += 3)
        {
            _levelbtns[i].interactable = true;
            _levelbtns[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        LevelPrefs();
        _returnBtn.onClick.AddListener(() =>
        {
            UmengEndLevel(_levelindex);
            UI_ShowAd.Instance.HideNative();
            AudioManager.Instance.PlayEffect("openChest", false);
            Time.timeScale = 1;
            Debug.Log("点击返回");
            SceneLoader.Instance.LoadScene("寿司游戏入口", true, false);
        });
        //点击暂停
        _pauseBtn[0].onClick.AddListener(() =>
        {
            Debug.Log("点击暂停");
            UI_ShowAd.Instance.HideNative();
            AudioManager.Instance.PlayEffect("openChest", false);
            // Open path: shows the panel and slides it and the two buttons in. timeScale is set to
            // 0 only in onComplete because DOTween runs on scaled time by default, and the slide
            // would freeze otherwise.
            if (_isPauseBtn == true)
            {
                _isPauseBtn = false;
                if (_isPauseClosed == true)
                {
                    _pauseBtn[1].transform.parent.GetChild(0).gameObject.SetActive(true);
                    _pauseUI.transform.parent.gameObject.SetActive(true);
                    _isPauseClosed = !_isPauseClosed;
                    _pauseUI.transform.DOLocalMoveY(255, 0.1f);
                    _pauseBtn[1].transform.DOLocalMoveX(133, 0.1f).SetEase(Ease.OutBack);
                    _pauseBtn[2].transform.DOLocalMoveX(-133, 0.1f).SetEase(Ease.OutBack).onComplete = delegate
                    {
                        _isPauseBtn = true;
                        Time.timeScale = 0;
                    };
                }
                else
                {
                    // Close path: timeScale returns to 1 first so the 0.2 s slide-out can play,
                    // and the panel's parent is deactivated only after that slide finishes.
                    _pauseBtn[1].transform.parent.GetChild(0).gameObject.SetActive(false);
                    _isPauseBtn = false;
                    _isPauseClosed = !_isPauseClosed;
                    Time.timeScale = 1;
                    _pauseUI.transform.DOLocalMoveY(800, 0.2f);
                    _pauseBtn[1].transform.DOLocalMoveX(1376, 0.2f).SetEase(Ease.OutBack);
                    _pauseBtn[2].transform.DOLocalMoveX(-1420, 0.2f).SetEase(Ease.OutBack).onComplete = delegate
                    {
                        _isPauseBtn = true;
                        _pauseUI.transform.parent.gameObject.SetActive(false);
                        UI_ShowAd.Instance.HideNative();
                    };
                }
            }

        });

        //点击重来
        _pauseBtn[1].onClick.AddListener(() =>
        {
            // Retry from the pause panel: reports the level end, restores normal time and reloads
            // the DodgeGame scene; the tweens after it move the pause widgets back to their hidden
            // positions.
            UmengEndLevel(_levelindex);
            AudioManager.Instance.PlayEffect("openChest", false);
            _pauseBtn[1].transform.parent.GetChild(0).gameObject.SetActive(false);
            Debug.Log("点击重来");
            Time.timeScale = 1;
            SceneManager.LoadScene("DodgeGame");
            _pauseUI.transform.DOLocalMoveY(800, 0.2f);
            _pauseBtn[1].transform.DOLocalMoveX(1376, 0.2f).SetEase(Ease.OutBack);
            _pauseBtn[2].transform.DOLocalMoveX(-1420, 0.2f).SetEase(Ease.OutBack);
            UI_ShowAd.Instance.HideNative();
        });
        //点击再来
        _againbtn.onClick.AddListener(() =>
        {
            // Again, after a failure: slides the fail panel out over 0.5 s, then resets the timer
            // and level through SetTime and moves the pause button away. The scene reloads only
            // after that last slide finishes.
            UmengEndLevel(_levelindex);
            Time.timeScale = 1;
            _pauseBtn[0].interactable = true;
            _againUI.transform.GetChild(2).transform.DOLocalMoveY(660, 0.5f);
            _againbtn.transform.DOLocalMoveY(-785, 0.5f).SetEase(Ease.OutBack).onComplete = delegate
            {
                SetTime(10);
                _againUI.SetActive(false);
                _pauseBtn[0].transform.DOLocalMoveX(-881, 0.5f).onComplete = delegate
                {
                    SceneManager.LoadScene("DodgeGame");
                };
                AudioManager.Instance.StopAllEffectAndVoice();
            };
            UI_ShowAd.Instance.HideNative();
        });
        //点击继续
        _nextbtn.onClick.AddListener(() =>
        {
            // Next, after a win: once the panel slides out, it resets the level, unlocks the
            // button three places further down the same column and plays an effect on it. Example:
            // _dgindex 1 unlocks button 4 with _texiao[0], while _dgindex 4 unlocks button 7 with
            // _texiao[1], the effect used for the last row.
            UmengEndLevel(_levelindex);
            Time.timeScale = 1;
            _pauseBtn[0].interactable = true;
            _nextUI.transform.GetChild(2).transform.DOLocalMoveY(650, 0.5f);
            _nextbtn.transform.DOLocalMoveY(-720, 0.5f).SetEase(Ease.OutBack).onComplete = delegate
            {
                SetTime(10);
                _nextUI.SetActive(false);
                _pauseBtn[0].transform.DOLocalMoveX(-881, 0.5f);
                AudioManager.Instance.StopAllEffectAndVoice();
                _levelbtns[_dgindex + 3].interactable = true;
                _levelbtns[_dgindex + 3].transform.GetChild(0).gameObject.SetActive(false);
                if (_dgindex + 3 <= 5)
                {
                    AudioManager.Instance.PlayEffect("razar", false);
                    Instantiate(_texiao[0]).transform.position = _levelbtns[_dgindex + 3].transform.position;
                }
                else
                {
                    AudioManager.Instance.PlayEffect("razar", false);
                    Instantiate(_texiao[1]).transform.position = _levelbtns[_dgindex + 3].transform.position;
                }
            };
            UI_ShowAd.Instance.HideNative();
        });

        // Buttons 0 to 5 map to intro types 1, 2, 3 twice, with 10 s and then 20 s. Buttons 6 to 8
        // use intro types 7, 8 and 3 with 30, 35 and 40 s, and reuse progress slots 3, 4 and 5.
        _levelbtns[0].onClick.AddListener(() =>
        {
            PlayVSDB(1, 10, 0);
            UmentStartLevel(1);
        });

        _levelbtns[1].onClick.AddListener(() =>
        {
            PlayVSDB(2, 10, 1);
            UmentStartLevel(2);
        });

        _levelbtns[2].onClick.AddListener(() =>
        {
            PlayVSDB(3, 10, 2);
            UmentStartLevel(3);
        });

        _levelbtns[3].onClick.AddListener(() =>
        {
            PlayVSDB(1, 20, 3);
            UmentStartLevel(4);
        });


        _levelbtns[4].onClick.AddListener(() =>
        {
            PlayVSDB(2, 20, 4);
            UmentStartLevel(5);
        });

        _levelbtns[5].onClick.AddListener(() =>
        {
            PlayVSDB(3, 20, 5);
            UmentStartLevel(6);
        });


        _levelbtns[6].onClick.AddListener(() =>
        {
            PlayVSDB(7, 30, 3);
            UmentStartLevel(7);
        });

        _levelbtns[7].onClick.AddListener(() =>
        {
            PlayVSDB(8, 35, 4);
            UmentStartLevel(8);
        });


        _levelbtns[8].onClick.AddListener(() =>
        {
            PlayVSDB(3, 40, 5);
            UmentStartLevel(9);
        });
    }

    public void SetStart(bool b)
    {
        _isStart = b;
    }

    /// <summary>
    /// Fail handler for timed levels. Example: with _watchVideoContinue true, the first failure
    /// makes the count 1, stops the timer and shows the video-continue UI; the next failure makes
    /// it 2 and shows the fail panel with an ad. With the flag false, the first failure already
    /// makes it 2.
    /// </summary>
    public void SetAgainUI()
    {
        if (_watchVideoContinue == true)
        {
            _watchvideocontinue += 1;
        }
        else
            _watchvideocontinue += 2;
        
        if (_watchvideocontinue == 1)
        {
            _isStart = false; 
            WatchVideoContinue.Instance.SetContinueUI(_index);
            return;
        }
        _againUI.SetActive(true);
        _isStart = false;
        _againUI.transform.GetChild(2).transform.DOLocalMoveY(160, 0.5f);
        _againbtn.transform.DOLocalMoveY(-85, 0.5f).SetEase(Ease.OutBack);
        UI_ShowAd.Instance.LoadNShow(false);

    }

    /// <summary>
    /// Remaining lives for SetAgainUI(int); SetHp sets it to 2.
    /// </summary>
    private int levelhp;

    /// <summary>
    /// Hit handler for levels with lives. The first video-continue offer destroys the level after
    /// one second instead of costing a life; every other hit removes a life and calls ReduceHp on
    /// the player. Example: after SetHp, the first counted hit leaves 1, and the second leaves 0,
    /// which opens the fail panel and freezes time once its slide ends.
    /// </summary>
    public void SetAgainUI(int x)//第三关传递
    {
        if (level3 == true)
        {
            level3 = false;
            if (_watchVideoContinue == true)
            {
                _watchvideocontinue += 1;
            }
            else
                _watchvideocontinue += 2;

            if (_watchvideocontinue == 1)
            {
                _isStart = false;
                WatchVideoContinue.Instance.SetContinueUI(_index);
                Singleton<WaitToDoSomething>.Instance.DoThis(1, () =>
                {
                    DodgeManager.Instance.DesLevel();
                    level3 = true;
                });
                return;
            }
            UI_ShowAd.Instance.LoadNShow(false);
            levelhp -= 1;
            DodgeManager.Instance.SetPlayerContinue().ReduceHp();
            Singleton<WaitToDoSomething>.Instance.DoThis(1, () =>
            {
                level3 = true;
            });
            if (levelhp <= 0)
            {
                Time.timeScale = 1;
                _pauseBtn[0].interactable = false;
                _againUI.SetActive(true);
                _isStart = false;
                _againUI.transform.GetChild(2).transform.DOLocalMoveY(160, 0.5f);
                _againbtn.transform.DOLocalMoveY(-85, 0.5f).SetEase(Ease.OutBack).onComplete = delegate
                {
                    Time.timeScale = 0;
                };
            }
        }
    }

    public void SetHp()
    {
        levelhp = 2;
    }

    public void SetnextUI()
    {
        Debug.Log("胜利");
        _nextUI.SetActive(true);
        _nextUI.transform.GetChild(2).transform.DOLocalMoveY(150, 0.5f);
        _nextbtn.transform.DOLocalMoveY(-120, 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Returns to the level menu: hides the timer, stops the countdown, stores the new duration,
    /// clears the level and doors through DodgeManager, and shows the button panel again.
    /// </summary>
    private void SetTime(int time)
    {
        _timeUI.transform.parent.gameObject.SetActive(false);
        _isStart = false;
        _time = time;
        DodgeManager.Instance.ClearLevel();
        _levelbtns[_index].transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// index picks the intro animation and the level prefab slot, and each case registers OnStart
    /// for the animation's COMPLETE event. Example: PlayVSDB(8, 35, 4) plays NinJiaVsBomb once,
    /// sets _index 8, a 35 s timer and slot 4. An index outside the cases registers no handler, so
    /// the level never begins.
    /// </summary>
    private void PlayVSDB(int index, int time, int Dgindex)
    {
        _watchvideocontinue = 0;
        AudioManager.Instance.PlayEffect("openChest", false);
        _dgindex = Dgindex;
        _time = time;
        _vsDB.gameObject.SetActive(true);
        _levelbtns[_index].transform.parent.gameObject.SetActive(false);
        switch (index)
        {
            case 1:
                _vsDB.animation.Play("NinjiaVsCatRobot", 1);
                _index = 0;
                _vsDB.AddDBEventListener(EventObject.COMPLETE, OnStart);
                break;
            case 2:
                _vsDB.animation.Play("NinJiaVsBomb", 1);
                _index = 1;
                _vsDB.AddDBEventListener(EventObject.COMPLETE, OnStart);
                break;
            case 3:
                _vsDB.animation.Play("NinjiaVsTarget", 1);
                _index = 2;
                _vsDB.AddDBEventListener(EventObject.COMPLETE, OnStart);
                break;

            case 7:
                _vsDB.animation.Play("NinjiaVsCatRobot", 1);
                _index = 3;
                _vsDB.AddDBEventListener(EventObject.COMPLETE, OnStart);
                break;
            case 8:
                _vsDB.animation.Play("NinJiaVsBomb", 1);
                _index = 8;
                _vsDB.AddDBEventListener(EventObject.COMPLETE, OnStart);
                break;
        }
    }

    /// <summary>
    /// Removing the listener first stops this from running again on later completions of _vsDB. It
    /// then builds the level and chains the ReadyGo2 animation to OnStartTime.
    /// </summary>
    private void OnStart(string type, EventObject eventObject)
    {
        _vsDB.RemoveDBEventListener(EventObject.COMPLETE, OnStart);
        DodgeManager.Instance.CreateLevels(_index);
        _vsDB.gameObject.SetActive(false);
        _tipsDB.gameObject.SetActive(true);
        _tipsDB.animation.Play("ReadyGo2", 1);
        _tipsDB.AddDBEventListener(EventObject.COMPLETE, OnStartTime);
    }

    /// <summary>
    /// Starts play with a brief camera zoom to 4.5 and back to 5, shows the timer, tweens the doors
    /// and slides the pause button to its visible position (-483; other handlers park it at -881).
    /// </summary>
    private void OnStartTime(string type, EventObject eventObject)
    {
        AudioManager.Instance.PlayEffect("ready", false);
        Camera.main.DOOrthoSize(4.5f, 0.1f).onComplete = delegate 
        {
            Camera.main.DOOrthoSize(5, 0.1f);
        };
        _tipsDB.gameObject.SetActive(false);
        _timeUI.transform.parent.gameObject.SetActive(true);
        _isStart = true;
        DodgeManager.Instance.MoveDoor();
        _pauseBtn[0].transform.DOLocalMoveX(-483, 0.5f);
    }

    private void Update()
    {
        // A zero delta means timeScale is 0, from pause or the fail panel, so the countdown holds.
        if (Time.deltaTime != 0)
        {
            if (_isStart == true)
            {
                _time -= Time.deltaTime;
                // {0:F} prints two decimals, for example 9.98.
                _timeUI.text = string.Format("{0:F}", _time);
                if (_time <= 0)
                {
                    DodgeManager.Instance.VictoryManager();
                    _isStart = false;
                    _timeUI.text = "0.0";
                    Debug.Log("时间到了");
                    _pauseBtn[0].interactable = false;
                    // Each column's key is raised to its next button: slot 0 writes 1 unless 2 is
                    // saved, and slot 3 writes 2. Slot 1 writes 4 unless 7 is saved, and slot 4
                    // writes 7. Slot 2 writes 5 unless 8 is saved, and slot 5 writes 8. The guards
                    // keep a replay of an earlier row from lowering progress.
                    switch (_dgindex)
                    {
                        case 0:
                            if (PlayerPrefs.GetInt("DodgeGameindex") != 2)
                            {
                                PlayerPrefs.SetInt("DodgeGameindex", 1);
                            }
                            break;
                        case 3:
                            PlayerPrefs.SetInt("DodgeGameindex", 2);
                            break;
                        case 1:
                            if (PlayerPrefs.GetInt("DodgeGameindex1") != 7)
                            {
                                PlayerPrefs.SetInt("DodgeGameindex1", 4);
                            }
                            break;
                        case 4:
                            PlayerPrefs.SetInt("DodgeGameindex1", 7);
                            break;
                        case 2:
                            if (PlayerPrefs.GetInt("DodgeGameindex2") != 8)
                            {
                                PlayerPrefs.SetInt("DodgeGameindex2", 5);
                            }
                            break;
                        case 5:
                            PlayerPrefs.SetInt("DodgeGameindex2", 8);
                            break;
                    }
                }

            }
        }
    }

}
