/*
 * Each of three serialized buttons plays the shared button sound and then asks SceneLoader to load
 * its own mini-game scene by name, passing the same two flags for all three.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIMiniGameMgr : MonoBehaviour
{
    /// <summary>
    /// Assigned in the Inspector; Start adds a listener to each of the three buttons, so all three
    /// must be set.
    /// </summary>
    [SerializeField]
    private Button _btnGame1;
    [SerializeField]
    private Button _btnGame2;
    [SerializeField]
    private Button _btnGame3;

    // Use this for initialization
    void Start()
    {
        //点击迷你游戏
        _btnGame1.onClick.AddListener(() =>
        {
            //播放按钮音效
            AudioManager.Instance.PlayEffect("按钮", false);

            //进入迷你游戏场景
            SceneLoader.Instance.LoadScene("寿司迷宫", true, false);
        });


        //点击迷你游戏
        _btnGame2.onClick.AddListener(() =>
        {
            //播放按钮音效
            AudioManager.Instance.PlayEffect("按钮", false);

            //进入迷你游戏场景
            SceneLoader.Instance.LoadScene("HighRisers", true, false);
        });

        //点击迷你游戏
        _btnGame3.onClick.AddListener(() =>
        {
            //播放按钮音效
            AudioManager.Instance.PlayEffect("按钮", false);

            //进入迷你游戏场景
            SceneLoader.Instance.LoadScene("DodgeGame", true, false);
        });


    }
}
