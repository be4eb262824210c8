using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's gold. AddGold adds to the total saved through DataManager and shows the new total
/// in textGold; imageGold is the gold icon that collected coins fly to. Both are set in the
/// scene and may be missing where only gold is added (fishing, kill fruits).
/// </summary>
public class GoldManager : Singleton<GoldManager>
{
    //金币图标，金币飞向这里
    public Image imageGold;

    //金币数量
    public Text textGold;

    private void Start()
    {
        ShowGold(Singleton<DataManager>.Instance.GetGameData().gold);
    }

    /// <summary>
    /// 增加金币并保存
    /// </summary>
    public void AddGold(int num)
    {
        // SaveGold takes the new total, not the increase.
        int gold = Singleton<DataManager>.Instance.GetGameData().gold + num;
        Singleton<DataManager>.Instance.SaveGold(gold);
        ShowGold(gold);
    }

    private void ShowGold(int gold)
    {
        if (textGold != null)
        {
            textGold.text = gold.ToString();
        }
    }
}
