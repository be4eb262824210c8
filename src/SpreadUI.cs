using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//推广介绍场景点击
public class SpreadUI : MonoBehaviour
{
    /// <summary>
    /// 音乐Toggle
    /// </summary>
    public Toggle togBGM;

    /// <summary>
    /// 音效Toggle
    /// </summary>
    public Toggle togEffect;

    /// <summary>
    /// 语音Toggle
    /// </summary>
    public Toggle togVoice;

    /// <summary>
    /// 遮罩物体
    /// </summary>
    [SerializeField]
    private GameObject _goMask;

    // Use this for initialization
    void Start()
    {
        InitTog();
    }


    /// <summary>
    /// 初始化Bool
    /// </summary>
    private void InitTog()
    {
        //背景音乐是否开启
        if (togBGM.isOn == AudioManager.Instance.IsMuteBGM())
        {
            AudioManager.Instance.OnClickBGM();
            togBGM.isOn = false;
        }

        //音效是否开启
        if (togEffect.isOn == AudioManager.Instance.IsMuteEffect())
        {
            AudioManager.Instance.OnClickEffect();
            togEffect.isOn = false;
        }

        //语音是否开启
        if (togVoice.isOn == AudioManager.Instance.IsMuteVoice())
        {
            AudioManager.Instance.OnClickVoice();
            togVoice.isOn = false;
        }
    }


    // Update is called once per frame
    void Update()
    {

    }


    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="obj"></param>
    public void Show(GameObject obj)
    {
        AudioManager.Instance.PlayEffect("按钮", false);

        obj.SetActive(true);
        // Slides the panel to local y 0 over 0.5 s with an overshoot.
        obj.GetComponent<RectTransform>().DOLocalMoveY(0, 0.5f).SetEase(Ease.OutBack);

        // The mask is shown together with the panel and hidden together with it.
        _goMask.SetActive(true);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="obj"></param>
    public void Close(GameObject obj)
    {
        AudioManager.Instance.PlayEffect("按钮", false);

        // Slides to local y 1300 over 0.5 s.
        obj.GetComponent<RectTransform>().DOLocalMoveY(1300, 0.5f);

        // Deactivation waits the same 0.5 s as the tween, so the panel is not hidden mid-slide.
        WaitToDoSomething.Instance.DoThis(0.5f, () =>
        {
            obj.SetActive(false);
            _goMask.SetActive(false);
        });
    }

    /// <summary>
    /// 点击背景音乐按钮
    /// </summary>
    public void OnClickBGM()
    {
        AudioManager.Instance.OnClickBGM();

        AudioManager.Instance.PlayEffect("按钮", false);
    }


    /// <summary>
    /// 点击音效按钮
    /// </summary>
    public void OnClickEffect()
    {
        AudioManager.Instance.OnClickEffect();

        AudioManager.Instance.PlayEffect("按钮", false);
    }

    /// <summary>
    /// 点击语音按钮
    /// </summary>
    public void OnClickVoice()
    {
        AudioManager.Instance.OnClickVoice();

        AudioManager.Instance.PlayEffect("按钮", false);
    }
}
