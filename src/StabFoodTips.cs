using UnityEngine;
using UnityEngine.UI;

public class StabFoodTips : MonoBehaviour
{
    public Text textTips;
    public bool firstRun;
    public GameObject[] objDests;

    int curIndex;

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("检测是否第一次运行串烧烤");
        if (PlayerPrefs.HasKey("runRoast"))
        {
            Debug.Log("并不是第一次运行，关闭提示脚本");
            firstRun = (PlayerPrefs.GetString("runRoast") == "true" ? false : true);
            // On later runs the hinted target at curIndex, which is always 0 here, is removed from
            // the scene.
            Destroy(objDests[curIndex]);
            CloseTips();
        }
        else
        {
            Debug.Log("是第一次运行，启动教学");
            Debug.Log("点击屏幕用木棍刺中你喜欢的食物");
            firstRun = true;
            Singleton<LightPos>.Instance.Show(objDests[curIndex].transform.position);
            Singleton<TipsFinger>.Instance.Show(objDests[curIndex].transform.position + Vector3.right);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Once CloseTips has ended the first run, presses no longer close the tips.
        if (!firstRun)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // On the first run, any press anywhere dismisses the hint, not only a press on the
            // target.
            CloseTips();
        }
    }

    public void CloseTips()
    {
        Singleton<LightPos>.Instance.Close();
        Singleton<TipsFinger>.Instance.Close();
        textTips.enabled = false;
        firstRun = false;
        PlayerPrefs.SetString("runRoast", "true");
    }
}
