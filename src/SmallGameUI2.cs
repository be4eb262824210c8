/*
 * Shows the end-of-minigame panel with a success or fail image and freezes time with timeScale 0
 * while it is up. Return and Replay set timeScale back to 1 before loading a named scene or
 * reloading the active one, so the next scene does not start frozen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class SmallGameUI2 : Singleton<SmallGameUI2>
{
    public GameObject objUI;
    public ParticleSystem ps;
    public Sprite success;
    public Sprite fail;
    public Image img;
    public GameObject objNext;
    public GameObject objBack;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Success()
    {
        Singleton<AudioManager>.Instance.PlayEffect("小游戏通关");
        Time.timeScale = 0;
        
        objUI.SetActive(true);
        ps.Play();

        img.sprite = success;
        // Resizes the image to the chosen sprite's pixel size, since the two sprites may differ.
        img.SetNativeSize();
    }

    public void Fail()
    {
        Singleton<AudioManager>.Instance.PlayEffect("小游戏失败");
        Time.timeScale = 0;

        objUI.SetActive(true);
        ps.Stop();

        img.sprite = fail;
        img.SetNativeSize();
    }

    public void Return(string sceneName)
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        Time.timeScale = 1;
        SceneLoader.Instance.LoadScene(sceneName);
    }

    public void Replay()
    {   
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        Time.timeScale = 1;
        SceneLoader.Instance.LoadScene(SceneManager.GetActiveScene().name);
    }
}
