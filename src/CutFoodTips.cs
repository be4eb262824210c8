using UnityEngine;
using UnityEngine.UI;

public class CutFoodTips : MonoBehaviour
{
    public Text textTips;

    public GameObject objTips;
    public bool firstRun;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("检测是否第一次运行切食物");
        if (PlayerPrefs.HasKey("runCutFood"))
        {
            Debug.Log("并不是第一次运行，关闭提示脚本");
            // A saved value of "true" means the tutorial was already seen, so firstRun ends up
            // false.
            firstRun = (PlayerPrefs.GetString("runCutFood") == "true" ? false : true);
            CloseTips();
        }
        else
        {
            Debug.Log("是第一次运行，启动教学");
            Debug.Log("按住刀不放开上下拖动来切东西");
            firstRun = true;
            // On the first run the hint closes on its own after 2 seconds.
            Singleton<WaitToDoSomething>.Instance.DoThis(2f, CloseTips);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CloseTips()
    {
        textTips.enabled = false;
        objTips.SetActive(false);
        // Closing ends the first run and writes the key, so every later launch takes the
        // not-first-run branch.
        firstRun = false;
        PlayerPrefs.SetString("runCutFood", "true");
    }

}
