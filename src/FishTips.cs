/*
 * Shows the first-run fishing tutorial. If PlayerPrefs already has runFishing, the tips close at
 * once; otherwise it sets firstRun, highlights the first destination and shows the finger.
 * CloseTips hides every tip object and stores runFishing, so later runs skip the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

public class FishTips : Singleton<FishTips>
{
    public Text textTips;
    public bool firstRun = false;
    public GameObject objFinger;
    public GameObject[] objDests;   //劝退的0-3中，进行巡游

    private int curIndex = 0;

    // Start is called before the first frame update
    private void Start()
    {
        Debug.Log("检测是否第一次运行钓鱼");
        if (PlayerPrefs.HasKey("runFishing"))
        {
            Debug.Log("并不是第一次运行，关闭提示脚本");
            // CloseTips always stores "true", which makes firstRun false on later runs.
            firstRun = PlayerPrefs.GetString("runFishing") == "true" ? false : true;
            CloseTips();
            return;
        }

        Debug.Log("是第一次运行，启动教学");
        Debug.Log("点击屏幕不放的时间控制鱼线的长度");
        firstRun = true;

        Singleton<LightPos>.Instance.Show(objDests[this.curIndex].transform.position);

        this.objFinger.SetActive(true);
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// 关闭所有的提示
    /// </summary>
    public void CloseTips()
    {
        Singleton<LightPos>.Instance.Close();
       
        Singleton<TipsFinger>.Instance.Close();
        Singleton<TipsDirection>.Instance.Close();

        this.textTips.enabled = false;
        this.objFinger.SetActive(false);
        PlayerPrefs.SetString("runFishing", "true");
    }
}
