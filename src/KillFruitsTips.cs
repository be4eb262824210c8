/*
 * Shows or skips the fruit-shooting tutorial, using the PlayerPrefs key "runKillFruits" to
 * remember that it was finished. On a first run it highlights the gun and places a pointer finger
 * one unit to its right. GunFollow calls CloseTips when the gun is grabbed while firstRun is true.
 * CloseTips hides the highlight, finger and text and writes the key. A later run finds the key and
 * closes the tips at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillFruitsTips : Singleton<KillFruitsTips>
{
    public GameObject objGun;

    public Text textTips;

    public bool firstRun;
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("检测是否第一次运行消灭水果");
        if (PlayerPrefs.HasKey("runKillFruits"))
        {
            Debug.Log("并不是第一次运行，关闭提示脚本");
            firstRun = (PlayerPrefs.GetString("runKillFruits") == "true" ? false : true);
            CloseTips();
        }
        else
        {
            Debug.Log("是第一次运行，启动教学");
            Debug.Log("拖动炮台对准水果射击");
            firstRun = true;
            Singleton<LightPos>.Instance.Show(objGun.transform.position);
            Singleton<TipsFinger>.Instance.Show(objGun.transform.position+Vector3.right);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CloseTips()
    {
        Singleton<LightPos>.Instance.Close();
        Singleton<TipsFinger>.Instance.Close();
        textTips.enabled = false;
        firstRun = false;
        PlayerPrefs.SetString("runKillFruits", "true");
    }
}
