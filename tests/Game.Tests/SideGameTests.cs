/*
 * Runs five side games end to end, each in a scene built in code. Each `Build…` method creates the
 * scene's objects and wires their fields, `Host.Load` receives that builder with a scene name, and
 * each test then drives input and time through `Host` and checks on-screen state, log lines,
 * `PlayerPrefs` keys and `DataManager` data. Several builders share `Light()` and `EndUI()`. Each
 * test begins with `Host.Reset()`. The fishing tests also create a `DataManager` and save the
 * target fish before loading.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The side games: fishing, kill fruits, crab peeling, jigsaw plating, sliding-block puzzle.</summary>
public class SideGameTests
{
    /// <summary>
    /// Dish name handed to the making scenes; `Finished()` looks for it in the log line written
    /// when the game finishes.
    /// </summary>
    const string DishName = "金枪鱼寿司";
    /// <summary>
    /// The rod tip. The hook and arrow start here, and the escape test waits for the hook to come
    /// back to exactly this point.
    /// </summary>
    static readonly Vector3 Rod = new Vector3(0, 4);

    /// <summary>
    /// Makes a sprite that covers the whole texture with a centred pivot. Tests read
    /// `sprite.rect.width` back as a size, so the charge bar's full width is 200.
    /// </summary>
    static Sprite Pic(int w, int h) => Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));

    static LightPos Light()
    {
        // The object stays inactive while components are added and fields assigned. Unity defers
        // `Awake`/`OnEnable` on an inactive object, so `LightPos` starts only after
        // `spriteRenderer` is set. The renderer starts disabled so tests can see the light turn it
        // on.
        GameObject go = Host.Obj("LightPos");
        go.SetActive(false);
        LightPos light = go.AddComponent<LightPos>();
        light.spriteRenderer = go.AddComponent<SpriteRenderer>();
        light.spriteRenderer.sprite = Pic(1920, 1080);
        light.spriteRenderer.enabled = false;
        go.SetActive(true);
        return light;
    }

    static SmallGameUI EndUI()
    {
        // The end panel used by kill fruits and the maze. The panel, success view and fail view
        // all start hidden, so a test can tell a win from a loss by which view becomes active.
        SmallGameUI ui = Host.Obj("SmallGameUI").AddComponent<SmallGameUI>();
        ui.objUI = Host.Child(ui.gameObject, "UI");
        ui.ps = ui.objUI.AddComponent<ParticleSystem>();
        ui.success = Host.Child(ui.objUI, "Success");
        ui.fail = Host.Child(ui.objUI, "Fail");
        ui.objNext = Host.Child(ui.objUI, "Next");
        ui.objBack = Host.Child(ui.objUI, "Back");
        ui.success.SetActive(false);
        ui.fail.SetActive(false);
        ui.objUI.SetActive(false);
        return ui;
    }

    // ---- fishing ----

    static GameObject FishPrefab(string name)
    {
        // Fish prefab with a 3×1 box. `fishBone` is the armature whose last animation
        // `CastAndHook` checks for "Hook". The struggle sprite is a 100×10 picture on a child
        // object.
        GameObject p = Host.Prefab(name);
        Host.Box(p, 3, 1);
        AIFish fish = p.AddComponent<AIFish>();
        fish.moveSpeed = 0.5f;
        fish.fishBone = Host.Armature(Host.Child(p, "Bone"));
        fish.objStruggle = Host.Child(p, "Struggle");
        fish.struggle = fish.objStruggle.AddComponent<SpriteRenderer>();
        fish.struggle.sprite = Pic(100, 10);
        return p;
    }

    /// <summary>Scene "小游戏钓鱼": rod and hook above the lake, one kind of fish, the charge bar, tips and end panel.</summary>
    static void BuildFishing()
    {
        // The play area is sized to the screen and centred on it, so a press at any world point
        // lands on the `PlayerController`.
        Host.MainCamera(6);
        Transform canvas = Host.UI<Canvas>("Canvas").transform;
        Image area = Host.UI<Image>("PlayArea", canvas);
        area.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        area.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f);
        area.gameObject.AddComponent<PlayerController>();

        // The fishing end panel stays hidden until the round's timer ends it. The first fishing
        // test waits up to 60 s for `objUI` to show.
        SmallGameUI2 end = Host.Obj("SmallGameUI2").AddComponent<SmallGameUI2>();
        end.objUI = Host.Child(end.gameObject, "UI");
        end.ps = end.objUI.AddComponent<ParticleSystem>();
        end.img = Host.UI<Image>("ResultImg", end.objUI.transform);
        end.objNext = Host.Child(end.objUI, "Next");
        end.objBack = Host.Child(end.objUI, "Back");
        end.objUI.SetActive(false);

        Light();
        FishTips tips = Host.Obj("FishTips").AddComponent<FishTips>();
        tips.textTips = Host.UI<Text>("TipsText", canvas);
        tips.objFinger = Host.Obj("TipsFinger");
        tips.objFinger.SetActive(false);
        // One tip destination, below the lake.
        tips.objDests = new[] { Host.Obj("TipDest", 0, -3) };

        // The charge bar sits above the rod. After a full charge, `CastAndHook` expects its sprite
        // width to equal the 200-pixel picture.
        CutFoodCharge bar = Host.Obj("ChargeBar", 0, 5).AddComponent<CutFoodCharge>();
        bar.sr = bar.gameObject.AddComponent<SpriteRenderer>();
        bar.sr.sprite = Pic(200, 20);

        // The hook is a tagged trigger box at the rod tip.
        GameObject hook = Host.Obj("Fishhook", Rod);
        hook.tag = "鱼钩";
        Host.Box(hook, 0.4f, 0.4f, true);
        Fishing fishing = Host.Obj("Fishing").AddComponent<Fishing>();
        fishing.objFishhook = hook;
        fishing.rb2d = hook.AddComponent<Rigidbody2D>();
        // Zero gravity, so the hook moves only as `Fishing` drives its body. `backSpeed` and
        // `friction` shape how it returns.
        fishing.rb2d.gravityScale = 0;
        fishing.friction = 8;
        fishing.pointCount = 50;
        fishing.backSpeed = 4;
        fishing.objFishHandler = Host.Obj("Fisher", 0, 4.5f);
        fishing.lineRenderer = fishing.gameObject.AddComponent<LineRenderer>();

        Arrow arrow = Host.Obj("Arrow", Rod).AddComponent<Arrow>();
        arrow.shootSpeed = 4;
        arrow.line1 = Host.Obj("Line1").AddComponent<LineRenderer>();
        arrow.line2 = Host.Obj("Line2").AddComponent<LineRenderer>();

        // Tagged lake-surface trigger at y = 3, 40 wide. The catch test reels until the fish is at
        // y ≥ 2, just under this line.
        GameObject lake = Host.Obj("LakeSurface", 0, 3);
        lake.tag = "湖面";
        Host.Box(lake, 40, 1, true);

        // The same prefab is both the spawned kind and the target in `mainFishData`, so every fish
        // caught counts toward the target.
        GameObject tuna = FishPrefab("金枪鱼");
        FishManager fm = Host.Obj("FishManager").AddComponent<FishManager>();
        fm.prefFishes = new[] { tuna };
        fm.bornPoses = new[] { Host.Obj("BornPos", 0, -2.5f) };
        fm.mainFishData = new[] { new MainFishData { prefObj = tuna, sprite = Pic(100, 100), mainFishName = "金枪鱼" } };
        fm.textTime = Host.UI<Text>("TimeText", canvas);
        fm.textGrade = Host.UI<Text>("GradeText", canvas);
        fm.fishImg = Host.UI<Image>("FishImg", canvas);
        fm.fishImg.gameObject.AddComponent<Animator>();
        fm.objResult = Host.Obj("Result");
        fm.objTip = Host.Obj("Tip");
    }

    static AIFish StartFishing()
    {
        // The order matters here. Reset first, then create a `DataManager`, then save the target
        // fish, so the scene finds both when it loads.
        Host.Reset();
        new GameObject("DataManager").AddComponent<DataManager>();
        DataManager.Instance.SaveMainFish("金枪鱼");
        Host.Load("小游戏钓鱼", BuildFishing);
        return Object.FindObjectOfType<AIFish>();
    }

    /// <summary>Presses the play area for a full charge, releases and runs until the fish is on the hook.</summary>
    static void CastAndHook(AIFish fish)
    {
        // The press lands inside the play area. Holding it 2.1 s is enough for a full charge.
        Host.Press(0, 0);
        Host.Run(2.1f);
        Assert.Equal(200, CutFoodCharge.Instance.sr.sprite.rect.width);
        Host.Release();
        Assert.True(Fishing.Instance.IsShoot());
        // Within 2 s of the release the fish must be parented to the hook, which is how the tests
        // detect a hooked fish.
        Assert.True(Host.RunUntil(() => fish.transform.parent == Fishing.Instance.objFishhook.transform, 2));
        Assert.Equal("Hook", fish.fishBone.animation.lastAnimationName);
    }

    [Fact]
    public void Fishing_ChargeCastHookReel_CatchesTargetFishThenTimerEndsRound()
    {
        AIFish fish = StartFishing();
        FishManager fm = FishManager.Instance;
        Assert.True(fm.fishImg.enabled);
        // "X0" shows before any catch, and it becomes "X1" after the first.
        Assert.Equal("X0", fm.textGrade.text);
        Assert.True(FishTips.Instance.objFinger.activeSelf);
        Assert.True(LightPos.Instance.spriteRenderer.enabled);

        CastAndHook(fish);
        // Casting marks the fishing tutorial as run and hides the tip text.
        Assert.Equal("true", PlayerPrefs.GetString("runFishing"));
        Assert.False(FishTips.Instance.textTips.enabled);

        GameObject hook = Fishing.Instance.objFishhook;
        // Each click reels the hook toward the rod, so one click must bring it more than 0.5
        // closer.
        float before = Vector3.Distance(hook.transform.position, Rod);
        Host.Click(0, 0);
        Assert.True(Vector3.Distance(hook.transform.position, Rod) < before - 0.5f);
        // Keeps clicking until the fish is out at y ≥ 2, with a cap of 20 clicks so a stuck reel
        // cannot loop forever.
        for (int i = 0; i < 20 && fish.transform.position.y < 2; i++) Host.Click(0, 0);
        Assert.True(Host.RunUntil(() => Host.Logged("获得金枪鱼数量1"), 3));
        Host.Frame();
        // The caught fish is destroyed by the next frame. Unity's overloaded `==` makes a
        // destroyed object compare equal to null.
        Assert.True(fish == null);
        // The stock goes from 100 to 101 (the escape test shows 100 is the starting count), and
        // one gold is paid.
        Assert.Equal(101, DataManager.Instance.GetFishData("金枪鱼").number);
        Assert.Equal(1, DataManager.Instance.GetGameData().gold);
        Assert.Equal("X1", fm.textGrade.text);
        // Exactly one fish remains after the catch.
        Assert.Single(Object.FindObjectsOfType<AIFish>());

        // When the timer ends the round, the panel shows, the play count is saved and time is
        // frozen at scale 0.
        Assert.True(Host.RunUntil(() => SmallGameUI2.Instance.objUI.activeSelf, 60));
        Assert.Equal(1, PlayerPrefs.GetInt("playFishingTimes"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void Fishing_HookedFishNotReeled_Escapes()
    {
        AIFish fish = StartFishing();
        CastAndHook(fish);
        // With no reeling for 3.1 s, the fish goes back under `FishManager` and a second fish
        // appears.
        Host.Run(3.1f);
        Assert.Equal(FishManager.Instance.transform, fish.transform.parent);
        Assert.Equal(2, Object.FindObjectsOfType<AIFish>().Length);
        // The empty hook must reach the rod tip exactly within 3 s.
        Assert.True(Host.RunUntil(() => Fishing.Instance.objFishhook.transform.position == Rod, 3));
        Host.Run(3.1f);
        // The escaped fish is gone 3.1 s later, nothing is logged as gained and the stock stays at
        // 100.
        Assert.True(fish == null);
        Assert.False(Host.Logged("获得"));
        Assert.Equal(100, DataManager.Instance.GetFishData("金枪鱼").number);

        // A short cast flies for its own short time, not one fixed step per line point.
        Host.Press(0, 0);
        Host.Run(0.1f);
        Host.Release();
        Assert.True(Fishing.Instance.IsShoot());
        // A 0.1 s charge must finish its flight within 0.3 s.
        Assert.True(Host.RunUntil(() => !Fishing.Instance.IsShoot(), 0.3f));
    }

    // ---- kill fruits ----

    /// <summary>Scene "消灭水果": circle with the gun on its rim, fruit and bullet prefabs, tips and end panel.</summary>
    static void BuildKillFruits()
    {
        // The circle's sprite is 600×600, and `ShowCircleRadius` on it gives the rim radius the
        // test aims at.
        Camera cam = Host.MainCamera();
        GameObject center = Host.Obj("BornPos");
        CircleAttribute circle = Host.Obj("Circle").AddComponent<CircleAttribute>();
        circle.gameObject.AddComponent<SpriteRenderer>().sprite = Pic(600, 600);
        // The gun starts at (0, −3), is tagged Player and has a box that the first press must hit.
        GameObject gun = Host.Obj("Gun", 0, -3);
        gun.tag = "Player";
        Host.Box(gun);
        gun.AddComponent<Animator>();
        GunFollow follow = gun.AddComponent<GunFollow>();
        follow.bornPos = center.transform;
        follow.mainCamera = cam;
        follow.circleAttribute = circle;

        // Bullet and fruit prefabs use trigger circles of radius 0.1 and 0.4. The fruit is tagged
        // Enemy.
        GameObject bullet = Host.Prefab("Bullet");
        Host.Body(bullet);
        bullet.AddComponent<CircleCollider2D>().radius = 0.1f;
        bullet.GetComponent<CircleCollider2D>().isTrigger = true;
        bullet.AddComponent<Bullet>();
        GameObject fruit = Host.Prefab("Apple");
        fruit.tag = "Enemy";
        Host.Body(fruit);
        fruit.AddComponent<CircleCollider2D>().radius = 0.4f;
        fruit.GetComponent<CircleCollider2D>().isTrigger = true;
        fruit.AddComponent<Animator>();
        fruit.AddComponent<FruitAttribute>();

        GameObject go = Host.Obj("KillFoodGameManager");
        // Inactive while fields are set, for the same deferred-`Awake` reason as in `Light()`.
        go.SetActive(false);
        KillFoodGameManager m = go.AddComponent<KillFoodGameManager>();
        m.difficultyText = Host.UI<Text>("Difficulty");
        m.shootNumNowText = Host.UI<Text>("Shot");
        m.TargetNumText = Host.UI<Text>("Target");
        m.bulletPrefab = bullet;
        m.bulletHolder = Host.Obj("Bullets").transform;
        m.gun = gun;
        m.bornPosObj = center;
        m.circleObj = circle.gameObject;
        m.mainCamera = cam;
        m.replayUI = Host.Obj("Replay");
        m.shootingEffect = Host.Prefab("Splash");
        m.nextLevelEffect = Host.Prefab("NextLevel");
        go.SetActive(true);

        // Fruits spawn from the same centre object as the gun's follow point.
        FruitsManager fm = Host.Obj("FruitsManager").AddComponent<FruitsManager>();
        fm.fruitPrefabs = new[] { fruit };
        fm.player = gun;
        fm.circle = circle.gameObject;
        fm.bornPos = center.transform;

        Light();
        KillFruitsTips tips = Host.Obj("KillFruitsTips").AddComponent<KillFruitsTips>();
        tips.objGun = gun;
        tips.textTips = Host.UI<Text>("TipsText");
        EndUI();
    }

    [Fact]
    public void KillFruits_PressGunAimAtFruits_HitsWinAndSaveDifficulty()
    {
        // No difficulty is preset, so this starts at the first level.
        Host.Reset();
        new GameObject("DataManager").AddComponent<DataManager>();
        Host.Load("消灭水果", BuildKillFruits);
        KillFoodGameManager m = KillFoodGameManager.Instance();
        Assert.True(LightPos.Instance.spriteRenderer.enabled);
        Assert.True(TipsFinger.Instance.boneFinger.gameObject.activeSelf);
        // Time is frozen until the first press on the gun.
        Assert.Equal(0, Time.timeScale);

        float r = m.circleObj.GetComponent<CircleAttribute>().ShowCircleRadius();
        Host.Press(m.gun.transform.position);
        Assert.Equal("true", PlayerPrefs.GetString("runKillFruits"));
        Assert.False(TipsFinger.Instance.boneFinger.gameObject.activeSelf);
        // The drag runs past the rim to (5, 0), so the gun ends on the rim at (r, 0), within 0.01.
        Host.DragTo(new Vector3(5, 0), 3);
        Assert.True(Vector3.Distance(new Vector3(r, 0), m.gun.transform.position) < 0.01f);

        SmallGameUI ui = SmallGameUI.Instance;
        // Runs frame by frame for up to 5 s of game time, stopping as soon as the success view
        // shows.
        for (float t = 0; t < 5 && !ui.success.activeSelf; t += Host.Dt)
        {
            FruitAttribute fruit = Object.FindObjectsOfType<FruitAttribute>().FirstOrDefault();
            // Aims at the rim point in the first fruit's direction from the origin. With no fruit,
            // the mouse stays on the gun.
            Vector3 aim = fruit == null ? m.gun.transform.position : fruit.transform.position.normalized * r;
            PlayerLoop.SetMouse(Host.ScreenOf(aim), true);
            Host.Frame();
        }
        Assert.True(ui.success.activeSelf);
        Assert.False(ui.fail.activeSelf);
        Assert.True(Host.Logged("通关"));
        Assert.NotNull(GameObject.Find("Splash(Clone)"));
        // A win moves the saved difficulty to 1 and pays one gold.
        Assert.Equal(1, PlayerPrefs.GetInt("difficulty"));
        Assert.Equal(1, DataManager.Instance.GetGameData().gold);
        Assert.Equal(1, PlayerPrefs.GetInt("playKillFoodTimes"));
    }

    [Fact]
    public void KillFruits_FruitReachesRim_Fails()
    {
        Host.Reset();
        new GameObject("DataManager").AddComponent<DataManager>();
        // Preset difficulty 10 with the tutorial flag already set. At this difficulty the target
        // is 23 fruits.
        PlayerPrefs.SetInt("difficulty", 10);
        PlayerPrefs.SetString("runKillFruits", "true");
        Host.Load("消灭水果", BuildKillFruits);
        KillFoodGameManager m = KillFoodGameManager.Instance();
        Assert.Equal(23, m.fruitTargetNumber);

        Host.Press(m.gun.transform.position);
        // Without aiming, a fruit reaches the rim within 10 s, the game logs a pause and shows the
        // fail view.
        Assert.True(Host.RunUntil(() => SmallGameUI.Instance.fail.activeSelf, 10));
        Assert.True(Host.Logged("暂停"));
        Assert.False(SmallGameUI.Instance.success.activeSelf);
        Assert.False(m.gun.activeSelf);
        // A loss leaves the difficulty at 10 and pays no gold.
        Assert.Equal(10, PlayerPrefs.GetInt("difficulty"));
        Assert.Equal(0, DataManager.Instance.GetGameData().gold);
    }

    // ---- making scenes that end in GameManager.GameFinished ----

    static void MakingScene()
    {
        // Every making scene here passes the dish name plus three identical stage labels to
        // `Host.MakingScene`.
        Host.MainCamera();
        Host.MakingScene(DishName, "下一阶段", "下一阶段", "下一阶段");
    }

    /// <summary>
    /// The game counts as finished once the log holds the current-dish line for `DishName`.
    /// </summary>
    static bool Finished() => Host.Logged("当前菜式" + DishName);

    /// <summary>GameFinished runs seconds after the end, not before; the time was recorded at the end.</summary>
    static void AssertFinishedAfter(float seconds)
    {
        // At the end, total time is 60 and a make time above zero has been recorded, before
        // `GameFinished` runs.
        Assert.Equal(60, DataManager.Instance.GetGameData().allTime);
        Assert.True(DataManager.Instance.GetGameData().makeTime > 0);
        // With 2 s: not finished after 1.8 s, but finished by 2.3 s.
        Host.Run(seconds - 0.2f);
        Assert.False(Finished());
        Assert.True(Host.RunUntil(Finished, 0.5f));
    }

    static void BuildCrab()
    {
        MakingScene();
        // The count starts equal to the two crabs built below and drops by one per fully peeled
        // crab.
        Host.Obj("CrabManager").AddComponent<CrabManager>().crabCount = 2;
        for (int i = 0; i < 2; i++)
        {
            // Crab0 sits at x = −3 and Crab1 at x = 3, both tagged "A" with 2×2 boxes.
            GameObject c = Host.Obj("Crab" + i, -3 + 6 * i, 0);
            c.tag = "A";
            Host.Box(c, 2, 2);
            c.AddComponent<Crab>().crabAnimation = Host.Armature(Host.Child(c, "Bone"));
        }
    }

    [Fact]
    public void Crab_ThreeClicksPeelEachCrab_ThenTimeRecordedAndGameFinished()
    {
        Host.Reset();
        Host.Load("剥蟹", BuildCrab);
        // Sorted by name, so `crabs[0]` is the crab at x = −3.
        Crab[] crabs = Object.FindObjectsOfType<Crab>().OrderBy(c => c.name).ToArray();

        // Each of the first three clicks plays the next peel step, from "PeelOffA_Step1" to Step3.
        for (int step = 1; step <= 3; step++)
        {
            Host.Click(-3, 0);
            Assert.Equal("PeelOffA_Step" + step, crabs[0].crabAnimation.animation.lastAnimationName);
        }
        // A fourth click on a peeled crab logs no hit (the count stays 3) and leaves one crab
        // remaining.
        Host.Click(-3, 0);
        Assert.Equal(3, Host.LogCount("点中Crab0"));
        Assert.Equal(1, CrabManager.Instance.crabCount);

        // After two clicks the second crab is at step 2 and still counted. The third click brings
        // the count to zero and ends the game.
        Host.Click(3, 0);
        Host.Click(3, 0);
        Assert.Equal("PeelOffA_Step2", crabs[1].crabAnimation.animation.lastAnimationName);
        Assert.Equal(1, CrabManager.Instance.crabCount);
        Host.Click(3, 0);
        Assert.Equal(0, CrabManager.Instance.crabCount);
        AssertFinishedAfter(2);
    }

    // ---- jigsaw plating ----

    static readonly string[] Foods = { "米饭", "蟹柳", "黄瓜", "鸡蛋", "虾", "紫菜" };

    static GameObject Bottle(string name, Transform holder, GameObject bowl)
    {
        // Bottles start hidden at (−7, 3.5). Each has three decoration prefabs and pours into the
        // given bowl and holder.
        GameObject b = Host.Obj(name, -7, 3.5f);
        Host.Box(b);
        Host.Body(b);
        b.AddComponent<SpriteRenderer>();
        JigsawPuzzle_Bottle bottle = b.AddComponent<JigsawPuzzle_Bottle>();
        bottle.ps = b.AddComponent<ParticleSystem>();
        bottle.holder = holder;
        bottle.bowl = bowl;
        bottle.needObjPrefabs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            bottle.needObjPrefabs[i] = Host.Prefab(name + "装饰" + i);
            bottle.needObjPrefabs[i].AddComponent<SpriteRenderer>();
        }
        b.SetActive(false);
        return b;
    }

    static void BuildJigsaw()
    {
        MakingScene();
        JigsawPuzzleManager m = Host.Obj("JigsawPuzzleManager").AddComponent<JigsawPuzzleManager>();
        for (int i = 0; i < Foods.Length; i++)
        {
            // Piece i sits at x = −6 + 2.4·i on y = −3.5, with its shadow straight above at y = 0.
            // For example, i = 5 gives x = 6.
            GameObject piece = Host.Obj(Foods[i], -6 + 2.4f * i, -3.5f);
            piece.tag = Foods[i];
            Host.Box(piece);
            Host.Body(piece);
            piece.AddComponent<SpriteRenderer>();
            piece.AddComponent<Animator>();
            piece.AddComponent<JigsawPuzzle_Food>();
            GameObject shadow = Host.Obj(Foods[i] + "阴影", -6 + 2.4f * i, 0);
            shadow.tag = Foods[i] + "阴影";
            Host.Box(shadow, 1, 1, true);
        }
        // The bowl is a trigger at (4, 3.5), where the test drops each bottle.
        GameObject bowl = Host.Obj("Bowl", 4, 3.5f);
        bowl.tag = "Bowl";
        Host.Box(bowl, 2, 1, true);
        Transform holder = Host.Obj("Decorations").transform;
        m.congHuaBottle = Bottle("葱花", holder, bowl);
        m.yuMiBottle = Bottle("玉米", holder, bowl);
    }

    [Fact]
    public void Jigsaw_PiecesSnapThenBottlesPourOnBowl_FinishesAndCallsGameFinished()
    {
        Host.Reset();
        Host.Load("拼盘", BuildJigsaw);
        JigsawPuzzleManager m = JigsawPuzzleManager.Instance();

        // A drag that stops at y = −1.5, short of the shadow at y = 0, leaves the rice where it
        // started.
        Host.Drag(new Vector3(-6, -3.5f), new Vector3(-6, -1.5f));
        Assert.Equal(new Vector3(-6, -3.5f), GameObject.Find("米饭").transform.position);
        for (int i = 0; i < Foods.Length; i++)
        {
            Vector3 place = new Vector3(-6 + 2.4f * i, 0);
            Host.Drag(new Vector3(place.x, -3.5f), place);
            // Each piece dropped on its shadow must settle exactly there within 2 s, and the match
            // count rises by one.
            Assert.True(Host.RunUntil(() => GameObject.Find(Foods[i]).transform.position == place, 2));
            Assert.Equal(i + 1, m.matchedNum);
        }
        // The first bottle appears within 1 s of the sixth match.
        Assert.True(Host.RunUntil(() => m.congHuaBottle.activeSelf, 1));

        Transform holder = GameObject.Find("Decorations").transform;
        Host.Drag(m.congHuaBottle.transform.position, new Vector3(4, 3.5f));
        Assert.True(Host.RunUntil(() => m.yuMiBottle.activeSelf, 4));
        Assert.False(m.congHuaBottle.activeSelf);
        // Pouring hides the first bottle, shows the second and adds 12 decorations. The second
        // pour adds 12 more, for 24 in all.
        Assert.Equal(12, holder.childCount);
        Host.Drag(m.yuMiBottle.transform.position, new Vector3(4, 3.5f));
        Assert.True(Host.RunUntil(() => Host.Logged("完成"), 4));
        Assert.False(m.yuMiBottle.activeSelf);
        Assert.Equal(24, holder.childCount);

        // Decorations must stack in strictly rising sorting order in child order, so later pours
        // draw on top.
        int[] orders = Enumerable.Range(0, 24).Select(i => holder.GetChild(i).GetComponent<SpriteRenderer>().sortingOrder).ToArray();
        for (int i = 1; i < orders.Length; i++) Assert.True(orders[i] > orders[i - 1]);
        AssertFinishedAfter(2);
    }

    // ---- sliding-block puzzle ----

    static GameObject Block(GameObject level, string name, float x, float y, float w, float h, MoveDirection direction)
    {
        // A sliding block with a w×h box, a zero-gravity body so it stays put, and a movement
        // axis.
        GameObject b = Host.Child(level, name, x, y);
        Host.Box(b, w, h);
        b.AddComponent<Rigidbody2D>().gravityScale = 0;
        MoveObj move = b.AddComponent<MoveObj>();
        move.objMove = b;
        move.objTips = Host.Child(b, "Tips");
        move.moveDirection = direction;
        return b;
    }

    static GameObject Level(int n)
    {
        GameObject level = Host.Prefab("Level" + n);
        level.AddComponent<Canvas>();
        // The target spans x −3 to −1 in the row y −0.5 to 0.5. Its "Main" child is tagged as the
        // part the exit looks for.
        GameObject target = Block(level, "Target", -2, 0, 2, 1, MoveDirection.leftRight);
        Host.Box(Host.Child(target, "Main", -2, 0), 2, 1).tag = "mainTarget";
        // The upright block spans x 0.5 to 1.5 and y 0 to 2, so it overlaps the target's row.
        Block(level, "Block", 1, 1, 1, 2, MoveDirection.UpDown);
        return level;
    }

    /// <summary>Scene "寿司迷宫": LevelManager with three level prefabs, the exit (Dest) on the right, tips and end panel.</summary>
    static void BuildMaze()
    {
        Host.MainCamera();
        LevelManager lm = Host.Obj("LevelManager").AddComponent<LevelManager>();
        lm.textLevel = Host.UI<Text>("LevelText");
        lm.textTime = Host.UI<Text>("TimeText");
        lm.prefLevels = new[] { Level(1), Level(2), Level(3) };
        // The exit is at x = 4. The second line sets z to 1 without changing x or y.
        GameObject exit = Host.Obj("Dest", new Vector3(4, 0));
        exit.transform.position = new Vector3(4, 0, 1);
        Host.Box(exit, 1, 1, true);
        exit.AddComponent<Dest>().levelManager = lm;
        Light();
        HuarongdaoTips tips = Host.Obj("HuarongdaoTips").AddComponent<HuarongdaoTips>();
        tips.textTips = Host.UI<Text>("TipsText");
        tips.objDests = new[] { exit };
        EndUI();
    }

    [Fact]
    public void Maze_DragTargetBlockToExit_SlidesOutAndSavesNextLevel()
    {
        Host.Reset();
        // Saved level 2 makes the manager load the second prefab and show "2". The extra frame
        // lets the text update.
        PlayerPrefs.SetInt("huarongdaoLevel", 2);
        Host.Load("寿司迷宫", BuildMaze);
        Host.Frame();
        Assert.Equal("2", Object.FindObjectOfType<LevelManager>().textLevel.text);
        Assert.NotNull(GameObject.Find("Level2(Clone)"));
        Assert.True(LightPos.Instance.spriteRenderer.enabled);
        Assert.True(HuarongdaoTips.Instance.textTips.enabled);

        // The block in its row stops the target at its edge.
        Transform target = GameObject.Find("Target").transform;
        // Stopped by the block's left edge at 0.5, the 2-wide target halts with its centre at
        // −0.5.
        Host.Drag(new Vector3(-2, 0), new Vector3(3, 0), 30);
        Assert.Equal(-0.5f, target.position.x, 2);

        Transform block = GameObject.Find("Block").transform;
        // The drag has an x part, but the block moves only vertically: x stays 1 and y reaches 2,
        // so it now spans y 1 to 3 and clears the target's row.
        Host.Drag(new Vector3(1, 1), new Vector3(1.3f, 2), 20);
        Host.Frames(3);
        Assert.Equal(1, block.position.x);
        Assert.Equal(2, block.position.y, 1);

        // With the row clear, the target is dragged to the exit, which marks the maze tutorial as
        // run.
        Host.Drag(new Vector3(-0.5f, 0), new Vector3(3, 0), 30);
        Assert.Equal("true", PlayerPrefs.GetString("runHuarongdao"));
        Assert.False(HuarongdaoTips.Instance.textTips.enabled);
        float x = target.position.x;
        // Once released at the exit, the target keeps sliding right, more than 3 in 1 s, and stays
        // in its row.
        Host.Run(1);
        Assert.True(target.position.x > x + 3);
        Assert.Equal(0, target.position.y);
        // The next level is saved only after the win shows (1.2 s at most), going from 2 to 3.
        Assert.Equal(2, PlayerPrefs.GetInt("huarongdaoLevel"));

        Assert.True(Host.RunUntil(() => SmallGameUI.Instance.success.activeSelf, 1.2f));
        Assert.Equal(3, PlayerPrefs.GetInt("huarongdaoLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("playHuarongdaoTimes"));
        // The 60 s clock stops with the win.
        Host.Run(60);
        // No fail view appears after the win.
        Assert.False(SmallGameUI.Instance.fail.activeSelf);
    }

    [Fact]
    public void Maze_TimerRunsOut_Fails()
    {
        Host.Reset();
        Host.Load("寿司迷宫", BuildMaze);
        Assert.NotNull(GameObject.Find("Level1(Clone)"));
        // After 59 s the panel is still hidden, and it fails within the next 2 s with the clock at
        // "00:00".
        Host.Run(59);
        Assert.False(SmallGameUI.Instance.objUI.activeSelf);
        Assert.True(Host.RunUntil(() => SmallGameUI.Instance.fail.activeSelf, 2));
        Assert.Equal("00:00", Object.FindObjectOfType<LevelManager>().textTime.text);
        Assert.Equal("true", PlayerPrefs.GetString("runHuarongdao"));
        // A loss keeps level 1, while the tutorial flag is still saved.
        Assert.Equal(1, PlayerPrefs.GetInt("huarongdaoLevel"));
    }
}
