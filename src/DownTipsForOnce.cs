/*
 * Shows a one-time hint that plays a voice line. After four seconds, or on the first tap, it hides
 * itself and calls the Android activity's RateUs method with packageName.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownTipsForOnce : MonoBehaviour
{
    [SerializeField]
    Image _imageFinger;

    private AndroidJavaObject ajc;

    public string packageName;
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        Init();
    }

    void Init()
    {
        VoiceManager.Instance.PlayVoices("点击这里还有更多好玩的");
        Invoke("InActiveMe", 4);
    }

    void InActiveMe()
    {
        // Cancelling stops the pending 4-second call from running the store call a second time
        // after a tap has already done it.
        CancelInvoke("InActiveMe");
        this.gameObject.SetActive(false);

        Debug.LogWarning("真正跳转到应用市场:" + packageName);

        ajc.Call("RateUs", packageName);
    }
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            InActiveMe();
        }
    }
}
