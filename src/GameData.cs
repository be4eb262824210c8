using System.Collections.Generic;

/// <summary>
/// Contents of the game save file: play count, game state, menu, gold, the chosen fish, role and
/// dish, and the timing used for the rating. A new GameData has an empty menu and fish list and
/// the state onTitle.
/// </summary>
[System.Serializable]
public class GameData
{
    /// <summary>
    /// 游玩次数
    /// </summary>
    public int playGameTimes;

    /// <summary>
    /// 当前游戏状态
    /// </summary>
    public GameState gameState;

    /// <summary>
    /// 玩家菜单
    /// </summary>
    public List<Dish> playerMenu;

    /// <summary>
    /// 金币总数
    /// </summary>
    public int gold;

    /// <summary>
    /// 当前目标鱼类
    /// </summary>
    public string mainFish;

    /// <summary>
    /// 角色的位置、缩放、旋转
    /// </summary>
    public POINT3 rolePos;
    public POINT3 roleScale;
    public POINT3 roleRotate;

    /// <summary>
    /// 当前选择的角色
    /// </summary>
    public string roleName;

    /// <summary>
    /// 当前选择的菜
    /// </summary>
    public string selectDishName;

    /// <summary>
    /// 制作时间和总时间，用来计算评分
    /// </summary>
    public float makeTime;
    public float allTime;

    /// <summary>
    /// 鱼的库存
    /// </summary>
    public List<FishData> listFishes;

    public GameData()
    {
        playerMenu = new List<Dish>();
        listFishes = new List<FishData>();
    }
}
