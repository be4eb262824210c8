using UnityEngine;


public class UI_More : MonoBehaviour
{
    private AndroidJavaObject ajc;


    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void GoToApp(string packageName)
    {
        // Passes the package name to the activity's RateUs. This needs ajc, which Start sets.
        ajc.Call("RateUs", packageName);
        Time.timeScale = 1;
    }

    public void Back()
    {
        Time.timeScale = 1;
    }
}
