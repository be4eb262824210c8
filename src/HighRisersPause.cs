/*
 * Pause overlay. OnPause slides the panel and buttons in, fades a backdrop and stops time once the
 * last tween ends. OnContinue reverses this, and OnReturn restores time and leaves for the entry
 * scene. While paused, Update steps the pause animation by unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DragonBones;

public class HighRisersPause : MonoBehaviour
{
    [SerializeField] private Button _pausebtn;
    [SerializeField] private Image[] _images;    //背景0  格子挡住1
    [SerializeField] private Button _continuebtn;
    [SerializeField] private Button _returnbtn;
    [SerializeField] private GameObject _run;
    [SerializeField] private UnityArmatureComponent _pauseDB;
    private bool _timescale = true;
    private float _time;
    // Start is called before the first frame update
    void Start()
    {
        _pausebtn.onClick.AddListener(OnPause);
        _continuebtn.onClick.AddListener(OnContinue);
        _returnbtn.onClick.AddListener(OnReturn);
    }

    // Update is called once per frame
    void Update()
    {
        // With timeScale at 0 the animation would not advance, so it is driven by hand; _time
        // keeps growing across pauses.
        if (Time.timeScale == 0)
        {
            _time += Time.unscaledDeltaTime;
            _pauseDB.animation.GotoAndPlayByTime("Idle", _time);
        }

    }

    void OnReturn()
    {
        Singleton<AudioManager>.Instance.PlayEffect("点击");

        // Time is restored first because these tweens run on scaled time and would not move at 0.
        Time.timeScale = 1f;

        _images[1].transform.DOLocalMoveX(-1500, 0.2f).onComplete = ()=> 
        {
            _images[0].DOFade(0, 0.2f);

            transform.DOLocalMoveY(0, 0.2f).onComplete = ()=> 
            {
                _images[0].gameObject.SetActive(false);
                // Restores landscape, undoing the portrait set by HighRisersManager.
                Screen.orientation = ScreenOrientation.LandscapeLeft;
                 Singleton<SceneLoader>.Instance.LoadScene("寿司游戏入口", true, false);
                 Singleton<UI_ShowAd>.Instance.HideNative();
            };
        };
    }

    void OnContinue()
    {
        Singleton<AudioManager>.Instance.PlayEffect("点击");

        _run.SetActive(true);
        Time.timeScale = 1;
        _images[0].gameObject.SetActive(false);

        _images[1].transform.DOLocalMoveX(-1500, 0.2f).onComplete = () =>
        {
            _continuebtn.transform.DOLocalMoveY(0, 0.5f);
            _returnbtn.transform.DOLocalMoveY(0, 0.5f);
            transform.DOLocalMoveY(0, 0.2f).onComplete = () =>
            {
                _pausebtn.interactable = true;
                _images[0].DOFade(0, 0.2f);
                _pauseDB.gameObject.SetActive(false);
            };
        };
    }

    void OnPause()
    {
        // Disabling the button blocks a second pause until OnContinue enables it again.
        _pausebtn.interactable = false;

        Singleton<AudioManager>.Instance.PlayEffect("点击");

        _pauseDB.gameObject.SetActive(true);
        _run.SetActive(false);
        // Time stops only after the slide-in tweens finish, since at 0 they could not run.
        transform.DOLocalMoveY(370, 0.2f).onComplete = () => 
        {
            _continuebtn.transform.DOLocalMoveY(1000, 0.5f);
            _returnbtn.transform.DOLocalMoveY(1000, 0.5f);

            _images[0].gameObject.SetActive(true);
            _images[0].DOFade(0.7f, 0.2f);

            _images[1].transform.DOLocalMoveX(0, 0.2f).onComplete = () =>
            {
                // SetTimeScaleBool(false) keeps time running while the overlay is shown.
                if (!_timescale)
                    return;
                Time.timeScale = 0;
            };
        };
        
    }

    public void SetTimeScaleBool(bool b)
    {
        _timescale = b;
    }
}
