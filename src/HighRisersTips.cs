/*
 * Runs a tutorial overlay: on start it scales up the danger markers, fades the arrows in one after
 * another and pulses the dialogue boxes without end. SetTips1 must be called first; it turns on
 * click handling, stores the starting step, shows props and plays a voice line. After that each
 * click on this object advances the step, showing the next prop and voice, until step 3 or 7 hides
 * the overlay.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class HighRisersTips : MonoBehaviour
{
    [SerializeField]
    GameObject[] _prop;
    /// <summary>
    /// Current tutorial step; set by SetTips1 and raised by one per click except at steps 3 and 7.
    /// </summary>
    int _tips = 0;
    [SerializeField]
    Transform[] _danger;
    [SerializeField]
    Transform[] _arrow;
    [SerializeField]
    Transform[] _dialogueBox;
    [SerializeField]
    Transform _next;
    [SerializeField]
    Transform[] _hand;
    /// <summary>
    /// Clicks are ignored until SetTips1 sets this.
    /// </summary>
    bool _isMouse = false;
    void Start()
    {
        for (int i = 0; i < _danger.Length; i++)
        {
            _danger[i].DOScale(2, 1);
        }
        StartCoroutine(Arrow());
        SetDialogueBox();
    }
    /// <summary>
    /// 对话框的效果
    /// </summary>
    void SetDialogueBox()
    {
        for (int i = 0; i < _dialogueBox.Length; i++)
        {
            _dialogueBox[i].DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }
    /// <summary>
    /// 手的动画
    /// </summary>
    /// <returns></returns>
    IEnumerator Hand()
    {
        for (int i = 0; i < _hand.Length; i++)
        {
            _hand[i].gameObject.SetActive(true);
            _hand[i].DORotate(new Vector3(0, 0, 30), 0.5f).SetLoops(-1, LoopType.Yoyo);
            // Each hand is shown for two seconds, then hidden before the next one appears.
            yield return new WaitForSeconds(2);
            _hand[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 箭头灯光渐变
    /// </summary>
    /// <returns></returns>
    IEnumerator Arrow()
    {
        for (int i = 0; i < _arrow.Length; i++)
        {
            // With the default restart loop each arrow fades to transparent over one second, snaps
            // back and repeats; the next arrow starts 1.2 seconds later, so the fades are
            // staggered.
            _arrow[i].GetComponent<SpriteRenderer>().DOFade(0, 1).SetLoops(-1);
            yield return new WaitForSeconds(1.2f);
        }
    }
    /// <summary>
    /// 开启第一步(格子)
    /// </summary>
    public void SetTips1(int tips)
    {
        _isMouse = true;
        _tips = tips;
        _prop[0].SetActive(true);
        // tips also indexes _prop, so it must be below _prop.Length.
        _prop[tips].SetActive(true);
        if (_tips == 1)
        {
            StartCoroutine(Hand());
            VoiceManager.Instance.PlayVoices("避开镂空楼层");
        }
        else
        {
            VoiceManager.Instance.PlayVoices("传送门");
        }
    }
    private void OnMouseDown()
    {
        if (_isMouse)
        {
            Singleton<AudioManager>.Instance.PlayEffect("点击", false);
            // Click feedback: grows _next to 12, then returns it to 10 once that tween completes.
            _next.DOScale(12, 0.3f).onComplete = () => { _next.DOScale(10, 0.3f); };
            switch (_tips)
            {
                case 1:
                    _prop[2].SetActive(true);
                    _dialogueBox[0].parent.gameObject.SetActive(false);
                    VoiceManager.Instance.PlayVoices("单个手指点击跳跃一层");
                    break;
                case 2:
                    _prop[3].SetActive(true);
                    _dialogueBox[1].gameObject.SetActive(false);
                    _dialogueBox[2].gameObject.SetActive(false);
                    VoiceManager.Instance.PlayVoices("多个手指点击跳跃多层");
                    break;
                case 3:
                    _prop[0].SetActive(false);
                    _prop[1].transform.parent.gameObject.SetActive(false);
                    // Returns before the increment, so _tips stays at 3 and later clicks repeat
                    // the hiding.
                    return;
                case 4:
                    _prop[5].SetActive(true);
                    VoiceManager.Instance.PlayVoices("向上传送道具");
                    break;
                case 5:
                    _prop[6].SetActive(true);
                    VoiceManager.Instance.PlayVoices("向下传送道具");
                    break;
                case 6:
                    _prop[8].SetActive(true);
                    VoiceManager.Instance.PlayVoices("坍塌楼层");
                    break;
                case 7:
                    _prop[0].SetActive(false);
                    _prop[1].transform.parent.gameObject.SetActive(false);
                    return;
            }
            // Example: after SetTips1(1), clicks move 1→2→3, showing _prop[2], then _prop[3], then
            // hiding; after SetTips1(4) they move 4→5→6→7.
            _tips++;
        }

    }

    void Update()
    {

    }
}
