/*
 * Rating prompt. Start sets a landscape or portrait reference resolution from the screen
 * orientation, fetches the Android activity, then shows the panel and mask with a voice line. Like
 * calls the activity's RateMe and DontLike does not; both destroy the whole canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateUsCanvas : MonoBehaviour
{
    [SerializeField]
    GameObject _goMask, _goRateUsPannel;

    private AndroidJavaObject ajc;

    void Start()
    {
        // Any orientation other than the two landscape values, portrait or automatic ones
        // included, gets the portrait size 1080×1920.
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
        }
        else
        {
            GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        }

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
        Show();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show()
    {
        VoiceManager.Instance.PlayVoices("可以给我们五个星星支持吗");
        _goRateUsPannel.SetActive(true);
        _goMask.SetActive(true);
        Debug.LogWarning("RateUsCanvas-》Show");
    }

    public void Like()
    {
        ajc.Call("RateMe");
        Destroy(this.gameObject);
    }
    public void DontLike()
    {
        Destroy(this.gameObject);
    }
}
