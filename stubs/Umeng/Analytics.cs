// Plain stand-in for the Umeng analytics SDK: each call is logged.
namespace Umeng
{
    public class Analytics
    {
        static void Log(string text) => UnityEngine.Debug.Log("Umeng: " + text);
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) => Log("start " + appKey + " " + channelId);
        public static void SetLogEnabled(bool value) => Log("log " + value);
        public static void onPause() => Log("pause");
        public static void onResume() => Log("resume");
        public static void onKillProcess() => Log("kill process");
    }

    public class GA : Analytics
    {
        public static void StartLevel(string level) => UnityEngine.Debug.Log("Umeng: start level " + level);
        public static void FinishLevel(string level) => UnityEngine.Debug.Log("Umeng: finish level " + level);
    }
}
