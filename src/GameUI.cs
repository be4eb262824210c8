/*
 * Runs the in-game pause menu: Pause freezes time with Time.timeScale 0 and swaps the pause button
 * for the menu panel, while Continue, Replay and Return restore timeScale 1 before resuming or
 * loading a scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUI : Singleton<GameUI>
{
    public GameObject objUI;
    public GameObject objPauseButton;
    [SerializeField] Image _img;

    void Start()
    {
        // UI buttons get no input without an EventSystem, so one is created with a standalone
        // input module.
        if (UnityEngine.EventSystems.EventSystem.current == null)
        {
            GameObject objMain = new GameObject("EventSystem");
            objMain.AddComponent<UnityEngine.EventSystems.EventSystem>();
            objMain.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
        }

        SetImg();
    }

    void SetImg()
    {
        // The sprite is chosen by the image object's name, so renaming that object changes which
        // localized image loads.
        _img.sprite = LanguageLocalization.GetImg(_img.gameObject.name);
        _img.SetNativeSize();
    }

    public void Pause()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 0;
        objUI.SetActive(true);
        objPauseButton.SetActive(false);
    }

    public void Continue()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 1;
        objUI.SetActive(false);
        objPauseButton.SetActive(true);
    }

    public void Replay()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        // timeScale persists across scene loads, so without this reset the reloaded scene would
        // stay frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        objUI.SetActive(false);
        Singleton<WaitToDoSomething>.Instance.StopAllCoroutines();
    }
    public void Return(string sceneName)
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮", false);
        Time.timeScale = 1;
        Singleton<SceneLoader>.Instance.LoadScene(sceneName, true, false);
        objUI.SetActive(false);
    }
}
