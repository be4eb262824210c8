/*
 * Keeps two save files under a Save folder in Application.persistentDataPath, one for system data
 * and one for game progress, and offers small operations that read and write them. Awake sets both
 * paths and then runs CheckData. CheckData creates any missing file, rebuilds both files when the
 * stored data version differs from dataVersion, and seeds the fish and dish lists when it first
 * makes a game file. Every setter loads the whole GameData through GetGameData, changes one field
 * and writes it back with SaveGameData, so DataManager keeps no game state in its own fields
 * between calls.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class DataManager : Singleton<DataManager>
{
    string gameDataPath;
    string systemDataPath;
    /// <summary>
    /// Compared with the DataVersion stored in the system file; a mismatch deletes and recreates
    /// both save files, so changing this value discards existing progress.
    /// </summary>
    public string dataVersion = "1.0";

    //检查是否有数据并初始化数据避免报错
    public void CheckData()
    {
        // The folder is created first because both save paths point inside it.
        IOHelper.CreateDirectory(Application.persistentDataPath + "/Save");

        //检测有无系统数据文件，如果没有就生成
        if (!File.Exists(systemDataPath))
        {

            SystemData systemData = new SystemData();
            SaveSystemData(systemData);
        }
        else
        {
            if (dataVersion != GetSystemData().DataVersion)
            {
                Debug.Log("存档版本不一样" + GetSystemData().DataVersion + " " + dataVersion);
                // Returns right after RemakeData because RemakeData has already run CheckData
                // again on the emptied folder, and that call writes fresh system and game files.
                RemakeData();
                return;
            }
        }

        //检测有无存档文件，如果没有就生成
        if (!File.Exists(gameDataPath))
        {

            // The new game file is saved before InitData runs, because each CreateFishData and
            // CreateDishData call loads this file and appends to it.
            GameData game = new GameData();
            SaveGameData(game);
            InitData();
            TestData();
        }


    }

    private void SaveSystemData(SystemData systemData)
    {
        IOHelper.SetData(systemDataPath, systemData);
    }


    public SystemData GetSystemData()
    {
        return (SystemData)IOHelper.GetData(systemDataPath, typeof(SystemData));
    }

    public GameData GetGameData()
    {
        return (GameData)IOHelper.GetData(gameDataPath, typeof(GameData));
    }

    /// <summary>
    /// Overwrites the whole game file with the given object, so a caller must pass a GameData
    /// loaded after any other save it wants to keep.
    /// </summary>
    private void SaveGameData(GameData gameData)
    {
        IOHelper.SetData(gameDataPath, gameData);
    }

    /*删除数据并生成新数据*/
    public void RemakeData()
    {
        /*删除存档文件*/
        DeleteData();
        /*创建新的存档*/
        CheckData();
    }

    /// <summary>
    /// Each file is deleted only if it exists; a missing file is only logged, so a call with no
    /// save files changes nothing on disk.
    /// </summary>
    public void DeleteData()
    {
        //删除存档文件
        if (File.Exists(gameDataPath))
        {
            File.Delete(gameDataPath);
            Debug.Log("已经删除存档文件");
        }
        else
        {
            Debug.Log("找不到存档文件");
        }

        //删除系统信息文件
        if (File.Exists(systemDataPath))
        {
            File.Delete(systemDataPath);
            Debug.Log("已经删除系统数据文件");
        }
        else
        {
            Debug.Log("找不到系统数据文件");
        }
    }

    /*添加游玩次数*/
    public void AddPlayTimes(int num)
    {
        GameData game = GetGameData();
        // num is added, not assigned, so callers pass the increment; no upper or lower bound is
        // applied.
        game.playGameTimes += num;
        Debug.Log("当前游玩次数" + game.playGameTimes);
        SaveGameData(game);
    }

    /*保存当前游戏状态*/
    public void SaveGameState(GameState state)
    {
        GameData gameData = GetGameData();
        gameData.gameState = state;
        Debug.Log("保存游戏状态" + state.ToString());
        SaveGameData(gameData);

    }

    /*初始化全部菜进度*/
    public void InitDish()
    {
        Debug.Log("初始化全部菜的进度");
        GameData gameData = GetGameData();
        // Sets the progress of every dish back to 0. The times are then cleared by a second load
        // and save that runs after this save, so both changes end up in the file.
        foreach (Dish dish in gameData.playerMenu)
        {
            dish.curPhase = 0;
        }
        SaveGameData(gameData);
        InitMakeTimeAndAllTime();
    }

    /*保存当前钱包里钱数量，金币不上限*/
    public void SaveGold(int num)
    {

        GameData gameData = GetGameData();
        // Assigns the total, so callers pass the new amount rather than a difference.
        gameData.gold = num;
        Debug.Log("当前金币数量" + gameData.gold);
        SaveGameData(gameData);
    }

    /*保存当前目标鱼类*/
    public void SaveMainFish(string fishName)
    {
        GameData gameData = GetGameData();
        gameData.mainFish = fishName;
        Debug.Log("当前目标鱼类为" + fishName);
        SaveGameData(gameData);
    }

    /*保存角色的transform信息*/
    public void SaveRoleTransform(Vector3 pos, Vector3 scale, Quaternion rotate)
    {
        GameData gameData = GetGameData();
        gameData.rolePos = new POINT3(pos.x, pos.y, pos.z);
        gameData.roleScale = new POINT3(scale.x, scale.y, scale.z);
        // The rotation is kept as Euler angles, which ResturantRole reads back through Quaternion.Euler.
        gameData.roleRotate = new POINT3(rotate.eulerAngles.x, rotate.eulerAngles.y, rotate.eulerAngles.z);
        Debug.Log("保存角色矩阵" + transform);
        SaveGameData(gameData);
    }

    /*保存当前选择的角色*/
    public void SaveSelectRole(string roleName)
    {
        GameData gameData = GetGameData();
        gameData.roleName = roleName;
        Debug.Log("选择" + roleName);
        SaveGameData(gameData);
    }

    /*保存当前选择的菜*/
    public void SaveSelectDish(string dishName)
    {
        GameData gameData = GetGameData();
        gameData.selectDishName = dishName;
        Debug.Log("选择菜" + dishName);
        SaveGameData(gameData);
    }


    /*保存当前菜制作时间和所有时间，用来计算评分*/
    public void SaveMakeTimeAndAllTime(float curMakeTime, float curAllTime)
    {
        GameData gameData = GetGameData();
        //由于在combosuccess场景还会加时间，所以需要计算一下增加的量 = 当前的总量-上次的总量
        float add_time = curMakeTime - gameData.makeTime;
        gameData.makeTime += add_time;
        gameData.allTime += curAllTime;
        Debug.Log("当前制作时间为:" + gameData.makeTime);
        Debug.Log("当前总时间为:" + gameData.allTime);
        SaveGameData(gameData);
    }

    /*在数据库将某个鱼类的数量加上某个值，不低于0*/
    public void RequireFish(string fishName, int num)
    {
        GameData gameData = GetGameData();
        foreach (FishData data in gameData.listFishes)
        {
            if (data.name == fishName)
            {
                data.number += num;
                // The count is clamped after adding: with 3 stored and num -5 it goes to -2 and is
                // then set to 0. Only the first match is changed and saved; an unknown name writes
                // nothing.
                data.number = data.number < 0 ? 0 : data.number;
                Debug.Log("获得" + fishName + "数量" + num);
                SaveGameData(gameData);
                break;
            }
        }
    }

    /*初始化制作时间和总时间*/
    public void InitMakeTimeAndAllTime()
    {
        GameData gameData = GetGameData();
        gameData.makeTime = 0;
        gameData.allTime = 0;
        Debug.Log("当前制作时间为:" + gameData.makeTime);
        Debug.Log("当前总时间为:" + gameData.allTime);
        SaveGameData(gameData);
    }

    /*清空某个菜的进度*/
    public void InitDishPhase(string dishName)
    {

        // The dish comes from a separate load inside GetDishData, so the reset curPhase reaches
        // the file only through UpdateDishData. A name that is not on the menu is ignored.
        Dish dish = GetDishData(dishName);
        if (dish != null)
        {
            dish.curPhase = 0;
            UpdateDishData(dish);
        }

    }

    /*清空当前目标鱼类*/
    public void InitMainFish()
    {
        GameData gameData = GetGameData();
        // null marks that no target fish is chosen.
        gameData.mainFish = null;
        Debug.Log("已经清空当前目标鱼类");
        SaveGameData(gameData);
    }


    /*更新存档中对应的Dish，例如PlayerDish类本来是空进度，Combobook类里让它加1，就可以更新*/
    public void UpdateDishData(Dish dish)
    {
        GameData gameData = GetGameData();
        // Only curPhase is copied; the other fields of the passed dish are ignored. The file is
        // written once for each dish with a matching name, and not at all when no name matches.
        foreach (Dish data in gameData.playerMenu)
        {
            if (data.name == dish.name)
            {
                data.curPhase = dish.curPhase;
                SaveGameData(gameData);
            }
        }
    }

    /*从菜单获取某个菜的Dish类*/
    public Dish GetDishData(string dishName)
    {
        GameData gameData = GetGameData();
        // Returns the first dish with that name, or null. The result belongs to the GameData
        // loaded in this call, so editing it does not change the file on its own.
        foreach (Dish dish in gameData.playerMenu)
        {
            if (dish.name == dishName)
            {
                return dish;
            }
        }
        return null;
    }


    /*从鱼shop获取某个鱼的FishData类*/
    public FishData GetFishData(string fishName)
    {
        GameData gameData = GetGameData();
        // Returns the first match or null. As with GetDishData, changes to the result are not
        // saved on their own.
        foreach (FishData fish in gameData.listFishes)
        {
            if (fish.name == fishName)
            {
                return fish;
            }
        }
        return null;
    }

    /*如果没有这个鱼则新建，有就不需要了*/
    public void CreateFishData(string name, int num)
    {
        GameData gameData = GetGameData();
        FishData curFish = new FishData(name, num);
        // A name that already exists is left alone, so a repeat call never resets a stored count;
        // only a new name is appended and saved.
        foreach (FishData fish in gameData.listFishes)
        {
            if (fish.name == curFish.name)
            {
                Debug.Log("已经有该鱼，无需创建" + curFish.name);
                return;
            }
        }
        Debug.Log("创建" + curFish.name);
        gameData.listFishes.Add(curFish);
        SaveGameData(gameData);
    }

    /*如果没有这个菜则新建，有就不需要了*/
    public void CreateDishData(string name, int price, bool isLock, List<string> fishes)
    {
        GameData gameData = GetGameData();

        Dish curDish = new Dish(name, price, isLock, fishes);
        // Uses the same rule as CreateFishData: a repeated name keeps the stored dish, including
        // its lock state and progress.
        foreach (Dish dish in gameData.playerMenu)
        {
            if (dish.name == curDish.name)
            {
                Debug.Log("已经有该菜，无需创建" + curDish.name);
                return;
            }
        }

        Debug.Log("创建" + curDish.name);
        gameData.playerMenu.Add(curDish);
        SaveGameData(gameData);
    }

    /*解锁对应菜式，在unlockCombo类里调用，如果没解锁则修改存档，否则返回false*/
    public bool UnlockDish(string dishName)
    {
        GameData gameData = GetGameData();
        // Returns true only when a dish with this name was locked and has now been unlocked and
        // saved. It returns false both for a dish that was already unlocked and for a name not on
        // the menu.
        foreach (Dish dish in gameData.playerMenu)
        {
            if (dish.name == dishName)
            {
                if (!dish.isLock)
                {
                    Debug.Log("玩家已经解锁该菜" + dishName);
                    return false;
                }
                else
                {
                    dish.isLock = false;
                    Debug.Log("成功解锁" + dishName);
                    SaveGameData(gameData);
                    return true;
                }
            }
        }
        return false;
    }



    private void Awake()
    {
        // A DataManager on a different GameObject than Instance destroys itself here before
        // setting any paths, so it never runs CheckData.
        if (Instance.gameObject != this.gameObject)
        {
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(transform.gameObject);
        // The paths must be set before CheckData below, which reads them.
        gameDataPath = Application.persistentDataPath + "/Save/GameData.sav";
        systemDataPath = Application.persistentDataPath + "/Save/SystemData.sav";
        DontDestroyOnLoad(this.gameObject);

        CheckData();
    }

    /*初始化鱼，菜的数据*/
    void InitData()
    {
        //鱼虾蟹
        int number = 100;
        // Every fish kind starts with a count of 100.
        CreateFishData("金枪鱼", number);
        CreateFishData("螃蟹", number);
        CreateFishData("虾", number);
        CreateFishData("鱿鱼", number);
        CreateFishData("三文鱼", number);


        List<string> fishes1 = new List<string>();
        fishes1.Add("虾");
        // Every dish costs 1; the third argument is the locked flag that UnlockDish later clears.
        CreateDishData("虾生寿司", 1, true, fishes1);
        List<string> fishes2 = new List<string>();
        fishes2.Add("鱿鱼");
        CreateDishData("鱿鱼寿司", 1, false, fishes2);

        //金枪鱼寿司
        List<string> fishes3 = new List<string>();
        fishes3.Add("金枪鱼");
        CreateDishData("金枪鱼寿司", 1, false, fishes3);

        //金枪鱼芒果青瓜卷寿司
        CreateDishData("金枪鱼芒果青瓜卷寿司", 1, false, fishes3);

        //三文鱼牛油果青瓜卷寿司
        List<string> fishes4 = new List<string>();
        fishes4.Add("三文鱼");
        CreateDishData("三文鱼牛油果青瓜卷寿司", 1, true, fishes4);

        //拉面
        List<string> fishes5 = new List<string>();
        fishes5.Add("螃蟹");
        CreateDishData("拉面", 1, false, fishes5);

        // One empty list is shared by the last three dishes, which need no fish.
        List<string> fishes6 = new List<string>();
        CreateDishData("烧烤", 1, false, fishes6);
        CreateDishData("海胆军舰寿司", 1, false, fishes6);
        CreateDishData("鱼子酱军舰寿司", 1, false, fishes6);

    }

    void TestData()
    {
    }

}
