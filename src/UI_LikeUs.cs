using UnityEngine;

public class UI_LikeUs : MonoBehaviour
{
    private AndroidJavaObject ajc;


    // Start is called before the first frame update
    void Start()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        ajc = jc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    public void LikeUs()
    {
        // Calls RateMe on the current Android activity. ajc is set in Start, so this must not run
        // before Start.
        ajc.Call("RateMe");
        // Both answers set the time scale back to 1.
        Time.timeScale = 1;   
    }

    public void DontLikeUs()
    {
        Time.timeScale = 1;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
