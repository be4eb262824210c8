/*
 * Handles MoreOfUsCanvas_OpenApp messages, which carry a package name in Value[0]. The first
 * request ever, tracked by the PlayerPrefs key FirstOpenMore, shows the one-time hint object for
 * that package. Every later request calls the Android activity's RateUs directly. The activity is
 * fetched in Start, while the listener is added in Awake.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class MoreOfUsCanvas : MonoBehaviour
{
    [SerializeField]
    GameObject _goShowOnce;

    private AndroidJavaObject ajc;
    private void Awake()
    {
        MessageCenter.AddMsgListener("MoreOfUsCanvas_OpenApp", MoreOfUsCanvas_OpenApp);
    }

    private void OnDestroy()
    {
        MessageCenter.RemoveMsgListener("MoreOfUsCanvas_OpenApp", MoreOfUsCanvas_OpenApp);
    }
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        InitAnimation();
    }

    void MoreOfUsCanvas_OpenApp(MessageEntity msgEntity)
    {
        string packageName = (string)msgEntity.Value[0];
        // A missing key defaults to YES, so the first request on a fresh install takes this path;
        // NO is written right away, so only that request does.
        if (PlayerPrefs.GetString("FirstOpenMore", "YES").ToUpper() == "YES")
        {
            Debug.LogWarning("MoreOfUsCanvas_OpenApp首次展示");

            PlayerPrefs.SetString("FirstOpenMore", "NO");
            // Passing the package to the hint lets its own close path open the same store page.
            _goShowOnce.GetComponent<DownTipsForOnce>().packageName = packageName;
            _goShowOnce.SetActive(true);
            return;
        }
        Debug.LogWarning("MoreOfUsCanvas_OpenApp不是首次展示,正式跳转"+ packageName);


        _goShowOnce.SetActive(false);
        ajc.Call("RateUs", packageName);
    }


    private void InitAnimation() {
        
    }

    void Update()
    {

    }
}
