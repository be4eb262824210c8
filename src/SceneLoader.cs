using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes. LoadScene can first silence what the old scene was still saying or playing,
/// then loads by name; ShowScene is called from each scene manager's Start once its scene is set
/// up. There is no fade art, so the new scene is visible at once and ShowScene only reports it.
/// One instance per scene: it is not kept across loads.
/// </summary>
public class SceneLoader : Singleton<SceneLoader>
{
    /// <summary>
    /// 加载场景。stopVoice stops the voice line still playing (VoiceManager survives loads);
    /// stopEffect also stops every sound effect (the making flow and the fishing entry pass both,
    /// the returns to the menu and the mini-game entries only stopVoice).
    /// </summary>
    public void LoadScene(string sceneName, bool stopVoice = false, bool stopEffect = false)
    {
        if (stopEffect)
        {
            // Stops the voice as well.
            AudioManager.Instance.StopAllEffectAndVoice();
        }
        else if (stopVoice && VoiceManager.Instance != null)
        {
            VoiceManager.Instance.StopDelayCallVoices();
        }

        Debug.Log("加载场景" + sceneName);
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// 显示场景。Called by the new scene once it is ready; the scene is visible at once.
    /// </summary>
    public void ShowScene()
    {
        Debug.Log("显示场景" + SceneManager.GetActiveScene().name);
    }
}
