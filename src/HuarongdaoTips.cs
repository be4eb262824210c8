/*
 * Runs a first-time tutorial for a sliding puzzle. When the runHuarongdao PlayerPrefs key is
 * absent, it highlights objDests[0] and shows a direction hint; otherwise it hides all hints.
 * CloseTips stores the key, so the tutorial appears only until it has been closed once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HuarongdaoTips : Singleton<HuarongdaoTips>
{
    public Text textTips;
    public bool firstRun = false;
    public GameObject[] objDests;
    int curIndex = 0;
    // Use this for initialization
    void Start()
    {
        Debug.Log("检测是否第一次运行华容道");
        if (PlayerPrefs.HasKey("runHuarongdao"))
        {
            Debug.Log("并不是第一次运行，关闭提示脚本");
            firstRun = (PlayerPrefs.GetString("runHuarongdao") == "true"?false:true);
            CloseTips();
        }
        else
        {
            Debug.Log("是第一次运行，启动教学");
            Debug.Log("拖动寿司上下左右移动");
            firstRun = true;
            LightPos.Instance.Show(objDests[curIndex].transform.position);
            // The hint arrow spans 5.4 units to each side of the highlighted target.
            Vector3 toLeft = new Vector2(-5.4f, 0);
            Vector3 toRight = new Vector2(5.4f, 0);
            TipsDirection.Instance.Show(objDests[curIndex].transform.position + toLeft, objDests[curIndex].transform.position + toRight);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CloseTips()
    {
        LightPos.Instance.Close();
        TipsFinger.Instance.Close();
        TipsDirection.Instance.Close();
        textTips.enabled = false;
        firstRun = false;
        PlayerPrefs.SetString("runHuarongdao", "true");
    }
}
