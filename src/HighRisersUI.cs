using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HighRisers canvas, on the object named "Canvas": the three level buttons
/// (HighRisersManager.NextLevel 0 to 2, with the tutorial the first time), the height text and the
/// success and fail panels. The fail panel's continue button offers the video continue once.
/// </summary>
public class HighRisersUI : MonoBehaviour
{
    [SerializeField] private Button[] _levelbtns;
    [SerializeField] private GameObject _levelUI;
    [SerializeField] private Text _highText;
    [SerializeField] private GameObject _nextUI;
    [SerializeField] private GameObject _returnUI;
    // On the fail panel: watch a video to go on (WatchVideoContinue). May be left empty.
    [SerializeField] private Button _continuebtn;
    // May be left empty in a scene without them.
    [SerializeField] private HighRisersTips _tips;
    [SerializeField] private HighRisersPause _pause;
    private bool _isLevel;
    private bool _isContinue;
    private int _levelindex;

    void Start()
    {
        SetHighTextUI(0);
        _levelbtns[0].onClick.AddListener(() =>
        {
            OnLevel(0);
        });
        _levelbtns[1].onClick.AddListener(() =>
        {
            OnLevel(1);
        });
        _levelbtns[2].onClick.AddListener(() =>
        {
            OnLevel(2);
        });
        if (_continuebtn != null)
        {
            _continuebtn.onClick.AddListener(OnContinue);
        }
    }

    void OnLevel(int index)
    {
        // One level per scene.
        if (_isLevel)
        {
            return;
        }
        _isLevel = true;
        _levelindex = index;
        Singleton<AudioManager>.Instance.PlayEffect("点击");
        _levelUI.SetActive(false);
        SetTimeScale(true);
        HighRisersManager.Instance.NextLevel(index);

        // The first time: the climbing tutorial for level 0, the portal and prop one for 1 and 2.
        int tips = index == 0 ? 1 : 4;
        if (_tips != null && PlayerPrefs.GetInt("HighRisersTips" + tips) == 0)
        {
            PlayerPrefs.SetInt("HighRisersTips" + tips, 1);
            _tips.SetTips1(tips);
        }
    }

    void OnContinue()
    {
        Singleton<AudioManager>.Instance.PlayEffect("点击");
        _isContinue = true;
        _returnUI.SetActive(false);
        SetTimeScale(true);
        // Yes starts the video and its end calls HighRisersManager.Continue; no shows this panel
        // again through SetReturnUI.
        WatchVideoContinue.Instance.SetContinueUI(_levelindex);
    }

    // While climbing a pause freezes the game; once it has stopped the menu leaves time running.
    void SetTimeScale(bool b)
    {
        if (_pause != null)
        {
            _pause.SetTimeScaleBool(b);
        }
    }

    public void SetHighTextUI(float high)
    {
        _highText.text = ((int)high).ToString() + "m";
    }

    public void SetNextUI()
    {
        SetTimeScale(false);
        _nextUI.SetActive(true);
    }

    public void SetReturnUI()
    {
        SetTimeScale(false);
        _returnUI.SetActive(true);
        if (_continuebtn != null)
        {
            // Offered once, where the scene has the video continue on.
            bool video = !_isContinue && WatchVideoContinue.Instance != null
                && WatchVideoContinue.Instance.HighRisers && HighRisersManager.Instance._watchVideoContinue;
            _continuebtn.gameObject.SetActive(video);
        }
    }
}
