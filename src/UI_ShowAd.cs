// Plain stand-in for the ad network: the interstitial and native ads are not rebuilt here; each
// call only logs what the ad network would have been asked to show or hide.
using UnityEngine;

/// <summary>
/// Ad entry point, reached as UI_ShowAd.Instance and Singleton&lt;UI_ShowAd&gt;.Instance.
/// LoadNShow loads and shows an interstitial ad; HideNative hides the native ad.
/// </summary>
public class UI_ShowAd : Singleton<UI_ShowAd>
{
    /// <summary>
    /// 加载并展示插屏广告。GameManager passes true before a plating phase, the other callers
    /// false; what the flag chose lived in the ad network, so it is only logged.
    /// </summary>
    public void LoadNShow(bool flag)
    {
        Debug.Log("UI_ShowAd: would load and show an interstitial ad (" + flag + ")");
    }

    /// <summary>
    /// 隐藏原生广告
    /// </summary>
    public void HideNative()
    {
        Debug.Log("UI_ShowAd: would hide the native ad");
    }
}
