/*
 * Drives a Unity sushi-restaurant game through its scene flow in xUnit, with scenes built in code
 * rather than loaded from assets. The scene builders create GameObjects and wire their components
 * and button listeners the way the game scenes would, and `Host.Load` runs a builder when a scene
 * name loads. The step helpers seed `DataManager` saves, load the restaurant and advance simulated
 * time. Each test resets, seeds data, loads a scene, and then checks animation names, voice clip
 * names, save fields and the active scene at set times. `DataManager` and `VoiceManager` outlive
 * scene loads, so saves must be written after `Services` creates them and before the scene builder
 * runs.
 */
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class RestaurantTests
{
    /// <summary>
    /// The dish every menu, scroll and eating test orders; `Fish` is the fish whose stock these
    /// tests drain and refill.
    /// </summary>
    const string Dish = "鱿鱼寿司";
    const string Fish = "鱿鱼";
    /// <summary>
    /// Index 0 is the first making scene and index 1 the last; each name is also a scene name,
    /// since `Host.Load(Phases[0], …)` loads it.
    /// </summary>
    static readonly string[] Phases = { "寿司捏", "寿司摆盘" };
    /// <summary>
    /// The bowl gets one icon per entry in this order, and the count check in the bowl test
    /// compares texts in the same order.
    /// </summary>
    static readonly string[] Fishes = { "金枪鱼", "螃蟹", "虾", "鱿鱼", "三文鱼" };

    // ---- scene builders ----

    /// <summary>What the title scene leaves alive across loads: made once.</summary>
    static void Services()
    {
        // `EnterRestaurant` calls `Services` and then loads a scene whose builder calls it again;
        // this guard turns the second call into a no-op instead of creating duplicate managers.
        if (VoiceManager.Instance != null) return;
        new GameObject("DataManager").AddComponent<DataManager>();
        GameObject voice = new GameObject("VoiceManager");
        voice.AddComponent<AudioSource>();
        voice.AddComponent<VoiceManager>();
    }

    /// <summary>
    /// The `Touch` child with its 0.8 by 0.8 box is what `CollectCoins` clicks, so that box must
    /// stay the coin's click target.
    /// </summary>
    static GameObject GoldPrefab()
    {
        GameObject prefab = Host.Prefab("Gold");
        Gold gold = prefab.AddComponent<Gold>();
        gold.animator = prefab.AddComponent<Animator>();
        gold.objTouch = Host.Child(prefab, "Touch");
        Host.Box(gold.objTouch, 0.8f, 0.8f);
        return prefab;
    }

    /// <summary>
    /// The 2 by 3 box on the root makes a click at the role's position hit it, which both `SitDown`
    /// and `OpenMenu` rely on.
    /// </summary>
    static GameObject RolePrefab(string name)
    {
        GameObject prefab = Host.Prefab(name);
        Host.Box(prefab, 2, 3);
        ResturantRole role = prefab.AddComponent<ResturantRole>();
        role.offset = new Vector3(0, 1, 0);
        role.objTipSitDown = Host.Child(prefab, "TipSitDown", 0, 2);
        role.objTipDish = Host.Child(prefab, "TipDish", 0, 2);
        role.roleBone = Host.Armature(Host.Child(prefab, "Bone"));
        role.roleEat = Host.Armature(Host.Child(prefab, "Eat"));
        // The eating armature starts hidden, and `SitDown` treats its activation as the sign that
        // the role has sat down.
        role.roleEat.gameObject.SetActive(false);
        // This is the animation the noodle dish plays; the slow-noodle test expects `EatNoodle`
        // rather than `Eat`.
        role.animationEatNoodle = "EatNoodle";
        role.prefGold = GoldPrefab();
        // This start position matches the test that expects the camera to settle near x = 3 after
        // entering.
        prefab.transform.position = new Vector3(3, -1, 0);
        return prefab;
    }

    /// <summary>The scroll panel every making scene and the restaurant hold, with the finger hint.</summary>
    static GameManager Panel()
    {
        // `Close` and `EnterNextPhaseNow` are bound to the panel buttons here, so invoking those
        // buttons in the tests reaches the manager.
        GameManager gm = new GameObject("GameManager").AddComponent<GameManager>();
        gm.objWhole = Host.UI<Image>("Whole").gameObject;
        gm.img = Host.UI<Image>("Img", gm.objWhole.transform);
        Button close = Host.Button("Close", gm.objWhole.transform);
        close.onClick.AddListener(gm.Close);
        gm.objCloseBtn = close.gameObject;
        Button go = Host.Button("Go", gm.objWhole.transform);
        go.onClick.AddListener(gm.EnterNextPhaseNow);
        gm.objGo = go.gameObject;
        gm.scroll = Host.Armature(Host.Child(gm.objWhole, "Scroll"));
        gm.particleSystems = new[] { Host.Obj("Ps1").AddComponent<ParticleSystem>(), Host.Obj("Ps2").AddComponent<ParticleSystem>() };
        // There is one scroll entry for `Dish`, with one phase per `Phases` name, and its
        // animation is the name plus `卷轴`; the first phase gives `寿司捏卷轴`, which the ordering test
        // checks.
        gm.scrollDishData = new[]
        {
            new ScrollDishData { dishName = Dish, phaseData = Phases.Select(p => new ScrollPhaseData { animationName = p + "卷轴", gameName = p }).ToArray() }
        };
        // The panel stays hidden until a dish is ordered, and the close test expects it hidden
        // again afterward.
        gm.objWhole.SetActive(false);
        // The finger hint is expected to appear at the Go button's position plus (1, -1) once a
        // dish is ordered.
        GameObject finger = Host.Obj("TipsFinger");
        Host.Armature(Host.Child(finger, "Finger"));
        finger.AddComponent<TipsFinger>();
        return gm;
    }

    static GameObject Menu()
    {
        GameObject objMenu = Host.UI<Image>("Menu").gameObject;
        objMenu.SetActive(false);
        ResturantMenu menu = objMenu.AddComponent<ResturantMenu>();
        menu.CnBook = Host.Armature(Host.Child(objMenu, "CnBook"));
        menu.EngBook = Host.Armature(Host.Child(objMenu, "EngBook"));
        menu.CnBook.gameObject.SetActive(false);
        menu.EngBook.gameObject.SetActive(false);
        menu.btnOpenPage = Host.Button("Open", objMenu.transform);
        menu.btnNextPage = Host.Button("Next", objMenu.transform);
        menu.btnPreviousPage = Host.Button("Previous", objMenu.transform);
        // Both Open and Next call `NextPage`: the first call opens the book with `翻页1` and the
        // next turns to `翻页2`, as the menu test shows.
        menu.btnOpenPage.onClick.AddListener(menu.NextPage);
        menu.btnNextPage.onClick.AddListener(menu.NextPage);
        menu.btnPreviousPage.onClick.AddListener(menu.PreviousPage);
        // The lambda looks up `ResturantManager.Instance` only when the button is clicked, so the
        // manager created later in `BuildRestaurant` is the one it reaches.
        Host.Button("CloseMenu", objMenu.transform).onClick.AddListener(() => ResturantManager.Instance.CloseMenu());
        menu.nextPageName = new[] { "翻页1", "翻页2" };
        menu.previousPageName = new[] { "回页1", "回页2" };
        menu.objDishPages = new[] { Host.UI<Image>("DishPage1", objMenu.transform).gameObject, Host.UI<Image>("DishPage2", objMenu.transform).gameObject };
        menu.objPages = new[] { Host.UI<Image>("Page1", objMenu.transform).gameObject, Host.UI<Image>("Page2", objMenu.transform).gameObject };
        // Only the first page starts visible, so `TurnRight` has to show page 1 and hide page 0.
        menu.objPages[1].SetActive(false);
        menu.objCurPage = menu.objPages[0];

        Button btnDish = Host.Button(Dish, menu.objDishPages[0].transform);
        ResturantDish dish = btnDish.gameObject.AddComponent<ResturantDish>();
        dish.dishName = Dish;
        dish.Voice = Dish;
        // The flow shows one icon per phase, so `objDishIcons` has two entries to match `Phases`.
        dish.flowNames = Phases;
        dish.objFlow = Host.UI<Image>("Flow", objMenu.transform).gameObject;
        dish.objDishIcons = new[] { Host.UI<Image>("Icon1", dish.objFlow.transform).gameObject, Host.UI<Image>("Icon2", dish.objFlow.transform).gameObject };
        dish.objFlow.SetActive(false);
        btnDish.onClick.AddListener(dish.SelectDish);
        menu.dishes = new[] { dish };
        // The dish pages start hidden, and the menu test expects page 0 to appear only after the
        // open animation has finished.
        foreach (GameObject page in menu.objDishPages) page.SetActive(false);
        return objMenu;
    }

    static void BuildRestaurant()
    {
        Services();
        Camera cam = Host.MainCamera();
        // The seats lie at x = 11, 13 and 15, all beyond `maxX` = 10, so whichever seat is taken
        // the camera settles at 10.
        cam.gameObject.AddComponent<ResturantCamera>().maxX = 10;
        ResturantData data = new GameObject("ResturantData").AddComponent<ResturantData>();
        // The role is chosen by the saved name; saving `小兔` spawns `小兔(Clone)` from the rabbit
        // prefab.
        data.prefDog = RolePrefab("小狗");
        data.prefRabbit = RolePrefab("小兔");
        ResturantManager manager = new GameObject("ResturantManager").AddComponent<ResturantManager>();
        manager.boneCatWaiter = Host.Armature(Host.Obj("CatWaiter", -4, 0));
        // Sitting removes the taken seat from this list: three seats become two, and `SitDown`
        // uses that to find which seat was taken.
        manager.listSeats = new List<GameObject> { Host.Obj("Seat1", 11, -1), Host.Obj("Seat2", 13, -1), Host.Obj("Seat3", 15, -1) };
        manager.objMenu = Menu();
        // The returned manager is not kept, because tests reach it through `GameManager.Instance`.
        Panel();

        FishBowl bowl = new GameObject("FishBowl").AddComponent<FishBowl>();
        bowl.objFishBowl = Host.UI<Image>("Bowl").gameObject;
        // Each icon is a button with a `Number` text, and clicking it calls `EnterFishingGame` for
        // its fish.
        bowl.fishIcons = Fishes.Select(f =>
        {
            Button b = Host.Button(f, bowl.objFishBowl.transform);
            FishIconControl icon = b.gameObject.AddComponent<FishIconControl>();
            icon.fishName = f;
            icon.textNumber = Host.UI<Text>("Number", b.transform);
            b.onClick.AddListener(icon.EnterFishingGame);
            return icon;
        }).ToArray();
        bowl.objFishBowl.SetActive(false);

        GoldManager gold = new GameObject("GoldManager").AddComponent<GoldManager>();
        gold.imageGold = Host.UI<Image>("ImageGold");
        // The coin-collection test expects coins to fly toward this icon after they are clicked.
        gold.imageGold.transform.position = new Vector3(2, 4, 0);
        gold.textGold = Host.UI<Text>("TextGold");
    }

    static void BuildMaking()
    {
        Services();
        // An orthographic size of 5.5 gives the finish test a starting point, and it expects the
        // zoom to come down to about 4.5.
        Host.MainCamera(5.5f);
        Panel();
    }

    // ---- steps ----

    static DataManager Data => DataManager.Instance;
    /// <summary>
    /// The enter test checks that exactly one role exists, so this lookup is unambiguous.
    /// </summary>
    static ResturantRole Role => Object.FindObjectOfType<ResturantRole>();
    static ResturantDish DishButton => ResturantManager.Instance.objMenu.GetComponent<ResturantMenu>().dishes[0];
    /// <summary>
    /// Returns the name of the clip last set on the voice source, or null when no clip is set.
    /// </summary>
    static string Voice => VoiceManager.Instance.GetComponent<AudioSource>().clip?.name;

    /// <summary>
    /// Reads the dish record, sets `curPhase`, and writes it back through `UpdateDishData`; phase 0
    /// means not started, and 2 means both phases of `Dish` are done.
    /// </summary>
    static void SetPhase(string dish, int phase)
    {
        Dish d = Data.GetDishData(dish);
        d.curPhase = phase;
        Data.UpdateDishData(d);
    }

    /// <summary>
    /// `Services` must run before `SaveSelectRole`, because `Data` is `DataManager.Instance`, which
    /// `Services` creates; the frame after loading lets the scene's startup run.
    /// </summary>
    static void EnterRestaurant()
    {
        Host.Reset();
        Services();
        Data.SaveSelectRole("小兔");
        Host.Load("餐馆内部", BuildRestaurant);
        Host.Frame();
    }

    static GameObject SitDown()
    {
        // The seat list is copied before the click because sitting removes a seat from the
        // manager's list. Comparing the copy with the list afterward yields the one seat taken,
        // and `Single` fails if no seat or several seats changed.
        List<GameObject> free = new List<GameObject>(ResturantManager.Instance.listSeats);
        Host.Click(Role.transform.position);
        Assert.True(Host.RunUntil(() => Role.roleEat.gameObject.activeSelf, 8));
        return free.Single(s => !ResturantManager.Instance.listSeats.Contains(s));
    }

    /// <summary>
    /// Chinese is set so the Chinese book opens. The 2.1 seconds cover the opening: `翻页1_Finish`
    /// comes after about 1.05 seconds and the dish page after another 1.05.
    /// </summary>
    static void OpenMenu()
    {
        LanguageLocalization.IsChinese = true;
        Host.Click(Role.transform.position);
        Host.Run(2.1f);
    }

    /// <summary>Back from the last making phase: the save as the making flow leaves it, the food carried in containers.</summary>
    static SushiContainers ServeFinished(string dish, float makeTime, float allTime, int foods)
    {
        Host.Reset();
        Services();
        Data.SaveSelectRole("小兔");
        Data.SaveSelectDish(dish);
        Data.SaveRoleTransform(new Vector3(9, 0.28f, 0), new Vector3(-1, 1, 1), Quaternion.Euler(0, 180, 0));
        Data.SaveMakeTimeAndAllTime(makeTime, allTime);
        SetPhase(dish, 2);
        Data.SaveGameState(GameState.onGameFinished);
        SushiContainers containers = new GameObject("SushiContainers").AddComponent<SushiContainers>();
        for (int i = 0; i < foods; i++) containers.PushSushi(Host.Obj("Food" + i, 8.5f + i, 2));
        Host.Load("餐馆内部", BuildRestaurant);
        Host.Frame();
        return containers;
    }

    static Gold[] Coins => Object.FindObjectsOfType<Gold>();

    /// <summary>
    /// Waits 0.6 seconds, clicks every coin's touch box, and then expects all coins gone within 5
    /// seconds.
    /// </summary>
    static void CollectCoins()
    {
        Host.Run(0.6f);
        foreach (Gold coin in Coins) Host.Click(coin.objTouch.transform.position);
        Assert.True(Host.RunUntil(() => Coins.Length == 0, 5));
    }

    // ---- jobs ----

    [Fact]
    public void Title_ClickOverUI_IsIgnored()
    {
        Host.Reset();
        Host.Load("寿司游戏入口", BuildTests.BuildTitle);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Image panel = Host.UI<Image>("Panel");
        // Centring the panel and sizing it to the screen makes it cover every point, so the click
        // on the customer lands on UI first.
        panel.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<CustumerAnimation>() != null, 3));
        CustumerAnimation customer = Object.FindObjectOfType<CustumerAnimation>();
        Host.Run(0.5f);

        Host.Click(customer.objTouch.transform.position);
        Host.Run(1);
        // While the panel covers the screen, the click must neither log a hit nor set
        // `hasCustumer`; once the panel is hidden, the same click registers.
        Assert.False(Host.Logged("点中"));
        Assert.False(StartSuShi.Instance().hasCustumer);

        panel.gameObject.SetActive(false);
        Host.Click(customer.objTouch.transform.position);
        Assert.True(Host.Logged("点中"));
    }

    [Fact]
    public void EnterRestaurant_SpawnsSavedRole_CameraFollows_WaiterWelcomes()
    {
        EnterRestaurant();

        Assert.Equal("小兔(Clone)", Role.name);
        Assert.Single(Object.FindObjectsOfType<ResturantRole>());
        Assert.Equal("Saliva", Role.roleBone.animation.lastAnimationName);
        Assert.True(Role.objTipSitDown.activeSelf);
        Assert.Equal("Welcome", ResturantManager.Instance.boneCatWaiter.animation.lastAnimationName);
        Assert.Equal("欢迎光临", Voice);
        // The second voice line starts about 1.1 seconds after the welcome.
        Host.Run(1.1f);
        Assert.Equal("点击凳子坐下", Voice);
        Host.Run(2);
        // After a further 2 seconds the camera has followed the role to x ≈ 3, keeping z at -10.
        Assert.Equal(3, Camera.main.transform.position.x, 1);
        Assert.Equal(-10, Camera.main.transform.position.z);
    }

    [Fact]
    public void SitDown_ClickRole_WalksToRandomSeatAndWaitsToOrder()
    {
        EnterRestaurant();
        GameObject seat = SitDown();

        Assert.Equal(2, ResturantManager.Instance.listSeats.Count);
        // The role snaps to the seat's x at the fixed eating height of 0.28.
        Assert.Equal(new Vector3(seat.transform.position.x, 0.28f, 0), Role.transform.position);
        Assert.False(Role.roleBone.gameObject.activeSelf);
        Assert.Equal("Idle", Role.roleEat.animation.lastAnimationName);
        Assert.True(Role.objTipDish.activeSelf);
        Host.Run(3);
        // Seats lie beyond `maxX`, so the camera stops at 10, and a first click only sits the role
        // down without opening the menu.
        Assert.Equal(10, Camera.main.transform.position.x, 3);
        Assert.False(ResturantManager.Instance.objMenu.activeSelf);
    }

    [Fact]
    public void Menu_SecondClickOpensBook_PagesTurnAndClose()
    {
        EnterRestaurant();
        SitDown();
        LanguageLocalization.IsChinese = true;
        // A second click on the seated role opens the menu.
        Host.Click(Role.transform.position);
        Assert.True(ResturantManager.Instance.objMenu.activeSelf);
        Assert.Equal("点击菜单挑选你喜欢的寿司", Voice);
        Host.Frame();
        ResturantMenu menu = ResturantMenu.Instance;
        Assert.True(menu.CnBook.gameObject.activeSelf);
        Assert.False(menu.EngBook.gameObject.activeSelf);
        Assert.False(menu.btnOpenPage.gameObject.activeSelf);
        Assert.Equal("翻页1", menu.CnBook.animation.lastAnimationName);
        Host.Run(1.05f);
        Assert.Equal("翻页1_Finish", menu.CnBook.animation.lastAnimationName);
        Assert.False(menu.objDishPages[0].activeSelf);
        Host.Run(1.05f);
        Assert.True(menu.objDishPages[0].activeSelf);

        // Next hides the current dish page at once and shows the other one after about 2.1
        // seconds.
        menu.btnNextPage.onClick.Invoke();
        Assert.False(menu.objDishPages[0].activeSelf);
        Host.Run(2.1f);
        Assert.Equal("翻页2_Finish", menu.CnBook.animation.lastAnimationName);
        Assert.True(menu.objDishPages[1].activeSelf);
        menu.btnPreviousPage.onClick.Invoke();
        Host.Run(2.1f);
        Assert.Equal("回页1_Finish", menu.CnBook.animation.lastAnimationName);
        Assert.True(menu.objDishPages[0].activeSelf);
        Assert.False(menu.objDishPages[1].activeSelf);

        menu.TurnLeft();
        Assert.True(menu.objPages[0].activeSelf);
        menu.TurnRight();
        Assert.True(menu.objPages[1].activeSelf);
        Assert.False(menu.objPages[0].activeSelf);

        menu.GetComponentsInChildren<Button>().Single(b => b.name == "CloseMenu").onClick.Invoke();
        Assert.False(ResturantManager.Instance.objMenu.activeSelf);
    }

    [Fact]
    public void OrderDish_OpensScrollWithFingerAndAd_LoadsFirstPhaseAfter3s()
    {
        EnterRestaurant();
        SitDown();
        OpenMenu();
        DishButton.GetComponent<Button>().onClick.Invoke();
        Host.Frame();

        GameData data = Data.GetGameData();
        Assert.Equal(Dish, data.selectDishName);
        // Ordering marks phase 1, sets the state to `onGame` and stores the role's x, so the
        // restaurant can put the role back on return.
        Assert.Equal(1, Data.GetDishData(Dish).curPhase);
        Assert.Equal(GameState.onGame, data.gameState);
        Assert.Equal(Role.transform.position.x, data.rolePos.x);
        GameManager gm = GameManager.Instance;
        Assert.True(gm.objWhole.activeSelf);
        Assert.True(gm.objCloseBtn.activeSelf);
        Assert.True(TipsFinger.Instance.boneFinger.gameObject.activeSelf);
        Assert.Equal(gm.objGo.transform.position + new Vector3(1, -1), TipsFinger.Instance.boneFinger.transform.position);
        Assert.True(Host.Logged("UI_ShowAd"));
        Assert.Equal("寿司捏卷轴", gm.scroll.animation.lastAnimationName);
        // The first making scene loads between 2.8 and 3.1 seconds after the order.
        Host.Run(2.8f);
        Assert.Equal("餐馆内部", Host.Scene);
        Host.Run(0.3f);
        Assert.Equal("寿司捏", Host.Scene);
    }

    [Fact]
    public void OrderDish_CloseCancelsAndResetsDishes_GoLoadsAtOnce()
    {
        EnterRestaurant();
        SitDown();
        OpenMenu();
        // Another dish is given a phase first so that the reset can be seen acting on every dish,
        // not just the ordered one.
        SetPhase("拉面", 2);
        DishButton.GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        GameManager gm = GameManager.Instance;
        gm.objCloseBtn.GetComponent<Button>().onClick.Invoke();
        Assert.False(gm.objWhole.activeSelf);
        Assert.False(TipsFinger.Instance.boneFinger.gameObject.activeSelf);
        Assert.All(Data.GetGameData().playerMenu, d => Assert.Equal(0, d.curPhase));
        // After Close, no load happens even 4 seconds later, past the usual 3-second delay.
        Host.Run(4);
        Assert.Equal("餐馆内部", Host.Scene);

        DishButton.GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        // Go skips the wait, and the first phase loads within two frames.
        gm.objGo.GetComponent<Button>().onClick.Invoke();
        Host.Frames(2);
        Assert.Equal("寿司捏", Host.Scene);
    }

    [Fact]
    public void DishShow_TicksPhases_FishMissingOpensBowlElseLoadsPhase()
    {
        EnterRestaurant();
        SitDown();
        OpenMenu();
        SetPhase(Dish, 1);
        // Lowering the fish by 100 leaves it at a count of 0, which makes it missing, the same way
        // the bowl test shows x0 for 虾.
        Data.RequireFish(Fish, -100);
        ResturantDish dish = DishButton;
        dish.Show();
        Assert.True(dish.objFlow.activeSelf);
        // With phase 1 done, the first icon turns green and the second does not.
        Assert.Equal(Color.green, dish.objDishIcons[0].GetComponent<Image>().color);
        Assert.NotEqual(Color.green, dish.objDishIcons[1].GetComponent<Image>().color);
        FishBowl bowl = FishBowl.Instance;
        Assert.True(bowl.objFishBowl.activeSelf);
        // Only the missing fish is highlighted in white; every other icon is gray.
        Assert.All(bowl.fishIcons, i => Assert.Equal(i.fishName == Fish ? Color.white : Color.gray, i.GetComponent<Image>().color));
        // While the fish is missing, no phase loads even after 6 seconds.
        Host.Run(6);
        Assert.Equal("餐馆内部", Host.Scene);

        // Once the fish is available, `Show` loads the second phase between 4.9 and 5.1 seconds
        // later.
        Data.RequireFish(Fish, 3);
        dish.Show();
        Host.Run(4.9f);
        Assert.Equal("餐馆内部", Host.Scene);
        Host.Run(0.2f);
        Assert.Equal("寿司摆盘", Host.Scene);
        Assert.Equal(Dish, Data.GetGameData().selectDishName);
    }

    [Fact]
    public void FinishPhases_ZoomParticlesPanel_NextPhaseThenBackToRestaurant()
    {
        Host.Reset();
        Services();
        Data.SaveSelectDish(Dish);
        SetPhase(Dish, 1);
        // Registering a builder for the second phase lets the automatic load after the first phase
        // build that scene too.
        Host.OnLoad(Phases[1], BuildMaking);
        Host.Load(Phases[0], BuildMaking);

        GameManager.Instance.GameFinished();
        Assert.True(Host.RunUntil(() => GameManager.Instance.particleSystems[0].isPlaying, 2));
        // Finishing zooms the camera from 5.5 to about 4.5, starts both particle systems and plays
        // the `完成` clip.
        Assert.Equal(4.5f, Camera.main.orthographicSize, 1);
        Assert.True(GameManager.Instance.particleSystems[1].isPlaying);
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "完成");
        // The panel is hidden for a moment and then shown again, by which point the phase has
        // already moved to 2.
        Host.Run(1.4f);
        Assert.False(GameManager.Instance.objWhole.activeSelf);
        Host.Run(0.2f);
        Assert.True(GameManager.Instance.objWhole.activeSelf);
        Assert.Equal(2, Data.GetDishData(Dish).curPhase);
        Assert.True(Host.RunUntil(() => Host.Scene == Phases[1], 3.2f));

        Host.Frame();
        // After the last phase, the phase stays at 2, the state becomes `onGameFinished`, and the
        // restaurant loads about 2 seconds after the log line.
        GameManager.Instance.GameFinished();
        Assert.True(Host.RunUntil(() => Host.Logged("全部阶段完成，2秒后返回餐馆上菜"), 3));
        Assert.Equal(GameState.onGameFinished, Data.GetGameData().gameState);
        Assert.Equal(2, Data.GetDishData(Dish).curPhase);
        Assert.True(Host.Logged("将寿司放回盘内"));
        Host.Run(1.9f);
        Assert.Equal(Phases[1], Host.Scene);
        Host.Run(0.2f);
        Assert.Equal("餐馆内部", Host.Scene);
    }

    [Fact]
    public void Eat_RestoresPoseEatsEachFoodRatesAndSpawnsThreeCoins()
    {
        SushiContainers containers = ServeFinished(Dish, 30, 60, 2);
        GameObject[] foods = containers.objContainers;
        ResturantRole role = Role;
        Assert.Equal(new Vector3(9, 0.28f, 0), role.transform.position);
        Assert.Equal(180, role.transform.localRotation.eulerAngles.y, 1);
        Assert.Equal(-1, role.transform.localScale.x);
        Assert.Equal(9, Camera.main.transform.position.x, 2);
        // Serving the dish uses one fish, so the count drops from 100 to 99.
        Assert.Equal(99, Data.GetFishData(Fish).number);
        Assert.Equal("Eat", role.roleEat.animation.lastAnimationName);

        // The two foods disappear one after another, about 0.5 seconds and about 1.5 seconds after
        // loading.
        Host.Run(0.5f);
        Assert.False(foods[0].activeSelf);
        Assert.True(foods[1].activeSelf);
        Host.Run(1);
        Assert.False(foods[1].activeSelf);
        Assert.Equal("Eat", role.roleEat.animation.lastAnimationName);
        Host.Run(0.55f);
        Assert.Equal("Delicious", role.roleEat.animation.lastAnimationName);
        Assert.Contains(Voice, new[] { "真好吃", "太好吃了", "味道真棒" });
        GameData data = Data.GetGameData();
        // With a make time of 30 against an all time of 60, the role plays `Delicious`. The times
        // and phase are then cleared, and the containers object is destroyed, so Unity's `==`
        // compares it as null.
        Assert.Equal(0, data.makeTime);
        Assert.Equal(0, data.allTime);
        Assert.Equal(0, Data.GetDishData(Dish).curPhase);
        Assert.True(containers == null);

        Host.Run(1);
        Assert.Equal("Idle", role.roleEat.animation.lastAnimationName);
        // Three coins appear at x = 8, 9 and 10, around the role at x = 9.
        Assert.Equal(new[] { 8f, 9f, 10f }, Coins.Select(c => c.transform.position.x).OrderBy(x => x).ToArray());
    }

    [Fact]
    public void Eat_SlowNoodles_OneCoinAndTerrible_LaterPlayReturnsToTitle()
    {
        // A make time of 90 against an all time of 60 leads to `Terrible` and a single coin, and
        // serving the noodles uses a crab.
        ServeFinished("拉面", 90, 60, 0);
        Data.AddPlayTimes(1);
        Assert.Equal("EatNoodle", Role.roleEat.animation.lastAnimationName);
        Host.Run(3.05f);
        Assert.Equal("Terrible", Role.roleEat.animation.lastAnimationName);
        Assert.Equal("味道怪怪的", Voice);
        Assert.Equal(99, Data.GetFishData("螃蟹").number);
        Host.Run(1);
        Assert.Single(Coins);

        CollectCoins();
        // With a play count already saved, collecting the coins logs play count 2 and returns to
        // the title scene within 1.5 seconds.
        Assert.True(Host.Logged("当前游玩次数2"));
        Assert.True(Host.RunUntil(() => Host.Scene == "寿司游戏入口", 1.5f));
    }

    [Fact]
    public void Coins_ClickedFlyToGoldIcon_SavedThenFirstPlayLoadsMaze()
    {
        ServeFinished(Dish, 30, 60, 2);
        Data.SaveGold(5);
        Assert.True(Host.RunUntil(() => Coins.Length == 3, 5));
        CollectCoins();

        // Three collected coins raise the saved gold from 5 to 8, and the gold text shows the same
        // value.
        Assert.Equal(8, Data.GetGameData().gold);
        Assert.Equal("8", GoldManager.Instance.textGold.text);
        Assert.True(Host.Logged("当前游玩次数1"));
        Assert.Equal("餐馆内部", Host.Scene);
        // On the first play, the maze scene loads between 0.9 and 1.1 seconds after the coins are
        // collected.
        Host.Run(0.9f);
        Assert.Equal("餐馆内部", Host.Scene);
        Host.Run(0.2f);
        Assert.Equal("寿司迷宫", Host.Scene);
        Assert.Equal(1, Data.GetGameData().playGameTimes);
    }

    [Fact]
    public void FishBowl_ShowsCounts_HighlightsEveryListedFish_IconEntersFishing()
    {
        Host.Reset();
        Services();
        Data.RequireFish("虾", -100);
        Host.Load("餐馆内部", BuildRestaurant);
        FishBowl bowl = FishBowl.Instance;
        // Counts start at 100; after lowering 虾 by 100, its icon shows x0 and every other icon
        // shows x100.
        Assert.Equal(Fishes.Select(f => f == "虾" ? "x0" : "x100"), bowl.fishIcons.Select(i => i.textNumber.text));

        // Every fish in the list is highlighted in white and every other fish in gray, so two fish
        // can be highlighted at once.
        bowl.HighlightFish(new List<FishData> { Data.GetFishData("虾"), Data.GetFishData(Fish) });
        Assert.All(bowl.fishIcons, i => Assert.Equal(i.fishName == "虾" || i.fishName == Fish ? Color.white : Color.gray, i.GetComponent<Image>().color));

        // Clicking an icon stores its fish as `mainFish` and loads the fishing scene within a
        // frame.
        bowl.fishIcons.Single(i => i.fishName == "虾").GetComponent<Button>().onClick.Invoke();
        Host.Frame();
        Assert.Equal("虾", Data.GetGameData().mainFish);
        Assert.Equal("小游戏钓鱼", Host.Scene);
    }
}
