using System.Collections.Generic;

/// <summary>
/// One dish on the player's menu: its price, whether it is still locked, how many making phases
/// are done (curPhase, 0 = not started) and the fish it uses up when served.
/// </summary>
[System.Serializable]
public class Dish
{
    /// <summary>
    /// 菜名
    /// </summary>
    public string name;

    /// <summary>
    /// 价格
    /// </summary>
    public int price;

    /// <summary>
    /// 是否未解锁
    /// </summary>
    public bool isLock;

    /// <summary>
    /// 当前制作阶段
    /// </summary>
    public int curPhase;

    /// <summary>
    /// 需要的鱼类
    /// </summary>
    public List<string> listFishes;

    // The save file is read back through this constructor too: Newtonsoft passes the saved name,
    // price and isLock, then sets curPhase and listFishes from the file.
    public Dish(string name, int price, bool isLock, List<string> fishes)
    {
        this.name = name;
        this.price = price;
        this.isLock = isLock;
        this.curPhase = 0;
        this.listFishes = fishes != null ? fishes : new List<string>();
    }
}
