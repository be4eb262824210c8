/*
 * Gets the current Android activity at start and forwards contact actions to Java methods on it,
 * each action setting Time.timeScale back to 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_ContactUs : MonoBehaviour
{
    AndroidJavaObject ajc;

    // Use this for initialization
    void Start()
    {
        // Reading UnityPlayer.currentActivity works only on an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        //通过jc拿到current Activity对象
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SendEmail()
    {
        ajc.Call("SendEmail");

        Time.timeScale = 1.0f;
    }

    public void Back()
    {
        Time.timeScale = 1.0f;
    }

    public void SendQQ()
    {
        ajc.Call("SendQQMsg", "123456789");

        Time.timeScale = 1.0f;
    }
}
