using UnityEngine;

/// <summary>
/// Plays the opening voice line for the noodle scene.
/// </summary>
public class CookManager : MonoBehaviour {
    // Use this for initialization
    void Start () {
        //开始旁白提醒
        VoiceManager.Instance.PlayVoices("点击开关开始煮面");
    }
}
