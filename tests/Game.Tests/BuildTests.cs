/*
 * Builds the title scene by hand and checks two paths: clicking a customer walking across it
 * stores that customer's role in the save and leads to the 餐馆内部 scene, and DataManager seeds a new
 * save that a second DataManager reads back. BuildTitle gives StartSuShi two customer prefabs,
 * spawn points at x -10 and 10 on row -3, one object with an armature and a repeat span of 1. The
 * first test then waits for a CustumerAnimation to appear and clicks the middle of its touch area.
 * Each test begins with Host.Reset.
 */
using DragonBones;
using UnityEngine;
using Xunit;

public class BuildTests
{
    /// <summary>
    /// The prefab's Touch child gets a 2-by-4 polygon centred on it (x from -1 to 1, y from -2 to
    /// 2), so a click at Touch's own position falls inside it; the walk and walk-back armatures
    /// come from the Walk and WalkBack children.
    /// </summary>
    static CustumerAnimation CustomerPrefab(string roleName)
    {
        GameObject prefab = Host.Prefab(roleName);
        GameObject touch = Host.Child(prefab, "Touch");
        touch.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -2), new Vector2(1, -2), new Vector2(1, 2), new Vector2(-1, 2) };
        CustumerAnimation role = prefab.AddComponent<CustumerAnimation>();
        role.roleName = roleName;
        role.objTouch = touch;
        role.animation = Host.Armature(Host.Child(prefab, "Walk"));
        role.roleWalkBack = Host.Armature(Host.Child(prefab, "WalkBack"));
        return role;
    }

    /// <summary>The title scene as the scene holds it: camera, DataManager, StartSuShi and its customer prefabs.</summary>
    public static void BuildTitle()
    {
        Host.MainCamera();
        new GameObject("DataManager").AddComponent<DataManager>();
        StartSuShi start = new GameObject("StartSuShi").AddComponent<StartSuShi>();
        start.animationOfCustumers = new[] { CustomerPrefab("小狗").gameObject, CustomerPrefab("小兔").gameObject };
        start.leftBornPos = Host.Obj("LeftBorn", -10, -3).transform;
        start.rightBornPos = Host.Obj("RightBorn", 10, -3).transform;
        start.objs = new[] { Host.Obj("Waiter") };
        start.objs[0].AddComponent<UnityArmatureComponent>();
        start.repeatTimeSpan = 1f;
    }

    [Fact]
    public void TitleScene_ClickWalkingCustomer_SavesRoleAndLoadsRestaurant()
    {
        Host.Reset();
        Host.Load("寿司游戏入口", BuildTitle);
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<CustumerAnimation>() != null, 3));
        CustumerAnimation customer = Object.FindObjectOfType<CustumerAnimation>();
        Host.Run(0.5f);
        // The half second before the click lets the customer move first, and the click uses
        // Touch's world position at that moment, so it follows the walking customer.
        Host.Click(customer.objTouch.transform.position);

        Assert.True(Host.Logged("点中"));
        Assert.True(Host.RunUntil(() => Host.Scene == "餐馆内部", 10));
        Assert.Equal(customer.roleName, DataManager.Instance.GetGameData().roleName);
    }

    [Fact]
    public void DataManager_EmptySaveFolder_SeedsSaveThatSurvivesSecondStart()
    {
        Host.Reset();
        new GameObject("DataManager").AddComponent<DataManager>();
        GameData first = DataManager.Instance.GetGameData();
        Assert.Equal(5, first.listFishes.Count);
        Assert.All(first.listFishes, f => Assert.Equal(100, f.number));
        Assert.Equal(9, first.playerMenu.Count);
        Assert.Equal(2, first.playerMenu.FindAll(d => d.isLock).Count);

        // The DataManager object is destroyed after saving 7 gold and a new one is built, so the
        // second read comes from the saved data; the unchanged counts of 9 menu entries and 5
        // fishes show the second start did not add to the lists.
        DataManager.Instance.SaveGold(7);
        Object.DestroyImmediate(DataManager.Instance.gameObject);
        new GameObject("DataManager").AddComponent<DataManager>();
        GameData second = DataManager.Instance.GetGameData();
        Assert.Equal(7, second.gold);
        Assert.Equal(9, second.playerMenu.Count);
        Assert.Equal(5, second.listFishes.Count);
    }
}
