using UnityEngine;
using UnityEngine.UI;

public class FishIconControl : MonoBehaviour
{

    public string fishName;
    public Text textNumber;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 按钮变灰调用
    /// </summary>
    public void Gray()
    {
        GetComponent<Image>().color = Color.gray;
    }

    /// <summary>
    /// 按钮亮色调用
    /// </summary>
    public void Highlight()
    {
        GetComponent<Image>().color = Color.white;
    }

    //查询数据库并更新
    public void RerushFishData()
    {
        // fishName must match a saved FishData. GetFishData returns null for an unknown name, and
        // the next line reads from it.
        FishData data = Singleton<DataManager>.Instance.GetFishData(fishName);

        textNumber.text = 'x' + data.number.ToString();
    }


    //开始小游戏钓鱼
    public void EnterFishingGame()
    {
        Singleton<AudioManager>.Instance.PlayEffect("按钮");
        // The target fish is written to disk before the scene load starts.
        Singleton<DataManager>.Instance.SaveMainFish(fishName);
        Singleton<SceneLoader>.Instance.LoadScene("小游戏钓鱼", true, true);
    }
}
