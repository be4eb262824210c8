// The sushi-making phases (gunkan, nigiri, plating, rice, roll, wrap), serving from the containers,
// and the make timer: each scene built as the scene holds it, driven by real input.
using System;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SushiPhaseTests
{
    // ---- shared scene parts ----

    /// <summary>Adds a component on an inactive object, sets its fields, then activates it (as a scene loads).</summary>
    static T Add<T>(GameObject go, Action<T> init) where T : Component
    {
        // Deactivating first matters because Unity defers Awake and OnEnable on an inactive object
        // until it is activated, so the fields set by init are in place before the component's own
        // startup code reads them; the object is always left active on return.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        init(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>A making scene at the dish's last phase, so GameFinished ends in a load of 餐馆内部.</summary>
    static void Common(string dish, string scene, float cameraSize = 5f)
    {
        // The camera is made before the scene so that anything built afterwards that reads
        // Camera.main, such as the nigiri build adding SushiCamera to it, finds it.
        Host.MainCamera(cameraSize);
        Host.MakingScene(dish, scene);
    }

    /// <summary>
    /// Polls until the host reports the scene "餐馆内部"; returns false if that does not happen within
    /// the limit of 10 passed to RunUntil, which makes the asserting test fail.
    /// </summary>
    static bool Finished() => Host.RunUntil(() => Host.Scene == "餐馆内部", 10);

    /// <summary>
    /// Read at the end of each making test and expected to be above zero, showing that finishing a
    /// dish stored its make time.
    /// </summary>
    static float SavedMakeTime() => DataManager.Instance.GetGameData().makeTime;

    /// <summary>
    /// A tagged area with a box of w by h units, 1 by 1 by default; the tag is what the code under
    /// test matches on, so the name is only for lookup.
    /// </summary>
    static GameObject Area(string name, string tag, float x, float y, float w = 1, float h = 1)
    {
        GameObject go = Host.Obj(name, x, y);
        go.tag = tag;
        Host.Box(go, w, h, true);
        return go;
    }

    // ---- 1. gunkan ----

    static Manager BuildGunkan(string fill = "FillUrchin", string unfill = "UnfillUrchin")
    {
        Common("海胆军舰寿司", "军舰寿司");
        // Dest is centred at (-2, 1) and Dest2 at (6.5, 2); the gunkan tests aim their drags at
        // exactly these centres.
        Area("Dest", "目的地", -2, 1, 2, 2);
        Area("Dest2", "目的地2", 6.5f, 2, 2, 2);

        GameObject scoop = Host.Obj("Scoop");
        Host.Armature(scoop);
        Host.Body(scoop);
        GameObject touch = Host.Child(scoop, "Touch");
        Host.Box(touch, 1, 1, true);
        // The fill and unfill animation names are passed in so the caviar test can reuse this
        // scene with other names.
        Add<Scoop>(scoop, s => { s.objTouch = touch; s.animation1 = fill; s.animation2 = unfill; });

        // One cucumber prefab serves both entries of m.cucumbers; after each sushi's pours the
        // test expects exactly two Cucumber objects in the scene.
        GameObject cucumber = Host.Prefab("Cucumber");
        cucumber.AddComponent<SpriteRenderer>();
        Host.Box(cucumber, 0.4f, 0.4f);
        Host.Body(cucumber);
        cucumber.AddComponent<Cucumber>();

        GameObject[] sushi = new GameObject[3], sauce = new GameObject[3], box = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            Host.Armature(sushi[i] = Host.Obj("Sushi" + i, -5, -3));
            sushi[i].AddComponent<PolygonCollider2D>();
            Host.Armature(sauce[i] = Host.Obj("Sauce" + i, -5, 3));
            box[i] = Host.Obj("Box" + i, 4 + i, -4);
            // Only sushi 0 and sauce 0 start active; the test still reads sushi 1 and 2 through
            // m.sushi, so all three must be built.
            if (i > 0) { sushi[i].SetActive(false); sauce[i].SetActive(false); }
        }
        return Add<Manager>(new GameObject("Manager"), m =>
        {
            m.sushi = sushi; m.sauce = sauce; m.box = box; m.scoop = scoop;
            m.cucumbers = new[] { cucumber, cucumber };
            m.cucumbersPos = Host.Obj("CucumbersPos", 2, -3).transform;
        });
    }

    [Fact]
    public void Gunkan_ThreeSushiPouredAndTopped_FlyIntoBoxesAndFinish()
    {
        Host.Reset();
        Manager m = null;
        Host.Load("军舰寿司", () => m = BuildGunkan());
        // Every pour starts at (2, 0) and ends on Dest or Dest2; the vectors must match the areas
        // built in BuildGunkan.
        Vector3 home = new Vector3(2, 0), dest = new Vector3(-2, 1), dest2 = new Vector3(6.5f, 2);
        for (int n = 0; n < 3; n++)
        {
            UnityArmatureComponent sushi = m.sushi[n].GetComponent<UnityArmatureComponent>();
            // Odd pours go to Dest and even pours to Dest2. m.toDest must equal the pour number
            // right after the drag and be one higher after 1.1; for example, pour 1 gives 1 then
            // 2, and pour 2 gives 2 then 3 with "Fill1" playing on the sushi.
            for (int pour = 1; pour <= 4; pour++)
            {
                Host.Drag(home, pour % 2 == 1 ? dest : dest2);
                Assert.Equal(pour, m.toDest);
                Host.Run(1.1f);
                Assert.Equal(pour + 1, m.toDest);
                if (pour == 2) Assert.Equal("Fill1", sushi.animation.lastAnimationName);
                Host.Run(0.5f);
            }
            // After the four pours the sushi is expected to have reached "Fill2".
            Assert.Equal("Fill2", sushi.animation.lastAnimationName);
            Host.Run(1.1f);
            // The voice clip is only checked for the first sushi, since later ones need not replay
            // it.
            if (n == 0) Assert.Equal("加上青瓜", VoiceManager.Instance.GetComponent<AudioSource>().clip.name);
            Cucumber[] pieces = Object.FindObjectsOfType<Cucumber>();
            Assert.Equal(2, pieces.Length);
            // Each cucumber dropped on Dest2 moves the sushi one animation further: the first drop
            // gives "Fill3" and the second gives "Fill4", which also marks the sushi finished.
            Host.Drag(pieces[0].transform.position, dest2);
            Assert.Equal("Fill3", sushi.animation.lastAnimationName);
            // For the first sushi, the 1.1 wait between the two cucumbers must leave
            // nowShouldPlayAnim false.
            if (n == 0) { Host.Run(1.1f); Assert.False(m.nowShouldPlayAnim); }
            Host.Drag(pieces[1].transform.position, dest2);
            Assert.Equal("Fill4", sushi.animation.lastAnimationName);
            Assert.True(m.isFinishSuShi);
            // A finished sushi must be reparented under its own box within the limit of 3 and
            // shrunk below half scale; the 1.1 wait lets the next sushi come in before the loop
            // repeats.
            Assert.True(Host.RunUntil(() => m.sushi[n].transform.parent == m.box[n].transform, 3));
            Assert.True(m.sushi[n].transform.localScale.x < 0.5f);
            Host.Run(1.1f);
        }
        Assert.True(Host.Logged("全部完成"));
        Assert.True(SavedMakeTime() > 0);
        Assert.True(Finished());
    }

    [Fact]
    public void Gunkan_CaviarSpoon_PourIntoFirstAreaMovesOnToTheSecond()
    {
        Host.Reset();
        Manager m = null;
        Host.Load("军舰寿司", () => m = BuildGunkan("FillCaviar", "UnfillCaviar"));
        // A single caviar pour into Dest followed by 1.1 of run time has to move toDest to 2, the
        // same as the first urchin pour, so the other animation names do not change the count.
        Host.Drag(new Vector3(2, 0), new Vector3(-2, 1));
        Host.Run(1.1f);
        Assert.Equal(2, m.toDest);
    }

    // ---- 2. nigiri ----

    static GameObject Maker(string name, Transform parent, float x, float y, GameObject prefSushi)
    {
        // A clickable maker with a 1.5 by 1.5 box whose SushiMaker adds a piece made from
        // prefSushi to the current group.
        GameObject go = Host.Obj(name, x, y, parent);
        Host.Box(go, 1.5f, 1.5f);
        Add<SushiMaker>(go, m => m.prefSushi = prefSushi);
        return go;
    }

    /// <summary>Rice then topping, twice (the same two phase objects), two pieces to a group, two bowls.</summary>
    static NigiriSushiManager BuildNigiri(string dish)
    {
        Common(dish, "握寿司", 5.4f);
        // bigSmallTimes is set on the camera's SushiCamera before the manager starts.
        Camera.main.gameObject.AddComponent<SushiCamera>().bigSmallTimes = 1;
        Add<SushiController>(new GameObject("SushiController"), c =>
        {
            // The right hand waits at x 6, and (1, 0) is given as its ready position; the test
            // checks its "Start" animation on the first pinch.
            c.boneLeftHand = Host.Armature(Host.Obj("LeftHand", -1, 0));
            c.boneRightHand = Host.Armature(Host.Obj("RightHand", 6, 0));
            c.rightHandWaitPos = new Vector2(6, 0);
            c.rightHandReadyPos = new Vector2(1, 0);
        });

        GameObject piece = Host.Prefab("SushiPiece");
        Sushi sushi = piece.AddComponent<Sushi>();
        sushi.boneSushi = Host.Armature(piece);
        // Two animation names, one for each of the two clicks at (0, -4) that the nigiri test
        // makes per phase.
        sushi.animationsName = new[] { "Pinch1", "Pinch2" };
        GameObject group = Host.Prefab("SushiGroup");
        group.AddComponent<SushiGroup>();

        // All three toppings share the spot (4, -2) under one Topping parent, and every maker
        // starts inactive; for the dish "鱿鱼寿司" the test expects only "鱿鱼" to be shown.
        GameObject rice = Maker("米饭", null, -4, -2, piece);
        GameObject topping = Host.Obj("Topping");
        GameObject shrimp = Maker("虾", topping.transform, 4, -2, piece);
        GameObject squid = Maker("鱿鱼", topping.transform, 4, -2, piece);
        GameObject tuna = Maker("金枪鱼", topping.transform, 4, -2, piece);
        foreach (GameObject go in new[] { rice, topping, shrimp, squid, tuna }) go.SetActive(false);

        GameObject containers = Host.Obj("SushiContainers");
        GameObject[] bowls = { Host.Obj("Bowl0", -6, 3, containers.transform), Host.Obj("Bowl1", 6, 3, containers.transform) };
        Add<SushiContainers>(containers, c => c.objContainers = bowls);

        return Add<NigiriSushiManager>(new GameObject("SushiManager"), m =>
        {
            // The same rice and topping objects are listed twice, so four phases reuse two makers;
            // the test clicks the rice maker on even phases and the topping maker on odd ones.
            m.objPhases = new[] { rice, topping, rice, topping };
            m.eachPhaseCount = 2;
            m.prefSushiGroup = group;
            m.objSushiContainers = bowls;
            m.objShrimp = shrimp; m.objSquid = squid; m.objTunas = tuna;
        });
    }

    [Fact]
    public void Nigiri_RiceAndToppingPinchedTwice_GroupsFlyIntoBowlsAndFinish()
    {
        Host.Reset();
        NigiriSushiManager m = null;
        Host.Load("握寿司", () => m = BuildNigiri("鱿鱼寿司"));
        Assert.True(m.objSquid.activeSelf);
        Assert.False(m.objShrimp.activeSelf || m.objTunas.activeSelf);
        SushiController hands = Object.FindObjectOfType<SushiController>();
        // Each phase waits 3, clicks the maker, and expects it to hide and the current group to
        // gain one piece. Two clicks 1.1 apart at (0, -4) then play "Pinch1" and "Pinch2" on that
        // piece, after which GetCurPhase must read phase + 1.
        for (int phase = 0; phase < 4; phase++)
        {
            Host.Run(3);
            GameObject maker = phase % 2 == 0 ? m.objPhases[0] : m.objSquid;
            Assert.True(maker.activeInHierarchy);
            int pieces = m.GetCurSushiGroup().transform.childCount;
            Host.Click(maker.transform.position);
            Assert.True(Host.Logged("点中" + maker.name));
            Assert.False(maker.activeInHierarchy);
            Assert.Equal(pieces + 1, m.GetCurSushiGroup().transform.childCount);
            Sushi sushi = m.GetCurSushiGroup().transform.GetChild(pieces).GetComponent<Sushi>();
            Host.Run(1.5f);
            Host.Click(0, -4);
            Assert.Equal("Pinch1", sushi.boneSushi.animation.lastAnimationName);
            Assert.Equal("Start", hands.boneRightHand.animation.lastAnimationName);
            Host.Run(1.1f);
            Host.Click(0, -4);
            Assert.Equal("Pinch2", sushi.boneSushi.animation.lastAnimationName);
            Host.Run(1.1f);
            Assert.Equal(phase + 1, m.GetCurPhase());
        }
        // One "移动完毕" log is expected per group, and each bowl's first child must hold two pieces,
        // so four phases give two groups of two.
        Assert.True(Host.RunUntil(() => Host.LogCount("移动完毕") == 2, 3));
        SushiContainers containers = Object.FindObjectOfType<SushiContainers>();
        Assert.All(containers.objContainers, bowl => Assert.Equal(2, bowl.transform.GetChild(0).childCount));
        Assert.True(Host.Logged("东西全部捏好"));
        Assert.True(SavedMakeTime() > 0);
        Assert.True(Finished());
    }

    // ---- 3. plating ----

    static TipsDirection Arrow(string name)
    {
        // The test reads child 0, "Picture", to tell whether the arrow is still shown.
        GameObject go = Host.Obj(name);
        Host.Child(go, "Picture");
        return go.AddComponent<TipsDirection>();
    }

    static GameObject Piece(string name, Vector3 pos)
    {
        GameObject go = Host.Obj(name, pos);
        Host.Box(go, 0.8f, 0.8f);
        Host.Body(go);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    // Sushi i lies at (-6 + 2i, -3), its Circle at (-3 + 3i, 2); topping i at (4 + 2i, -3), its target at (-1 + 3i, 0).
    static Vector3 At(bool topping, bool dest, int i) =>
        topping ? (dest ? new Vector3(-1 + 3 * i, 0) : new Vector3(4 + 2 * i, -3)) : (dest ? new Vector3(-3 + 3 * i, 2) : new Vector3(-6 + 2 * i, -3));

    static SuShiManager BuildPlating()
    {
        Common("金枪鱼寿司", "寿司摆盘");
        for (int i = 0; i < 3; i++)
        {
            Piece("Sushi" + i, At(false, false, i)).AddComponent<SushiAttribute>();
            Area("Circle" + i, "Circle", At(false, true, i).x, At(false, true, i).y);
        }
        // The topping targets sit at the x of their At destinations with y 0, matching At's y for
        // toppings; each is untagged because it is found through the decoration's collider field,
        // not by tag.
        GameObject[] targets = { Area("柠檬", "Untagged", At(true, true, 0).x, 0), Area("叶子", "Untagged", At(true, true, 1).x, 0) };
        foreach (GameObject target in targets)
            Add<SuShiDecorationAttribute>(Piece(target.name, At(true, false, Array.IndexOf(targets, target))), d => d.collider = target);
        TipsDirection a1 = Arrow("Arrow1"), a2 = Arrow("Arrow2");
        return Add<SuShiManager>(new GameObject("SuShiManager"), m =>
        {
            m.tipsFinger1 = a1; m.tipsFinger2 = a2;
            // The manager is given the first sushi and circle, and the first target, 柠檬, as its
            // flower destination.
            m.objSushi = GameObject.Find("Sushi0"); m.objSushiDest = GameObject.Find("Circle0");
            m.objFlower = Object.FindObjectOfType<SuShiDecorationAttribute>().gameObject; m.objFlowerDest = targets[0];
        });
    }

    [Fact]
    public void Plating_ThreeSushiOnCirclesAndTwoToppings_ClosesArrowsAndFinishes()
    {
        Host.Reset();
        SuShiManager m = null;
        Host.Load("寿司摆盘", () => m = BuildPlating());
        GameObject arrow1 = m.tipsFinger1.transform.GetChild(0).gameObject, arrow2 = m.tipsFinger2.transform.GetChild(0).gameObject;
        Assert.True(arrow1.activeSelf && arrow2.activeSelf);
        SushiAttribute[] sushi = Object.FindObjectsOfType<SushiAttribute>();
        SuShiDecorationAttribute[] toppings = Object.FindObjectsOfType<SuShiDecorationAttribute>();
        // Steps 0 to 2 drop sushi on circles and steps 3 and 4 drop toppings. Each drop lands 0.3
        // off centre and must snap exactly onto the target. arrow1 stays shown after steps 0 and 1
        // and closes from step 2 on.
        for (int i = 0; i < 5; i++)
        {
            bool topping = i >= 3;
            int k = topping ? i - 3 : i;
            Host.Drag(At(topping, false, k), At(topping, true, k) + new Vector3(0.3f, 0.3f));
            Host.Run(0.5f);
            Assert.Equal(At(topping, true, k), (topping ? toppings[k].transform : sushi[k].transform).position);
            Assert.Equal(i < 2, arrow1.activeSelf);
        }
        // After all five drops the second arrow must also be closed.
        Assert.False(arrow2.activeSelf);
        Assert.True(Finished());
    }

    // ---- 4, 5. rice spreading, then fill and roll (one scene) ----

    static readonly Vector3 BrushHome = new Vector3(5, -3);

    /// <summary>
    /// Spots lie at x = 3 - 3i, y = 1, so three spots sit at x 3, 0 and -3. colliderCount starts at
    /// the number of spots and is expected to count down as they are brushed.
    /// </summary>
    static RollSushiManager BuildRoll(int spots, out BrushColliderManager brushing)
    {
        Common("金枪鱼芒果青瓜卷寿司", "卷寿司");
        GameObject mark = Host.Prefab("BrushMark");
        Add<DrawMask>(Host.Obj("DrawMask"), d => d.prefBrush = mark);

        GameObject brush = Host.Obj("Brush", BrushHome);
        Host.Box(brush, 0.5f, 0.5f);
        Host.Body(brush);
        brush.AddComponent<BrushCollider>();
        for (int i = 0; i < spots; i++) Area("Spot" + i, "摊米点", 3 - 3 * i, 1, 0.5f, 0.5f);
        Image draw = Host.UI<Image>("Draw");
        // A material is set so the test can read the "_Color" alpha after the rice fades in.
        draw.material = new Material();
        GameObject unshow = Host.Obj("Unshow");
        brushing = Add<BrushColliderManager>(new GameObject("BrushColliderManager"), b => { b.objBrush = brush; b.objUnshow = unshow; b.imgDraw = draw; b.colliderCount = spots; });

        GameObject container = Host.Obj("Container");
        // Six slots at x -4 to 1, y 3, keep their world positions when parented to the container;
        // the roll test drops one piece on each.
        for (int i = 0; i < 6; i++) Area("Slot" + i, "容器", -4 + i, 3, 0.5f, 0.5f).transform.SetParent(container.transform, true);
        GameObject food = Host.Prefab("Food");
        // The food sprite's pivot is at its top centre; the roll test later expects each placed
        // piece's sprite to be cleared.
        food.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 1));
        Host.Box(food, 0.4f, 0.4f);
        Host.Body(food);
        food.AddComponent<RollSushi>();
        // Both food makers start hidden, and the rice test expects objFood1 to be shown once the
        // rice has faded in.
        GameObject food1 = Host.Obj("Food1", -6, -3), food2 = Host.Obj("Food2", -6, -3);
        foreach (GameObject f in new[] { food1, food2 })
        {
            Host.Box(f);
            Add<RollSushiFoodMaker>(f, r => r.prefFood = food);
            f.SetActive(false);
        }
        // The curtain starts hidden, with its 8-unit-wide handle at (0, -4) where the roll test
        // presses.
        GameObject curtain = Host.Obj("BambooCurtain", 0, 0);
        GameObject handle = Area("Handle", "竹帘托柄", 0, -4, 8, 0.5f);
        handle.transform.SetParent(curtain.transform, true);
        curtain.SetActive(false);
        return Add<RollSushiManager>(new GameObject("RollSushiManager"), r =>
        {
            r.bambooCurtain = Host.Armature(curtain);
            r.objContainer = container; r.objBambooCurtain = curtain; r.objBambooCurtainHandle = handle;
            r.objFood1 = food1; r.objFood2 = food2;
        });
    }

    [Fact]
    public void Rice_BrushOverEverySpot_FadesInRiceAndStartsFilling()
    {
        Host.Reset();
        BrushColliderManager b = null;
        RollSushiManager r = null;
        Host.Load("卷寿司", () => r = BuildRoll(3, out b));
        Transform mask = Object.FindObjectOfType<DrawMask>().transform;

        // A drag that starts away from the brush must leave no marks.
        Host.Drag(new Vector3(-3, 0), new Vector3(-2, 0));
        Assert.Equal(0, mask.childCount);
        Host.Press(BrushHome);
        Host.DragTo(new Vector3(2, 0));
        Host.Frames(2);
        // Dragging from BrushHome towards (2, 0) is expected to leave the brush on the first
        // spot's centre (3, 1), with colliderCount down from 3 to 2.
        Assert.True((b.objBrush.transform.position - new Vector3(3, 1)).magnitude < 0.01f);
        Assert.Equal(2, b.colliderCount);
        Assert.True(mask.childCount > 0);
        Host.Release();
        int marks = mask.childCount;
        // The second stroke passes the spots at x 0 and -3, bringing colliderCount to 0; that is
        // expected to log "开始显示" and hide the brush.
        Host.Press(new Vector3(3, 1));
        Host.DragTo(new Vector3(-1, 0));
        Host.DragTo(new Vector3(-4, 0));
        Host.Release();
        Assert.True(mask.childCount > marks);
        Assert.Equal(0, b.colliderCount);
        Assert.True(Host.Logged("开始显示"));
        Assert.False(b.objBrush.activeSelf);

        // Within 2, the fade must reach alpha 1, hide objUnshow, show the first food maker, and
        // allow adding food.
        Assert.True(Host.RunUntil(() => Host.Logged("显示完毕"), 2));
        Assert.Equal(1f, b.imgDraw.material.GetColor("_Color").a);
        Assert.False(b.objUnshow.activeSelf);
        Assert.True(r.objFood1.activeSelf);
        Assert.True(r.IsAddFood());
    }

    [Fact]
    public void Roll_SixPiecesPlacedThenRolledUpAndDown_Finishes()
    {
        Host.Reset();
        BrushColliderManager b = null;
        RollSushiManager r = null;
        Host.Load("卷寿司", () => r = BuildRoll(1, out b));
        // With one spot, a single stroke from the brush's start is enough to move on to adding
        // food.
        Host.Drag(BrushHome, new Vector3(2, 0));
        Assert.True(Host.RunUntil(() => r.IsAddFood(), 2));

        Vector3 maker = r.objFood1.transform.position;
        // While a piece is held the container is shown. Dropped at (-6, 1), away from every slot,
        // the piece is gone after one frame and the container hides again.
        Host.Press(maker);
        Host.DragTo(new Vector3(-6, 1));
        Assert.True(r.objContainer.activeSelf);
        Host.Release();
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<RollSushi>());
        Assert.False(r.objContainer.activeSelf);

        // Slot i is at (-4 + i, 3); each drop lowers addFoodCount by one from 6, so after slot 0
        // it reads 5 and after slot 5 it reads 0.
        for (int i = 0; i < 6; i++)
        {
            Host.Drag(maker, new Vector3(-4 + i, 3));
            Host.Run(0.5f);
            Assert.Equal(6 - i - 1, r.addFoodCount);
        }
        // With all six pieces placed, the maker is expected to hide, the curtain to show and the
        // brushing manager to be switched off.
        Assert.Equal(6, Object.FindObjectsOfType<RollSushi>().Length);
        Assert.False(r.objFood1.activeSelf);
        Assert.True(r.objBambooCurtain.activeSelf);
        Assert.False(b.gameObject.activeSelf);

        UnityArmatureComponent curtain = r.bambooCurtain;
        // Pulling the handle up from (0, -4) to (0, -1) is expected to hold "roll" at time 0.5,
        // compared to two decimal places.
        Host.Press(0, -4);
        Host.DragTo(new Vector3(0, -1));
        Assert.Equal("roll", curtain.animation.lastAnimationName);
        Assert.Equal(0.5f, curtain.animation.lastAnimationState.currentTime, 2);
        // Finishing the roll at (0, 2.5) must clear the sprite of every placed piece.
        Host.DragTo(new Vector3(0, 2.5f));
        Host.Release();
        Assert.All(Object.FindObjectsOfType<RollSushi>(), p => Assert.Null(p.GetComponent<SpriteRenderer>().sprite));

        // Dragging back down from (0, 2.5) plays "unroll" and, on release, completes the dish.
        Host.Press(0, 2.5f);
        Host.DragTo(new Vector3(0, -4f));
        Assert.Equal("unroll", curtain.animation.lastAnimationName);
        Host.Release();
        Assert.True(Host.Logged("完成卷寿司"));
        Assert.True(SavedMakeTime() > 0);
        Assert.True(Finished());
    }

    // ---- 6. wrap ----

    static WrapSushiManager BuildWrap(int count = 3)
    {
        Common("三文鱼牛油果青瓜卷寿司", "包寿司");
        GameObject pref = Host.Prefab("WrapSushi");
        // The 5 by 5 box centred on the origin is what the presses in Round land on.
        Host.Box(pref, 5, 5);
        WrapSushi w = pref.AddComponent<WrapSushi>();
        w.tips = Host.Armature(Host.Child(pref, "Tips"));
        w.sushi = Host.Armature(Host.Child(pref, "Sushi"));
        w.animator = pref.AddComponent<Animator>();
        w.leftRotateName = "Left";
        w.rightRotateName = "Right";
        w.phaseNames = new[] { "Wrap1", "Wrap2" };
        GameObject[] containers = new GameObject[count];
        // Containers are at x -7 and y 3, 0, -3 and so on; each finished sushi must end at its
        // container's position.
        for (int i = 0; i < count; i++) containers[i] = Host.Obj("Box" + i, -7, 3 - 3 * i);
        return Add<WrapSushiManager>(new GameObject("WrapSushiManager"), m => { m.prefSushi = pref; m.objContainers = containers; });
    }

    /// <summary>Presses on one side of the sushi (centred at the origin) and drags round it from top to bottom.</summary>
    static void Round(float side)
    {
        // A side of 1 swings round the right of the sushi and -1 round the left, from (0.5·side,
        // 2) through (2·side, 0) to (0.5·side, -2).
        Host.Press(side * 0.5f, 2);
        Host.DragTo(new Vector3(side * 2, 0));
        Host.DragTo(new Vector3(side * 0.5f, -2));
        Host.Release();
    }

    [Fact]
    public void Wrap_EachSushiRolledLeftThenRight_FliesToItsBoxAndFinishes()
    {
        Host.Reset();
        WrapSushiManager m = null;
        Host.Load("包寿司", () => m = BuildWrap());
        // After three frames the sushi for container n is found under it with the "Left" tip. A
        // right-side swing first must not start its animation. A left-side swing halfway holds
        // "Wrap1" between 0.5 and 0.6 without logging the phase, and finishing it logs phase 1
        // once. The "Right" tip then follows, and a right swing logs phase 2.
        for (int n = 0; n < 3; n++)
        {
            Host.Frames(3);
            WrapSushi w = m.objContainers[n].GetComponentInChildren<WrapSushi>();
            Assert.Equal("Left", w.tips.animation.lastAnimationName);
            Round(1);
            Assert.Null(w.sushi.animation.lastAnimationName);
            Host.Press(-0.5f, 2);
            Host.DragTo(new Vector3(-2, 1));
            Assert.Equal("Wrap1", w.sushi.animation.lastAnimationName);
            Assert.InRange(w.sushi.animation.lastAnimationState.currentTime, 0.5f, 0.6f);
            Assert.Equal(n, Host.LogCount("完成当前阶段1"));
            Host.DragTo(new Vector3(-0.5f, -2));
            Host.Release();
            Assert.Equal(1, Host.LogCount("完成当前阶段1") - n);
            Host.Frame();
            Assert.Equal("Right", w.tips.animation.lastAnimationName);
            Round(1);
            Assert.Equal(1, Host.LogCount("完成当前阶段2") - n);
            // The wrapped sushi must reach its container within the limit of 3 and shrink below
            // 0.3 scale.
            Assert.True(Host.RunUntil(() => w.transform.position == m.objContainers[n].transform.position, 3));
            Assert.True(w.transform.localScale.x < 0.3f);
        }
        // "完成" is expected once, after the last of the three sushi.
        Assert.True(Host.RunUntil(() => Debug.messages.Contains("完成"), 1));
        Assert.True(SavedMakeTime() > 0);
        Assert.True(Finished());
    }

    // ---- 7. serve ----

    [Fact]
    public void Serve_FoodCarriedInContainers_TakenScaledAndRaisedWhileHeld()
    {
        Host.Reset();
        GameObject[] bowls = new GameObject[2];
        Host.Load("握寿司", () =>
        {
            Common("虾生寿司", "握寿司");
            // Bowls at x -6 and 6, each holding one group of two pieces at the bowl's position,
            // are stored in SushiContainers before the plating scene is loaded.
            GameObject keep = Host.Obj("SushiContainers");
            for (int i = 0; i < 2; i++)
            {
                bowls[i] = Host.Obj("Bowl" + i, -6 + 12 * i, 3, keep.transform);
                GameObject group = Host.Obj("SushiGroup", bowls[i].transform.position, bowls[i].transform);
                group.AddComponent<SushiGroup>();
                for (int k = 0; k < 2; k++)
                    Host.Obj("Piece", bowls[i].transform.position, group.transform).AddComponent<Sushi>().boneSushi = Host.Armature(group.transform.GetChild(k).gameObject);
            }
            Add<SushiContainers>(keep, c => c.objContainers = bowls);
        });
        GameObject[] plates = new GameObject[2];
        Host.Load("寿司摆盘", () =>
        {
            Common("虾生寿司", "寿司摆盘");
            for (int i = 0; i < 2; i++)
            {
                plates[i] = Host.Obj("Plate" + i, -3 + 6 * i, 0);
                Host.Box(plates[i]);
                // Each plate is expected to take the bowl of the same index as child 0, move it
                // onto the plate and scale its group to 0.6.
                plates[i].AddComponent<GetSushiFromContainer>();
            }
        });

        Sushi[] Pieces(int i) => plates[i].GetComponentsInChildren<Sushi>();
        for (int i = 0; i < 2; i++)
        {
            Assert.Same(bowls[i].transform, plates[i].transform.GetChild(0));
            Assert.Equal(plates[i].transform.position, bowls[i].transform.position);
            Assert.Equal(0.6f, bowls[i].transform.GetChild(0).localScale.x, 3);
            Assert.Equal(2, Pieces(i).Length);
        }
        // Pressing plate 0 raises only its own pieces to sorting order 5; plate 1's pieces stay at
        // 0, and release drops plate 0's pieces back to 0.
        Host.Press(plates[0].transform.position);
        Assert.All(Pieces(0), p => Assert.Equal(5, p.boneSushi.sortingOrder));
        Assert.All(Pieces(1), p => Assert.Equal(0, p.boneSushi.sortingOrder));
        Host.Release();
        Assert.All(Pieces(0), p => Assert.Equal(0, p.boneSushi.sortingOrder));
    }

    // ---- 8. make timer and language ----

    static void SetField(object o, string name, object value) =>
        o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(o, value);

    [Fact]
    public void MakeTimer_StartsFromSavedTimeAndRecords_LanguageTextsAndObjectsFollowTable()
    {
        // Each language gets a fresh host, and the second argument to SetLanguage is true only for
        // English. The loop ends on Chinese, so the timer checks below run in the Chinese scene.
        foreach (string lang in new[] { "English", "Chinese" })
        {
            Host.Reset();
            LanguageLocalization.SetLanguage(lang, lang == "English");
            Text label = null;
            GameObject cn = null, en = null;
            Host.Load("包寿司", () =>
            {
                BuildWrap(1);
                // 125.5 is saved as the make time before the scene starts; the timer shows whole
                // seconds, so 125 gives "02:05" and, after one more second, 126.5 gives "02:06".
                DataManager.Instance.SaveMakeTimeAndAllTime(125.5f, 0);
                label = Host.UI<Text>("Time");
                (cn = Host.Obj("Chinese")).SetActive(false);
                (en = Host.Obj("English")).SetActive(false);
                Add<SushiIsChinese>(Host.Obj("Canvas"), c =>
                {
                    c.texts = new[] { label };
                    SetField(c, "images", new[] { Host.UI<Image>("GameOver"), Host.UI<Image>("Cleared") });
                    SetField(c, "_chanese", new[] { cn });
                    SetField(c, "_english", new[] { en });
                });
            });
            // The label is expected to read "Time" in English and "时间" in Chinese, and only the
            // object listed for the current language is shown.
            Assert.Equal(lang == "English" ? "Time" : "时间", label.text);
            Assert.Equal(lang == "Chinese", cn.activeSelf);
            Assert.Equal(lang == "English", en.activeSelf);
        }
        Text time = Object.FindObjectOfType<SushiMakeTimer>().textTime;
        Assert.Equal("02:05", time.text);
        Host.Run(1);
        Assert.Equal("02:06", time.text);
        // With one wrap container, a left swing then a right swing completes the only sushi and so
        // the dish.
        Host.Frames(3);
        Round(-1);
        Round(1);
        Assert.True(Host.RunUntil(() => Debug.messages.Contains("完成"), 3));
        // Time.time serves as the time spent since the reset, so the saved make time must be 125.5
        // plus that, less at most 0.1.
        float spent = Time.time;
        Assert.InRange(DataManager.Instance.GetGameData().makeTime, 125.5f + spent - 0.1f, 125.5f + spent);
        Assert.Equal(60f, DataManager.Instance.GetGameData().allTime);
    }
}
