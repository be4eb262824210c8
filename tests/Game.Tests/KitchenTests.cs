// The kitchen phases: cooking in the pot, cutting, the noodle machine, the blender, skewering and the grill.
using System.Linq;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests one making phase each: a builder makes the scene's objects, Host.Load loads them under the
/// phase's scene name, then presses and drags drive the phase while bars, animations, logs, the
/// saved make time and the move on to Next are checked.
/// </summary>
public class KitchenTests
{
    /// <summary>
    /// The scene the scroll leads to after this phase; AssertGameFinished waits for its load.
    /// </summary>
    const string Next = "寿司摆盘";

    // What every making scene holds; the dish is saved at its first phase and the scroll leads on to Next.
    static void Common(string dish)
    {
        Host.MainCamera();
        // Phases "this" and Next: the dish starts at phase 1, so finishing loads Next and raises
        // curPhase to 2.
        Host.MakingScene(dish, "this", Next);
        new GameObject("AudioManager").AddComponent<AudioManager>();
        new GameObject("SceneLoader").AddComponent<SceneLoader>();
        // The finger armature sits on a child and TipsFinger on its parent; the tests reach it
        // through TipsFinger.Instance.boneFinger.
        Host.Armature(Host.Child(Host.Obj("TipsFinger"), "Finger")).transform.parent.gameObject.AddComponent<TipsFinger>();
        Host.Child(Host.Obj("TipsDirection"), "Arrow").transform.parent.gameObject.AddComponent<TipsDirection>();
    }

    // GameFinished ran: the dish moved on a phase and the next phase's scene loads.
    static void AssertGameFinished(string dish)
    {
        Until(() => Host.Scene == Next, 10);
        Assert.Equal(2, DataManager.Instance.GetDishData(dish).curPhase);
    }

    /// <summary>
    /// Fails the test when RunUntil gave up; the condition is checked once more after the last
    /// frame.
    /// </summary>
    static void Until(System.Func<bool> done, float seconds) => Assert.True(Host.RunUntil(done, seconds));
    static float MakeTime => DataManager.Instance.GetGameData().makeTime;
    static string Voice => VoiceManager.Instance.GetComponent<AudioSource>().clip?.name;
    /// <summary>
    /// A hint counts as shown when its first child, the finger or arrow, is active.
    /// </summary>
    static bool Shown(MonoBehaviour hint) => hint.transform.GetChild(0).gameObject.activeSelf;
    /// <summary>
    /// The share of the texture the sprite shows: a rect 64 wide on a 128 wide texture gives 0.5,
    /// so the bar's fill reads from 0 to 1.
    /// </summary>
    static float Width(SpriteRenderer sr) => sr.sprite.rect.width / sr.sprite.texture.width;
    /// <summary>
    /// The first AudioManager source holding a clip of that name, playing or not; null when none
    /// has it, which the grill tests wait on.
    /// </summary>
    static AudioSource Effect(string name) =>
        AudioManager.Instance.GetComponents<AudioSource>().FirstOrDefault(s => s.clip != null && s.clip.name == name);

    // ---- 1. cook in the pot ----

    static void BuildCook()
    {
        Common("拉面");
        new GameObject("CookManager").AddComponent<CookManager>();
        CookShow show = new GameObject("CookShow").AddComponent<CookShow>();
        // Four seconds in all: 0.5 s on the point fills 0.5 / 4 = 0.125, inside the 0.1 to 0.2 the
        // test expects.
        show.totalCookTime = 4;
        show.spriteRenderer = Host.Obj("Bar", -3, 4).AddComponent<SpriteRenderer>();
        show.spriteRenderer.sprite = Resources.Load<Sprite>("Bar");
        Button open = Host.Button("Switch");
        open.transform.position = new Vector3(-6, -3, 0);
        // The switch passes its own Image, which the test then finds gray.
        open.onClick.AddListener(() => show.OpenFire(open.GetComponent<Image>()));
        show.objBtnOpen = open.gameObject;
        GameObject food = Host.Prefab("Egg");
        Host.Box(food, 1, 1, true);
        Host.Body(food);
        CookFood cf = food.AddComponent<CookFood>();
        (cf.waitTime, cf.audioEffectName) = (0.5f, "下锅");
        cf.animator = Host.Child(food, "Anim").AddComponent<Animator>();
        cf.ps = Host.Child(food, "Ps").AddComponent<ParticleSystem>();
        // The ingredient starts at (5, 2), away from the pot at (0, 1) it is dragged onto.
        food.transform.position = new Vector3(5, 2, 0);
        // One phase whose ingredient is due 2 s in, so the bar holds at 2 / 4 = 0.5 until it goes
        // in.
        show.cookPhaseData = new[] { new CookPhaseData { prefObj = food, addTime = 2 } };

        // The heat marker starts on the target point, which stands still.
        GameObject marker = Host.Obj("Handler", 0, -3);
        marker.AddComponent<SpriteRenderer>();
        Host.Box(marker, 0.1f, 0.1f, true);
        Host.Body(marker);
        CookHandler handler = marker.AddComponent<CookHandler>();
        (handler.minX, handler.maxX) = (-2, 2);
        GameObject point = Host.Obj("FirePoint", 0, -3);
        point.tag = "火候点";
        Host.Box(point, 0.2f, 0.2f);
        // Speed 0 keeps the point at (0, −3), where the marker starts, so cooking begins on the
        // point.
        point.AddComponent<FirePointMove>().moveSpeed = 0;
        new GameObject("TimerPointer").AddComponent<TimerPointer>();
        // Add at x 3 and reduce at x −3, both at y −3, the points Heat clicks.
        Host.Box(Host.Obj("Add", 3, -3)).gameObject.AddComponent<CookFireButton>().cookFireButtonType = CookFireButtonType.add;
        Host.Box(Host.Obj("Reduce", -3, -3)).gameObject.AddComponent<CookFireButton>().cookFireButtonType = CookFireButtonType.reduce;
        GameObject pot = Host.Obj("Pot", 0, 1);
        // The pot's 3 × 2 box spans x −1.5 to 1.5 and y 0 to 2.
        pot.tag = "烹调锅";
        Host.Box(pot, 3, 2);
    }

    // Clicks the add (n > 0) or reduce (n < 0) heat button.
    static void Heat(int n)
    {
        // Clicks |n| times: Heat(-3) clicks (−3, −3) three times, Heat(6) clicks (3, −3) six
        // times.
        for (int i = 0; i < System.Math.Abs(n); i++) Host.Click(n > 0 ? 3 : -3, -3);
    }

    // Drifts the marker right until it is on the point, then holds it there.
    static void BackOnPoint(CookHandler handler)
    {
        // After an earlier Heat(-3) the clicks add up to −3 + 6 − 3 = 0, which lets the marker
        // rest on the point.
        Heat(6);
        Until(() => handler.IsOnFire, 5);
        Heat(-3);
    }

    [Fact]
    public void Cook_SwitchHeatAndIngredient_FillsBarOnlyOnPointAndFinishes()
    {
        Host.Reset();
        Host.Load("煮面", BuildCook);
        CookShow show = CookShow.Instance;
        SpriteRenderer bar = show.spriteRenderer;
        CookHandler handler = CookHandler.Instance;
        GameObject finger = TipsFinger.Instance.boneFinger.gameObject;
        Assert.Equal("点击开关开始煮面", Voice);
        Assert.True(finger.activeSelf);
        // The finger points one unit right of the switch.
        Assert.Equal(show.objBtnOpen.transform.position + Vector3.right, finger.transform.position);
        Host.Run(0.5f);
        // With the fire off, the bar stays empty.
        Assert.Equal(0, Width(bar));

        show.objBtnOpen.GetComponent<Button>().onClick.Invoke();
        Assert.False(finger.activeSelf);
        Assert.Equal(Color.gray, show.objBtnOpen.GetComponent<Image>().color);
        Host.Run(0.5f);
        Assert.InRange(Width(bar), 0.1f, 0.2f);

        // Off the point the bar stands still; back on it, it fills again.
        Heat(-3);
        // Three reduce clicks take the marker off; while off, the bar's width does not change.
        Until(() => !handler.IsOnFire, 3);
        float paused = Width(bar);
        Host.Run(0.5f);
        Assert.Equal(paused, Width(bar));
        BackOnPoint(handler);
        // The log marks the moment the ingredient is due, 2 s of cooking; the direction hint then
        // shows.
        Until(() => Host.Logged("到达放材料时间"), 3);
        CookFood food = Object.FindObjectOfType<CookFood>();
        Assert.True(Shown(TipsDirection.Instance));
        Host.Run(0.5f);
        Assert.Equal(0.5f, Width(bar), 3);

        // The marker leaves the point while the ingredient goes in: the bar waits for it to come back.
        Heat(-3);
        Host.Press(food.transform.position);
        Host.DragTo(new Vector3(0, 1, 0));
        Host.Release();
        Assert.True(Host.Logged("加入材料完毕，等待动画"));
        Assert.False(Shown(TipsDirection.Instance));
        // The food is gone within 2 s; the bar still reads 0.5 because the marker is off the
        // point.
        Until(() => food == null, 2);
        Assert.False(handler.IsOnFire);
        Host.Run(0.5f);
        Assert.Equal(0.5f, Width(bar), 3);
        BackOnPoint(handler);

        Until(() => Host.Logged("烹调结束"), 5);
        // At the end the bar is full and the saved make time lies between 4 and 20 s.
        Assert.Equal(1, Width(bar));
        Assert.InRange(MakeTime, 4, 20);
        AssertGameFinished("拉面");
    }

    [Fact]
    public void Cook_LastPhaseWithoutIngredient_TimeRunsOnToTheEnd()
    {
        Host.Reset();
        Host.Load("煮面", BuildCook);
        // Without an ingredient the cook runs through its 4 s with no hold at 0.5.
        CookShow.Instance.cookPhaseData[0].prefObj = null;
        CookShow.Instance.objBtnOpen.GetComponent<Button>().onClick.Invoke();
        Until(() => Host.Logged("烹调结束"), 6);
        AssertGameFinished("拉面");
    }

    // ---- 2. cut ----

    static CutPhaseData Phase(GameObject root, CutType type, CutDirection dir, float x, float y, string anim)
    {
        // The tool is made at world (x, y) under root and hidden until its phase starts.
        GameObject tool = Host.Child(root, "Tool" + anim, x, y);
        Host.Box(tool, 0.5f, 0.5f);
        tool.SetActive(false);
        // Animation names follow the prefab name and index, like Tuna0 and Tuna0Over; every phase
        // cuts over length 2 with range 1.5.
        return new CutPhaseData { cutType = type, cutDirection = dir, knifePos = new Vector2(x, y), cutLength = 2, cutRange = 1.5f,
            cutAnimationName = anim, cutOverAnimationName = anim + "Over", objWith = tool };
    }

    static GameObject CutPrefab(string name, params (CutType, CutDirection, float, float)[] phases)
    {
        GameObject root = Host.Prefab(name);
        CutFood cut = root.AddComponent<CutFood>();
        GameObject anim = Host.Child(root, "Anim");
        cut.animator = anim.AddComponent<Animator>();
        anim.AddComponent<CutFoodAnimatorControl>();
        cut.food = Host.Armature(Host.Child(root, "Food"));
        Host.Box(cut.food.gameObject, 3, 1);
        // Phase i's tool and animation are named from name + i: Tuna0, Tuna1, Cucumber0.
        cut.cutPhaseData = phases.Select((p, i) => Phase(root, p.Item1, p.Item2, p.Item3, p.Item4, name + i)).ToArray();
        // Moving the root carries its children: a tool made at (0, 1.2) ends at (2, 1.7), the food
        // box's centre at (2, 0.5).
        root.transform.position = new Vector3(2, 0.5f, 0);
        return root;
    }

    static void BuildCut()
    {
        Common("金枪鱼寿司");
        CutFoodData data = new GameObject("CutFoodData").AddComponent<CutFoodData>();
        // Only the second entry's dishName matches the saved dish; its two prefabs come in order,
        // Tuna then Cucumber.
        data.cutFoodPhaseData = new[] {
            new CutFoodPhaseData { dishName = "鱿鱼寿司", prefObject = new GameObject[0] },
            new CutFoodPhaseData { dishName = "金枪鱼寿司", prefObject = new[] {
                CutPrefab("Tuna", (CutType.fromTo, CutDirection.upDown, 0, 1.2f), (CutType.peel, CutDirection.leftRight, 0, 2)),
                CutPrefab("Cucumber", (CutType.fromTo, CutDirection.right, -1, 1.2f)) } } };
        SpriteRenderer bar = Host.Obj("CutBar", 0, 4).AddComponent<SpriteRenderer>();
        bar.sprite = Resources.Load<Sprite>("CutBar");
        bar.gameObject.AddComponent<CutFoodCharge>().sr = bar;
        CutFoodTips tips = new GameObject("CutFoodTips").AddComponent<CutFoodTips>();
        tips.textTips = Host.UI<Text>("TipsText");
        tips.objTips = Host.Obj("Tips");
    }

    [Fact]
    public void Cut_DragToolAndPeelFoodThroughDishPrefabs_FinishesDish()
    {
        Host.Reset();
        Host.Load("切菜", BuildCut);
        CutFoodTips tips = Object.FindObjectOfType<CutFoodTips>();
        Assert.True(tips.objTips.activeSelf);
        CutFood tuna = Object.FindObjectOfType<CutFood>();
        SpriteRenderer bar = CutFoodCharge.Instance.sr;

        // The entry animation's event starts the first phase: the knife and an up-down hint at it.
        tuna.animator.SendMessage("Appear");
        GameObject knife = tuna.cutPhaseData[0].objWith;
        Assert.True(knife.activeSelf);
        Assert.True(Shown(TipsDirection.Instance));
        Assert.Equal(knife.transform.position.x, TipsDirection.Instance.transform.position.x, 3);
        Host.Press(knife.transform.position);
        Host.DragTo(knife.transform.position + Vector3.up);
        // One unit of the length 2 fills the bar to about 0.5, and the food animation's time
        // follows the bar's width.
        Assert.InRange(Width(bar), 0.4f, 0.5f);
        Assert.Equal("Tuna0", tuna.food.animation.lastAnimationName);
        Assert.Equal(Width(bar), tuna.food.animation.lastAnimationState.currentTime, 3);
        // Going on to two units below the start ends the cut: the over animation plays and the
        // phase's completion is logged once.
        Host.DragTo(knife.transform.position + Vector3.down * 2);
        Host.Release();
        Assert.True(Host.Logged("切完"));
        Assert.Equal("Tuna0Over", tuna.food.animation.lastAnimationName);
        Until(() => Host.LogCount("完成") == 1, 2);

        // Peel: the food itself is dragged left and right.
        Assert.False(knife.activeSelf);
        Assert.True(tuna.cutPhaseData[1].objWith.activeSelf);
        // (3, 0.3) is on the food's 3 × 1 box around (2, 0.5), which spans x 0.5 to 3.5 and y 0 to
        // 1.
        Host.Press(new Vector3(3, 0.3f, 0));
        Host.DragTo(new Vector3(2, 0.3f, 0));
        Host.DragTo(new Vector3(3.5f, 0.3f, 0));
        Host.Release();
        Until(() => Host.LogCount("完成") == 2, 2);
        Assert.Equal(1, tuna.animator.GetInteger("state"));

        // The exit animation's event hands on to the next prefab.
        tuna.animator.SendMessage("Disappear");
        Host.Frame();
        Assert.True(tuna == null);
        CutFood cucumber = Object.FindObjectOfType<CutFood>();
        Assert.StartsWith("Cucumber", cucumber.name);
        cucumber.animator.SendMessage("Appear");
        Vector3 slicer = cucumber.cutPhaseData[0].objWith.transform.position;
        Host.Press(slicer);
        // 2.5 units right in 25 one-frame steps, past the length of 2.
        Host.DragTo(slicer + Vector3.right * 2.5f, 25);
        // Cut done: the finger slips back off the slicer and presses it again while the cut-over
        // plays; that drag counts for nothing.
        Host.DragTo(slicer + Vector3.right, 1);
        Host.Release();
        Host.Press(slicer + Vector3.right * 2.5f);
        Host.DragTo(slicer + Vector3.right * 5, 10);
        Host.Release();
        Until(() => Host.LogCount("完成") == 3, 2);
        // Three cuts in all, Tuna0, Tuna1 and Cucumber0: the second slicer drag added none.
        Assert.Equal(3, Host.LogCount("切完"));

        Assert.False(tips.objTips.activeSelf);
        Assert.Equal("true", PlayerPrefs.GetString("runCutFood"));
        Assert.InRange(MakeTime, 2, 20);
        AssertGameFinished("金枪鱼寿司");
    }

    // ---- 3. noodle machine ----

    static void BuildNoodle()
    {
        Common("拉面");
        CutNoodle cn = new GameObject("CutNoodle").AddComponent<CutNoodle>();
        cn.prefNoodle = Host.Prefab("Noodle");
        cn.prefCutNoodle = Host.Prefab("CutNoodle");
        cn.prefCutNoodle.AddComponent<Animator>();
        cn.spriteRenderer = cn.gameObject.AddComponent<SpriteRenderer>();
        // Machine at (0, 2), outlet at the origin, bowls at (−4, −3) and (4, −3).
        cn.mechine = Host.Armature(Host.Obj("Machine", 0, 2));
        cn.objParent = Host.Obj("Outlet", 0, 0);
        cn.objContainers = new[] { Host.Obj("Bowl0", -4, -3), Host.Obj("Bowl1", 4, -3) };
    }

    [Fact]
    public void NoodleMachine_ReleaseOnceLongEnough_CutsIntoEachContainerAndFinishes()
    {
        Host.Reset();
        Host.Load("面条机", BuildNoodle);
        CutNoodle cn = Object.FindObjectOfType<CutNoodle>();
        GameObject finger = TipsFinger.Instance.boneFinger.gameObject;
        // One round per bowl; each ends with the cut piece sitting on that bowl.
        foreach (GameObject bowl in cn.objContainers)
        {
            Until(() => cn.mechine.animation.lastAnimationName == "makenoodle", 2);
            GameObject noodle = GameObject.Find("Noodle(Clone)");
            // The noodle grows for 1 s before the first click; that click hides the finger but the
            // machine goes on making.
            Host.Run(1f);
            Host.Click(0, 0);
            Assert.False(finger.activeSelf);
            Assert.Equal("makenoodle", cn.mechine.animation.lastAnimationName);

            // When the finger shows again the noodle has passed scale 1.5 and the finger points at
            // the outlet.
            Until(() => finger.activeSelf, 2);
            Assert.True(noodle.transform.localScale.x > 1.5f);
            Assert.Equal(cn.objParent.transform.position, finger.transform.position);
            Host.Click(0, 0);
            // The second click cuts at 6 times speed; within 0.25 s the noodle is destroyed and
            // the speed is back to 1.
            Assert.Equal("cut", cn.mechine.animation.lastAnimationName);
            Assert.Equal(6, cn.mechine.animation.timeScale);
            Host.Run(0.25f);
            Assert.True(noodle == null);
            Assert.False(finger.activeSelf);
            Assert.Equal(1, cn.mechine.animation.timeScale);
            // The outlet's last child is the newest piece; it moves until it sits exactly on the
            // bowl.
            Transform piece = cn.objParent.transform.GetChild(cn.objParent.transform.childCount - 1);
            Until(() => piece.position == bowl.transform.position, 2);
        }
        Until(() => Host.Logged("完成"), 1);
        Assert.InRange(MakeTime, 3, 20);
        AssertGameFinished("拉面");
    }

    // ---- 4. blender ----

    static void BuildBlender()
    {
        // No Common here: the blender scene is just the camera, the bowl and the blender.
        Host.MainCamera();
        GameObject bowl = Host.Obj("Bowl", -5, -2);
        Host.Box(bowl, 1, 1, true);
        Host.Body(bowl);
        MincerBow bow = bowl.AddComponent<MincerBow>();
        bow.bowBone = Host.Armature(Host.Child(bowl, "Bone", -5, -2));
        bow.pourPos = new Vector2(1, 2);
        GameObject blender = Host.Obj("Blender", 2, 0);
        blender.tag = "搅拌机";
        Host.Box(blender, 2, 3);
        Mincer mincer = blender.AddComponent<Mincer>();
        mincer.mincerBone = Host.Armature(Host.Child(blender, "Bone", 2, 0));
        // Two rounds to go; each full turn lowers roundCount by one.
        mincer.roundCount = 2;
    }

    // Moves the held pointer clockwise round the centre in 20 degree steps.
    static float Turn(Vector3 centre, float from, float degrees)
    {
        // Steps from from − 20 down to from − degrees: Turn(c, −90, 540) visits −110, −130 … −630,
        // 27 steps, and returns −630.
        for (float a = from - 20; a >= from - degrees; a -= 20)
            Host.DragTo(centre + new Vector3(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)), 1);
        return from - degrees;
    }

    [Fact]
    public void Blender_PourBowlThenTurnHandleClockwise_CountsRoundsAndGoesIdle()
    {
        Host.Reset();
        Host.Load("搅拌", BuildBlender);
        MincerBow bow = Object.FindObjectOfType<MincerBow>();
        Mincer mincer = Mincer.Instance;
        UnityArmatureComponent bone = mincer.mincerBone;
        Assert.Equal("Idle2", bone.animation.lastAnimationName);

        // Dropping the bowl on the blender plays Pour; the bowl is gone within 2 s and the lid
        // goes on.
        Host.Drag(bow.transform.position, mincer.transform.position);
        Assert.Equal("Pour", bow.bowBone.animation.lastAnimationName);
        Until(() => bow == null, 2);
        Assert.Equal("LidOn", bone.animation.lastAnimationName);
        Until(() => bone.animation.lastAnimationName == "BlendHandleRotate", 2);

        // The press puts the centre a radius above the finger; two sign-changing steps a turn are not counted.
        Vector3 centre = new Vector3(0, 1, 0);
        Host.Press(new Vector3(0, 0, 0));
        // From −90 the 27 steps cross −180, −360 and −540; without those three, 24 × 20 = 480°,
        // one round and 120° over, hence roundCount 1 and a handle time of 120 / 360.
        float angle = Turn(centre, -90, 540);
        Assert.Equal(1, mincer.roundCount);
        Assert.Equal("BlendHandleRotate", bone.animation.lastAnimationName);
        Assert.Equal(120f / 360f, bone.animation.lastAnimationState.currentTime, 2);
        // 720° more from −630: 36 steps with four crossings (−720, −900, −1080, −1260) leave 32 ×
        // 20 = 640°, which with the 120° over passes the second round, so roundCount reaches 0 and
        // the blender goes Idle.
        Turn(centre, angle, 720);
        Host.Release();
        Assert.Equal(0, mincer.roundCount);
        Assert.Equal("Idle", bone.animation.lastAnimationName);
    }

    // ---- 5, 6. skewer and grill ----

    static Food FoodOn(GameObject go, bool stay)
    {
        // A 0.4 radius circle and a body of mass 4; gravity is left on unless the caller turns it
        // off.
        go.AddComponent<CircleCollider2D>().radius = 0.4f;
        Food f = go.AddComponent<Food>();
        (f.stay, f.rb2d, f.objFood, f.objShow) = (stay, go.AddComponent<Rigidbody2D>(), Host.Child(go, "Food"), Host.Child(go, "Show"));
        f.rb2d.mass = 4;
        f.animator = Host.Child(go, "Anim").AddComponent<Animator>();
        // One empty array serves all three sprite lists.
        f.spriteShow = f.spriteUp = f.spriteDown = new SpriteRenderer[0];
        f.cookedSpriteUp = Host.Child(go, "CookedUp").AddComponent<SpriteRenderer>();
        f.cookedSpriteDown = Host.Child(go, "CookedDown").AddComponent<SpriteRenderer>();
        return f;
    }

    static GameObject ForkPrefab()
    {
        GameObject go = Host.Prefab("Fork");
        Fork fork = go.AddComponent<Fork>();
        (fork.forkSprite, fork.objFork, fork.attackSpeed) = (go.AddComponent<SpriteRenderer>(), go, 10);
        // Two slots, at y 2 and 1.2 above the fork's origin, so a fork carries two foods, as the
        // skewer test checks.
        fork.objContainers = new[] { Host.Child(go, "Slot0", 0, 2), Host.Child(go, "Slot1", 0, 1.2f) };
        fork.objCollision = Host.Child(go, "Spear", 0, 1.5f);
        fork.objCollision.tag = "木叉";
        // The spear's thin 0.3 × 2 trigger meets the foods; the 1 × 3 roast trigger starts off.
        Host.Box(fork.objCollision, 0.3f, 2, true);
        fork.objCollisionRoast = Host.Child(go, "RoastCollision", 0, 1);
        Host.Box(fork.objCollisionRoast, 1, 3, true);
        fork.objCollisionRoast.AddComponent<RoastCollision>().fork = fork;
        fork.objCollisionRoast.SetActive(false);
        go.transform.position = new Vector3(0, -4, 0);
        return go;
    }

    static void Brush(Transform parent, SeasonBrushType type, float x, GameObject prefSeason)
    {
        // Brush at (x, 4) with its tip 0.8 lower at (x, 3.2), the offset the drag helper adds
        // back.
        GameObject go = Host.Obj(type.ToString(), x, 4, parent);
        Host.Box(go, 1, 1);
        Host.Body(go);
        SeasonBrush b = go.AddComponent<SeasonBrush>();
        (b.seasonBrushType, b.objBrush, b.prefSeason, b.ps) = (type, go, prefSeason, go.AddComponent<ParticleSystem>());
        b.brush = Host.Armature(Host.Child(go, "Bone", x, 4));
        GameObject tip = Host.Child(go, "Tip", x, 3.2f);
        tip.tag = "调味刷";
        b.box = Host.Box(tip, 0.4f, 0.4f, true);
        b.animator = Host.Child(go, "Anim", x, 4).AddComponent<Animator>();
        // Every brush starts hidden.
        go.SetActive(false);
    }

    static void BuildKitchen()
    {
        Common("烧烤");
        GameObject lightPos = Host.Obj("LightPos");
        lightPos.SetActive(false);
        // LightPos is added while its object is off, so its Awake waits for activation; by then
        // spriteRenderer is set and holds the Mask sprite.
        lightPos.AddComponent<LightPos>().spriteRenderer = lightPos.AddComponent<SpriteRenderer>();
        lightPos.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Mask");
        lightPos.SetActive(true);
        // A 60 wide trigger at y −12, far below the play area.
        Host.Box(Host.Obj("Wall", 0, -12), 60, 1, true).gameObject.tag = "空气墙";

        // The first run's target: a food that stays in the fork's way. More stand above it.
        GameObject[] stay = Enumerable.Range(0, 6).Select(i => Host.Obj("Stay" + i, 2, -1 + i)).ToArray();
        foreach (GameObject go in stay) FoodOn(go, true).rb2d.gravityScale = 0;
        StabFoodTips tips = new GameObject("StabFoodTips").AddComponent<StabFoodTips>();
        (tips.textTips, tips.objDests) = (Host.UI<Text>("TipsText"), new[] { stay[0] });
        // The only food thrown; it keeps gravity, unlike the staying ones.
        new GameObject("FoodsManager").AddComponent<FoodsManager>().prefFoods = new[] { FoodOn(Host.Prefab("Shrimp"), false).gameObject };

        Kitchen kitchen = new GameObject("Kitchen").AddComponent<Kitchen>();
        GameObject grill = kitchen.objRoastFood = Host.Obj("RoastFood");
        kitchen.objMakeFood = Host.Obj("MakeFood");
        RoastFire fire = Host.Child(grill, "Fire").AddComponent<RoastFire>();
        fire.ps = fire.gameObject.AddComponent<ParticleSystem>();
        fire.roast = Host.Armature(Host.Child(fire.gameObject, "Bone"));
        // The grill's fire burns from the start (it plays on awake in the scene).
        fire.ps.Play();
        // Play count 0 loops "roast" without end in DragonBones.
        fire.roast.animation.Play("roast", 0);
        RoastTips roastTips = Host.Child(grill, "RoastTips").AddComponent<RoastTips>();
        // Tips in the order Soy, Salt, Pepper; the grill test picks one by the brush type's
        // integer.
        roastTips.objTips = new[] { Host.Child(grill, "Soy"), Host.Child(grill, "Salt"), Host.Child(grill, "Pepper") };
        foreach (GameObject t in roastTips.objTips) t.SetActive(false);
        GameObject season = Host.Prefab("Season");
        Soy soy = season.AddComponent<Soy>();
        (soy.spriteRenderer, soy.ps) = (season.AddComponent<SpriteRenderer>(), season.AddComponent<ParticleSystem>());
        SeasonBrushManager brushes = Host.Child(grill, "Brushes").AddComponent<SeasonBrushManager>();
        Brush(brushes.transform, SeasonBrushType.soyBrush, -6, season);
        Brush(brushes.transform, SeasonBrushType.saltBrush, 6, season);
        Brush(brushes.transform, SeasonBrushType.pepperBrush, 6, season);
        // true takes in the brushes though all three are hidden.
        brushes.seasonBrushes = brushes.GetComponentsInChildren<SeasonBrush>(true);
        // The grill stays hidden until skewering is over.
        grill.SetActive(false);

        ForkManager forks = new GameObject("ForkManager").AddComponent<ForkManager>();
        // Fork boxes at x −8, −7, −6 on y −4; grill places at x −3, 0, 3 on y −1.
        forks.forkContainers = new[] { Host.Obj("Box0", -8, -4), Host.Obj("Box1", -7, -4), Host.Obj("Box2", -6, -4) };
        forks.roastContainers = new[] { Host.Obj("Grill0", -3, -1), Host.Obj("Grill1", 0, -1), Host.Obj("Grill2", 3, -1) };
        forks.prefFork = ForkPrefab();
    }

    /// <summary>
    /// The fork under each box container, in box order.
    /// </summary>
    static Fork[] Forks => ForkManager.Instance.forkContainers.Select(c => c.GetComponentInChildren<Fork>()).ToArray();

    [Fact]
    public void Skewer_HoldPointer_FillsEachForkThenMovesThemToTheGrill()
    {
        Host.Reset();
        Random.InitState(5);
        Host.Load("串烧", BuildKitchen);
        StabFoodTips tips = Object.FindObjectOfType<StabFoodTips>();
        GameObject finger = TipsFinger.Instance.boneFinger.gameObject;
        Assert.True(finger.activeSelf);
        // The finger points one unit right of the first staying food, at (3, −1).
        Assert.Equal(tips.objDests[0].transform.position + Vector3.right, finger.transform.position);
        Assert.True(LightPos.Instance.spriteRenderer.enabled);
        // Three frames in, four shrimps are flying, each with a non-zero velocity.
        Host.Frames(3);
        Food[] thrown = Object.FindObjectsOfType<Food>().Where(f => !f.stay).ToArray();
        Assert.Equal(4, thrown.Length);
        Assert.All(thrown, f => Assert.NotEqual(Vector2.zero, f.rb2d.velocity));

        // Held on the second staying food at (2, 0) until the grill shows.
        Host.Press(2, 0);
        Assert.False(finger.activeSelf);
        Assert.Equal("true", PlayerPrefs.GetString("runRoast"));
        Fork first = ForkManager.Instance.GetCurFork();
        Assert.True(first.IsAttack());
        Assert.True(Effect("刺2").isPlaying);
        Until(() => first.listFood.Count == 2, 2);
        // Each skewered food is parented to the slot at its own index.
        Assert.All(first.listFood, f => Assert.Equal(first.objContainers[first.listFood.IndexOf(f)].transform, f.transform.parent));
        Until(() => ForkManager.Instance.GetCurFork() != first, 5);
        // A full fork goes back to box 0 at scale 0.1 and the next fork takes over.
        Assert.Equal(ForkManager.Instance.forkContainers[0].transform.position, first.transform.position);
        Assert.Equal(0.1f, first.transform.localScale.x, 3);

        Until(() => Kitchen.Instance.objRoastFood.activeSelf, 30);
        Host.Release();
        Assert.InRange(MakeTime, 2, 30);
        Assert.All(Forks, f => Assert.Equal(2, f.listFood.Count));
        // Every thrown shrimp not taken by a fork has been destroyed.
        Assert.All(thrown.Where(f => !f.toFork), f => Assert.True(f == null));
        Until(() => Effect("火焰") != null, 5);
        for (int i = 0; i < 3; i++)
            Assert.Equal((ForkManager.Instance.roastContainers[i].transform.position, 1f), (Forks[i].transform.position, Forks[i].transform.localScale.x));
    }

    // Drags the brush so its tip (0.8 below it) passes the points.
    static void Brush(SeasonBrush brush, params Vector3[] tipAt)
    {
        // The press lands on the brush itself, not its tip.
        Host.Press(brush.transform.position);
        foreach (Vector3 p in tipAt) Host.DragTo(p + Vector3.up * 0.8f);
        Host.Release();
    }

    [Fact]
    public void Grill_SoySaltPepperOverEveryFork_StopsFireAndHandsForksOn()
    {
        Host.Reset();
        Random.InitState(5);
        Host.Load("串烧", BuildKitchen);
        // The same held press as the skewer test, to reach the grill.
        Host.Press(2, 0);
        Until(() => Kitchen.Instance.objRoastFood.activeSelf, 30);
        Host.Release();
        SeasonBrushManager brushes = SeasonBrushManager.Instance;
        SeasonBrush soy = brushes.GetBrush(SeasonBrushType.soyBrush);
        // The grill starts once the fire clip exists and the soy brush's animation has completed.
        Until(() => Effect("火焰") != null && soy.brush.animation.isCompleted, 5);
        Assert.True(Effect("火焰").isPlaying && Effect("火焰").loop);
        Assert.True(RoastTips.Instance.objTips[0].activeSelf);

        // Soy: the dipped brush is dragged over every food.
        Brush(soy, Forks.SelectMany(f => f.listFood).Select(f => f.transform.position).Append(new Vector3(6, 1, 0)).ToArray());
        Until(() => Host.Logged("全部蘸上了酱油，开始计时4秒"), 3);
        Assert.Equal(6, Host.LogCount("当前酱完毕"));
        Assert.False(RoastTips.Instance.objTips[0].activeSelf);
        Host.Frame();
        Assert.True(soy == null);

        // Salt, then pepper, 4 s after the seasoning went on: dragged onto each fork in turn.
        foreach (SeasonBrushType type in new[] { SeasonBrushType.saltBrush, SeasonBrushType.pepperBrush })
        {
            SeasonBrush brush = brushes.GetBrush(type);
            // Still hidden 3.5 s after the last seasoning; it shows within 3 s more, with its tip.
            Host.Run(3.5f);
            Assert.False(brush.gameObject.activeSelf);
            Until(() => brush.gameObject.activeSelf, 3);
            Assert.True(RoastTips.Instance.objTips[(int)type].activeSelf);
            foreach (Fork fork in Forks)
            {
                Vector3 at = fork.objCollisionRoast.transform.position;
                // From y 3 above the fork down onto its roast trigger; the brush then goes back to
                // (6, 4).
                Brush(brush, new Vector3(at.x, 3, 0), at);
                Until(() => (Vector2)brush.transform.position == new Vector2(6, 4), 2);
            }
            // The seasoning log comes once more for each brush finished.
            Until(() => Host.LogCount("全部蘸上了酱油，开始计时4秒") == 1 + (int)type, 3);
        }

        Until(() => Host.Logged("恭喜完成全部步骤！"), 8);
        // Finishing stops the fire clip, the particles and the roast animation.
        Assert.False(Effect("火焰").isPlaying);
        Assert.True(RoastFire.Instance.ps.isStopped);
        Assert.False(RoastFire.Instance.roast.animation.isPlaying);
        Assert.InRange(MakeTime, 10, 60);
        // For 3.5 s the forks sit under no SushiContainers; within 0.6 s more they do.
        Host.Run(3.5f);
        Fork[] forks = Forks;
        Assert.All(forks, f => Assert.Null(f.GetComponentInParent<SushiContainers>()));
        Host.Run(0.6f);
        Assert.All(forks, f => Assert.NotNull(f.GetComponentInParent<SushiContainers>()));
        AssertGameFinished("烧烤");
        // The forks still exist after Next has loaded.
        Assert.All(forks, f => Assert.True(f != null));
    }
}
