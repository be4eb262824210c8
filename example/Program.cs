// The start: plays the host's part for the title scene "寿司游戏入口" as the scene would hold it, runs it,
// clicks one walking customer and runs on until "餐馆内部" has loaded.
using DragonBones;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Returns 0 if the scene "餐馆内部" becomes active within 1200 frames after the click, and 1
    /// otherwise, so the exit code reports whether the walk-through arrived.
    /// </summary>
    public static int Main()
    {
        PlayerLoop.Reset();
        // The handler is subscribed before LoadScene, so BuildTitle runs when the title scene
        // loads and fills it with its objects.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            Debug.Log("[host] scene loaded: " + scene.name);
            if (scene.name == "寿司游戏入口") BuildTitle();
        };
        SceneManager.LoadScene("寿司游戏入口");
        PlayerLoop.Frame(1f / 60f);

        // Wait for the first customer to walk in, then click it.
        CustumerAnimation customer = null;
        // This waits up to 600 frames of 1/60 second, about 10 seconds of game time, for a
        // customer to exist.
        for (int i = 0; i < 600 && customer == null; i++)
        {
            PlayerLoop.Frame(1f / 60f);
            customer = Object.FindObjectOfType<CustumerAnimation>();
        }
        Debug.Log("[host] a customer walks in: " + customer.name + " at " + customer.transform.position);
        PlayerLoop.Run(0.5f);
        // The click aims at objTouch, whose PolygonCollider2D from BuildTitle spans 2 wide and 4
        // tall around it.
        Vector3 screen = Camera.main.WorldToScreenPoint(customer.objTouch.transform.position);
        Debug.Log("[host] click " + customer.name + " at " + screen);
        // The button is held for exactly one frame and released on the next, so the game sees a
        // press and then a release.
        PlayerLoop.SetMouse(screen, true);
        PlayerLoop.Frame(1f / 60f);
        PlayerLoop.SetMouse(screen, false);

        // This allows up to 1200 frames, about 20 seconds at 1/60 second, for the restaurant scene
        // to load.
        for (int i = 0; i < 1200 && SceneManager.GetActiveScene().name != "餐馆内部"; i++) PlayerLoop.Frame(1f / 60f);
        bool arrived = SceneManager.GetActiveScene().name == "餐馆内部";
        Debug.Log("[host] active scene: " + SceneManager.GetActiveScene().name);
        return arrived ? 0 : 1;
    }

    static void BuildTitle()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>().orthographicSize = 5;

        new GameObject("DataManager").AddComponent<DataManager>();

        GameObject prefab = PlayerLoop.MakePrefab(new GameObject("小狗"));
        GameObject walk = Child(prefab, "Walk");
        GameObject back = Child(prefab, "WalkBack");
        GameObject touch = Child(prefab, "Touch");
        // The corners make a box from x -1 to 1 and y -2 to 2, centred on Touch.
        touch.AddComponent<PolygonCollider2D>().points = new[] { new Vector2(-1, -2), new Vector2(1, -2), new Vector2(1, 2), new Vector2(-1, 2) };
        CustumerAnimation role = prefab.AddComponent<CustumerAnimation>();
        role.roleName = "小狗";
        role.objTouch = touch;
        role.animation = walk.AddComponent<UnityArmatureComponent>();
        role.roleWalkBack = back.AddComponent<UnityArmatureComponent>();

        GameObject waiter = new GameObject("Waiter");
        waiter.AddComponent<UnityArmatureComponent>();
        StartSuShi start = new GameObject("StartSuShi").AddComponent<StartSuShi>();
        start.animationOfCustumers = new[] { prefab };
        start.leftBornPos = new GameObject("LeftBorn").transform;
        // The spawn points sit 10 units left and right of the camera's x of 0, at y -3.
        start.leftBornPos.position = new Vector3(-10, -3, 0);
        start.rightBornPos = new GameObject("RightBorn").transform;
        start.rightBornPos.position = new Vector3(10, -3, 0);
        start.objs = new[] { waiter };
        start.repeatTimeSpan = 1f;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the new child's local position at zero, so it sits exactly on its
        // parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
