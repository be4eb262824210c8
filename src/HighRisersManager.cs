/*
 * Central hub for the climbing mode. A static Instance set in Awake lets other scripts reach it,
 * and it forwards their calls to the BG, Canvas and Player objects it finds by name in Start.
 * NextLevel sets height, end point, drop and speed per level, while SetReturn and SetNext show the
 * fail and success screens.
 */
using UnityEngine;
using DG.Tweening;

public class HighRisersManager : MonoBehaviour
{
    private int _maxhigh = 50;
    private bool _isnextUI = true;
    public static HighRisersManager Instance;
    private HighRisersBG _bg;
    private HighRisersUI _ui;
    private HighRisersPlayer _player;
    [SerializeField] private GameObject[] _bj;
    [SerializeField] private Sprite[] _bgSprites;
    private int _levelindex;
    private AndroidJavaObject ajc;  //AndroidJavaObject

    private void Awake()
    {
        Instance = this;
        // Forces portrait for this scene; HighRisersPause sets landscape again when leaving.
        Screen.orientation = ScreenOrientation.Portrait;
    }
    void Start()
    {
        Singleton<SceneLoader>.Instance.ShowScene();
        _bg = GameObject.Find("BG").GetComponent<HighRisersBG>();
        _ui = GameObject.Find("Canvas").GetComponent<HighRisersUI>();
        _player = GameObject.Find("Player").GetComponent<HighRisersPlayer>();
        Time.timeScale = 1;
    }

    public bool _watchVideoContinue;
    private int _watchvideocontinue;

    /// <summary>
    /// The counter grows by 1 when _watchVideoContinue is set and by 2 otherwise. An interstitial
    /// is then shown along with the fail screen.
    /// </summary>
    public void SetReturn()
    {
        if (_watchVideoContinue)
        {
            _watchvideocontinue += 1;
        }
        else
        {
            _watchvideocontinue += 2;
        }


        Singleton<AudioManager>.Instance.PlayEffect("失败界面");
        _ui.SetReturnUI();

        // 没有达成继续的条件，玩家会失败，这里播放插屏
        Singleton<UI_ShowAd>.Instance.LoadNShow(false);
        

    }

    public void Continue()
    {
        _player.Continue();
    }

    public void Delivery(Vector3 playerpos, int x)
    {
        _bg.Delivery(playerpos, x);
    }

    public void AddBGLength(float playerY)
    {
        _bg.AddLength(true, playerY);
    }

    public void SetHighText(float high)
    {
        _ui.SetHighTextUI(high);
    }

    /// <summary>
    /// _isnextUI lets the success screen and sound play only once per scene instance.
    /// </summary>
    public void SetNext()
    {
        if (_isnextUI)
        {
            _isnextUI = false;

            _ui.SetNextUI();
            Singleton<AudioManager>.Instance.PlayEffect("成功界面");

        }
    }

    /// <summary>
    /// Each level shows its own pair of _bj objects and sets the end at 1.5 times the max height;
    /// for example, level 1 ends at 100 × 1.5 = 150. Levels 1 and 2 turn on faults and player
    /// drops, and speed rises 5, 6, 7. Other indexes only change the background sprite.
    /// </summary>
    public void NextLevel(int index)
    {
        PromptingHand1.Instance.OnTipsPlay();

        _levelindex = index;
        _bj[0].GetComponent<SpriteRenderer>().sprite = _bgSprites[index];
        switch (index)
        {
            #region
            case 0:
                _bj[1].SetActive(true);
                _bj[2].SetActive(true);
                _maxhigh = 50;
                _bg.SetEnd(_maxhigh * 1.5f);
                _player.SetDrop(false, 0, _maxhigh * 1.5f);
                _player.SetPlayerSpeed(5);
                break;
            #endregion
            #region
            case 1:
                _bj[3].SetActive(true);
                _bj[4].SetActive(true);
                _maxhigh = 100;
                _bg.SetEnd(_maxhigh * 1.5f);
                _bg.SetFault(true);
                _player.SetDrop(true, 9, _maxhigh * 1.5f);
                _player.SetPlayerSpeed(6);
                break;
            #endregion
            #region
            case 2:
                _bj[5].SetActive(true);
                _bj[6].SetActive(true);
                _maxhigh = 150;
                _bg.SetEnd(_maxhigh * 1.5f);
                _bg.SetFault(true);
                _player.SetDrop(true, 7, _maxhigh * 1.5f);
                _player.SetPlayerSpeed(7);
                break;
            #endregion
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
