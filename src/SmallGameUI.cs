/*
 * Shared end screen for the mini-game, reached through its Singleton. Success and Fail open the
 * panel with their own sound and particle state. Return resets time and loads the entry scene, and
 * Replay reloads the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SmallGameUI : Singleton<SmallGameUI>
{
    public GameObject objUI;
    public ParticleSystem ps;

    public GameObject success;
    public GameObject fail;

    public Image img;

    // 下一关和返回按钮
    public GameObject objNext;
    public GameObject objBack;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void Success() {
        Singleton<AudioManager>.Instance.PlayEffect("小游戏通关");
        objUI.SetActive(true);
        ps.Play();
        success.SetActive(true);
    }

    public void Fail() {
        Singleton<AudioManager>.Instance.PlayEffect("小游戏失败");
        objUI.SetActive(true);
        // Fail stops the particles that Success plays.
        ps.Stop();
        fail.SetActive(true);
    }

    public void Return(string sceneName) {
        PlayerPrefs.SetInt("FristRunHuaRongDao", -1);
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        // Time scale is reset to 1 before loading, since the game may be paused at 0.
        Time.timeScale = 1;
        Singleton<SceneLoader>.Instance.LoadScene("寿司游戏入口", true, false);
    }

    public void Replay() {
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    // 把第一次进华容道挑战返回按钮的动画关了
    private void SetBtnAnimation() {
        if (PlayerPrefs.GetInt("FristRunHuaRongDao") == 1) {
            if (PlayerPrefs.GetInt("huarongdaoLevel") <= 3)
                return;
            objBack.GetComponent<Animator>().enabled = true;
        } else {
            objBack.GetComponent<Animator>().enabled = false;
            objNext.GetComponent<Animator>().enabled = true;
        }
    }
}
