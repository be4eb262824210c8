/*
 * Keeps one persistent object that starts the Umeng analytics SDK with the configured app key and
 * channel, with SDK logging on only in debug builds. A copy that isn't the singleton instance
 * destroys itself in Awake.
 */
using UnityEngine;
using Umeng;

public class UI_Umeng : Singleton<UI_Umeng>
{
    public string umengId;
    public string channelName;

    void Awake()
    {

        if (Singleton<UI_Umeng>.Instance.gameObject != this.gameObject)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    public void Start()
    {
            Debug.Log("UI_Umeng");
            Analytics.StartWithAppKeyAndChannelId(umengId, channelName);
            Analytics.SetLogEnabled(Debug.isDebugBuild);
    }

    void Update()
    {

    }
}
