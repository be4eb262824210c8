/// <summary>
/// Stock of one kind of fish. A class, so changing number on an entry of GameData.listFishes
/// changes the list's own entry.
/// </summary>
[System.Serializable]
public class FishData
{
    /// <summary>
    /// 鱼名
    /// </summary>
    public string name;

    /// <summary>
    /// 数量
    /// </summary>
    public int number;

    public FishData(string name, int number)
    {
        this.name = name;
        this.number = number;
    }
}
