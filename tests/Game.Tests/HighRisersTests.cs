/*
 * Drives the HighRisers side game end to end through Host. Build makes every object of the scene,
 * sets private fields by reflection and keeps the parts the assertions need in the static Scene s.
 * Play resets the engine, loads the scene with Build as its load hook, can mark the tutorial as
 * seen, then clicks a level button and runs one frame. Each test then feeds taps with a finger
 * count through Tap and reads the player's height Y, UI states, playing clips and logged or
 * Android calls. Since s is replaced on every load, a test must load the scene before it reads s.
 */
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The High Risers side game (scene "HighRisers"): levels, the climb, the top, falls, teleports, pause, tutorial.</summary>
public class HighRisersTests
{
    // The player stands on the ground, 0.5 above where a wall one floor below the first (4.5) would be.
    const float Ground = 3.5f;

    /// <summary>
    /// Handles to the built objects that the tests read or click; only Build fills them.
    /// </summary>
    class Scene
    {
        public HighRisersBG bg;
        public HighRisersPlayer player;
        public GameObject[] bj, walls, props, tipProps, hands;
        public Sprite[] bgSprites;
        public SpriteRenderer background;
        public Button[] levels;
        public GameObject levelUI, nextUI, returnUI, videoUI, dialogue, chinese, english, hand;
        public Text high;
        public Button videoBtn, pauseBtn, pauseContinue, pauseReturn, yes;
        public UnityArmatureComponent pauseDB;
        public WatchVideoContinue video;
        public Transform[] left;
    }
    /// <summary>
    /// Replaced by each Build, so it only holds the objects of the latest load.
    /// </summary>
    static Scene s;

    /// <summary>
    /// Hides the object and hands it back, so making and hiding fit in one expression.
    /// </summary>
    static GameObject Off(GameObject go) { go.SetActive(false); return go; }
    /// <summary>
    /// Looks the sprite up under the Resources folder HighRisers.
    /// </summary>
    static Sprite Art(string name) => Resources.Load<Sprite>("HighRisers/" + name);

    /// <summary>The HighRisers scene as it holds it; hollowWall tags that wall prefab "Hollow".</summary>
    static void Build(int hollowWall = -1)
    {
        // A fresh Scene on each build, so no handle from an earlier test carries over.
        s = new Scene();
        // Orthographic size 10: the view spans 20 world units from top to bottom.
        Host.MainCamera(10);
        // Kept from the entry scene in the game.
        GameObject voices = new GameObject("VoiceManager");
        // The AudioSource goes on before VoiceManager; the Voice property reads this same source.
        voices.AddComponent<AudioSource>();
        voices.AddComponent<VoiceManager>();

        HighRisersManager manager = new GameObject("HighRisersManager").AddComponent<HighRisersManager>();
        // Seven background slots: index 0 carries the level's sprite, 1 to 6 start hidden and a
        // level turns some on (level 2 shows 5 and 6 but not 1 or 3).
        s.bj = new GameObject[7];
        s.bj[0] = Host.Obj("Background");
        s.background = s.bj[0].AddComponent<SpriteRenderer>();
        for (int i = 1; i < 7; i++) s.bj[i] = Off(Host.Obj("Side" + i));
        // One sprite per level; choosing level 2 puts bgSprites[2] on the background.
        s.bgSprites = new[] { Art("BG0"), Art("BG1"), Art("BG2") };
        Host.Set(manager, "_bj", s.bj);
        Host.Set(manager, "_bgSprites", s.bgSprites);
        manager._watchVideoContinue = true;

        // Nine wall prefabs, whose clones are named like "Wall0(Clone)". Only the one whose index
        // equals hollowWall gets the Hollow tag; the default -1 matches none.
        s.walls = Enumerable.Range(0, 9).Select(i =>
        {
            GameObject w = Host.Prefab("Wall" + i);
            w.AddComponent<SpriteRenderer>();
            if (i == hollowWall) w.tag = "Hollow";
            return w;
        }).ToArray();
        // Up and Down props, tagged with their kind and given a 1 × 1 trigger box for the player's
        // box to run into.
        s.props = new[] { "Up", "Down" }.Select(tag =>
        {
            GameObject p = Host.Prefab("Prop" + tag);
            p.tag = tag;
            Host.Box(p, 1, 1, true);
            return p;
        }).ToArray();
        s.bg = Host.Obj("BG").AddComponent<HighRisersBG>();
        Host.Set(s.bg, "_walls", s.walls);
        Host.Set(s.bg, "_end", Host.Prefab("End"));
        // Column length 20: the entry test finds 20 walls stacked 1.5 apart from 4.5.
        Host.Set(s.bg, "_bglength", 20);
        Host.Set(s.bg, "_decorates", new[] { Art("Window") });
        Host.Set(s.bg, "_prop", s.props);

        // Player at (0, Ground) with a 0.5 box and a kinematic body without gravity, so only the
        // game's code moves it.
        GameObject player = Host.Obj("Player", 0, Ground);
        Host.Box(player, 0.5f, 0.5f);
        Host.Body(player);
        s.player = player.AddComponent<HighRisersPlayer>();

        // The tutorial: a mask (_prop[0]) and the panel holding the steps, clicked anywhere.
        GameObject mask = Off(Host.Obj("TipsMask"));
        GameObject panel = Host.Obj("Tips");
        Host.Box(panel, 40, 40);
        // tipProps[0] is the mask and 1 to 8 the hidden steps, in the order the tutorial test
        // steps through them.
        s.tipProps = new[] { mask }.Concat(Enumerable.Range(1, 8).Select(i => Off(Host.Child(panel, "Step" + i)))).ToArray();
        s.dialogue = Host.Child(panel, "Dialogue");
        s.hands = new[] { Off(Host.Child(panel, "Hand0")), Off(Host.Child(panel, "Hand1")) };
        GameObject arrow = Host.Child(panel, "Arrow");
        arrow.AddComponent<SpriteRenderer>();
        Transform next = Host.Child(panel, "Next").transform;
        next.localScale = new Vector3(10, 10, 10);
        HighRisersTips tips = panel.AddComponent<HighRisersTips>();
        Host.Set(tips, "_prop", s.tipProps);
        Host.Set(tips, "_danger", new[] { Host.Child(panel, "Danger").transform });
        Host.Set(tips, "_arrow", new[] { arrow.transform });
        Host.Set(tips, "_dialogueBox", new[] { Host.Child(s.dialogue, "Box0").transform, Host.Child(panel, "Box1").transform, Host.Child(panel, "Box2").transform });
        Host.Set(tips, "_next", next);
        Host.Set(tips, "_hand", s.hands.Select(h => h.transform).ToArray());
        // The player gets the same mask that tipProps[0] holds; the tutorial test shows clicks
        // made while the tutorial is up leave the player at Ground.
        Host.Set(s.player, "_tips", mask);

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        // An EventSystem lets pointer input reach the UI buttons, as the pause press in the climb
        // test needs.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        s.levelUI = Host.UI<Image>("LevelUI", canvas.transform).gameObject;
        // Three level buttons; Play clicks levels[level].
        s.levels = Enumerable.Range(0, 3).Select(i => Host.Button("Level" + i, s.levelUI.transform)).ToArray();
        s.high = Host.UI<Text>("HighText", canvas.transform);
        s.nextUI = Off(Host.UI<Image>("NextUI", canvas.transform).gameObject);
        s.returnUI = Off(Host.UI<Image>("ReturnUI", canvas.transform).gameObject);
        // The video button sits under the fail panel (ReturnUI), which starts hidden.
        s.videoBtn = Host.Button("Continue", s.returnUI.transform);

        HighRisersPause pause = Host.UI<Image>("Pause", canvas.transform).gameObject.AddComponent<HighRisersPause>();
        s.pauseBtn = Host.Button("PauseButton", canvas.transform);
        // Placed at screen point (1800, 1000), so a pointer press can land on it by screen
        // position.
        s.pauseBtn.transform.position = new Vector3(1800, 1000);
        s.pauseContinue = Host.Button("PauseContinue", pause.transform);
        s.pauseReturn = Host.Button("PauseReturn", pause.transform);
        s.pauseDB = Host.Armature(Off(Host.Obj("PauseDB")));
        Host.Set(pause, "_pausebtn", s.pauseBtn);
        // Shade starts hidden, Grid shown.
        Host.Set(pause, "_images", new[] { Off(Host.UI<Image>("Shade", canvas.transform).gameObject).GetComponent<Image>(), Host.UI<Image>("Grid", canvas.transform) });
        Host.Set(pause, "_continuebtn", s.pauseContinue);
        Host.Set(pause, "_returnbtn", s.pauseReturn);
        Host.Set(pause, "_run", Host.Obj("Run"));
        Host.Set(pause, "_pauseDB", s.pauseDB);

        HighRisersUI ui = canvas.AddComponent<HighRisersUI>();
        Host.Set(ui, "_levelbtns", s.levels);
        Host.Set(ui, "_levelUI", s.levelUI);
        Host.Set(ui, "_highText", s.high);
        Host.Set(ui, "_nextUI", s.nextUI);
        Host.Set(ui, "_returnUI", s.returnUI);
        Host.Set(ui, "_continuebtn", s.videoBtn);
        Host.Set(ui, "_tips", tips);
        Host.Set(ui, "_pause", pause);

        HighRisersGoods goods = Host.Obj("Goods").AddComponent<HighRisersGoods>();
        // Left0 and Left1 start 8 apart at x -5; the entry test watches Left0 slide left and jump
        // back.
        s.left = new[] { Host.Obj("Left0", -5, 0).transform, Host.Obj("Left1", -5, 8).transform };
        goods.LeftGoods = s.left;
        goods.RightGoods = new[] { Host.Obj("Right0", 5, 0).transform, Host.Obj("Right1", 5, 8).transform };

        s.chinese = Off(Host.Obj("Chinese"));
        s.english = Off(Host.Obj("English"));
        HighRisersIsChanese lang = Host.Obj("IsChanese").AddComponent<HighRisersIsChanese>();
        Host.Set(lang, "_chanese", new[] { s.chinese });
        Host.Set(lang, "_english", new[] { s.english });
        lang.images = Enumerable.Range(0, 3).Select(i => Host.Obj("TipImage" + i).AddComponent<SpriteRenderer>()).ToArray();

        // The rewarded-video continue panel, shared with the other side games.
        s.videoUI = Off(Host.Obj("ContinueUI"));
        Host.UI<Image>("Shade", s.videoUI.transform);
        Host.UI<Image>("Reward", s.videoUI.transform);
        s.yes = Host.Button("Yes", s.videoUI.transform);
        Button[] answers = { s.yes, Host.Button("No", s.videoUI.transform), Host.Button("Light", s.videoUI.transform) };
        s.video = Host.Obj("WatchVideoContinue").AddComponent<WatchVideoContinue>();
        // Both flags on: the continue panel serves HighRisers and the video continue is enabled.
        s.video.HighRisers = true;
        s.video._watchVideoContinue = true;
        Host.Set(s.video, "_continueUI", s.videoUI);
        // Answer order Yes, No, Light; the fall test presses Yes.
        Host.Set(s.video, "_continuebtn", answers);
        Host.Set(s.video, "_time", Off(Host.UI<Text>("Time", canvas.transform).gameObject).GetComponent<Text>());
        Host.Set(s.video, "_showloadfailUI", Off(Host.Obj("LoadFail")));
        Host.Set(s.video, "_showloadfailbtn", Host.Button("LoadFailOk"));

        // The prompting hand starts active; choosing a level keeps it shown and the first tap
        // hides it.
        s.hand = Host.Obj("PromptingHand1");
        s.hand.AddComponent<PromptingHand1>();
    }

    /// <summary>Loads the scene and picks a level; the tutorial counts as seen unless tutorial is set.</summary>
    static void Play(int level, int hollowWall = -1, bool tutorial = false)
    {
        // Clears objects, time scale and PlayerPrefs, so the tutorial keys start unset on every
        // run.
        Host.Reset();
        // Build runs from the scene-loaded hook; Load then runs the load frame and one more, so
        // Start has run.
        Host.Load("HighRisers", () => Build(hollowWall));
        if (!tutorial)
        {
            // Both tutorial keys count as seen; with tutorial set they stay unset and the level
            // click opens the tutorial.
            PlayerPrefs.SetInt("HighRisersTips1", 1);
            PlayerPrefs.SetInt("HighRisersTips4", 1);
        }
        s.levels[level].onClick.Invoke();
        // One frame for the level's setup to take effect.
        Host.Frame();
    }

    /// <summary>A tap with the given number of fingers, then time to land.</summary>
    static void Tap(int fingers = 1, float wait = 0.5f)
    {
        // The touch count is the number of floors climbed: one finger 1.5 units, five fingers 7.5.
        PlayerLoop.SetTouches(fingers);
        // Press and release at world (0, 0) take two frames; wait lets the climb finish, 1.8 s for
        // five floors in the climb test.
        Host.Click(0, 0);
        Host.Run(wait);
    }

    static float Y => s.player.transform.position.y;
    /// <summary>
    /// True when any playing AudioSource on AudioManager holds a clip of that name.
    /// </summary>
    static bool Effect(string name) =>
        AudioManager.Instance.GetComponents<AudioSource>().Any(a => a.isPlaying && a.clip != null && a.clip.name == name);
    /// <summary>
    /// Null when the voice source has no clip.
    /// </summary>
    static string Voice => VoiceManager.Instance.GetComponent<AudioSource>().clip?.name;

    [Fact]
    public void EnterScene_PortraitWallsFromFourAndHalf_GoodsLoop_ChineseKept()
    {
        Host.Reset();
        // Chinese chosen before the load: the Chinese object stays on and the English one is
        // destroyed, which Unity's == null reports.
        LanguageLocalization.IsChinese = true;
        Host.Load("HighRisers", () => Build());

        Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
        Assert.Equal(20, s.bg.transform.childCount);
        // Wall i at 4.5 + 1.5 i: the bottom one at 4.5, the twentieth at 33.
        for (int i = 0; i < 20; i++) Assert.Equal(4.5f + 1.5f * i, s.bg.transform.GetChild(i).position.y, 3);
        Assert.Equal("Wall0(Clone)", s.bg.transform.GetChild(0).name);
        Assert.True(s.chinese.activeSelf);
        Assert.True(s.english == null);
        Assert.Equal("0m", s.high.text);

        // The goods slide out and start again from where they were.
        float last = s.left[0].position.x;
        bool moved = false, restarted = false;
        // Twelve seconds at 60 frames a second; restarted needs a jump of more than 1 unit to the
        // right, which the leftward slide alone never gives.
        for (int i = 0; i < 12 * 60; i++)
        {
            Host.Frame();
            float x = s.left[0].position.x;
            moved |= x < last;
            restarted |= x > last + 1;
            last = x;
        }
        Assert.True(moved && restarted);
    }

    [Fact]
    public void ChooseLevel_SetsBackgroundEndFaultsAndSpeed_PlaysHandTip()
    {
        Play(2);

        Assert.Same(s.bgSprites[2], s.background.sprite);
        Assert.True(s.bj[5].activeSelf && s.bj[6].activeSelf);
        Assert.False(s.bj[1].activeSelf || s.bj[3].activeSelf);
        Assert.False(s.levelUI.activeSelf);
        // Level 2 sets the top at 225 and turns _fault on.
        Assert.Equal(225f, (float)Host.Get(s.bg, "_endY"));
        Assert.True((bool)Host.Get(s.bg, "_fault"));
        Assert.True(s.hand.activeSelf);

        // Level 2 climbs at 7 a second; the first tap also puts the hand away.
        PlayerLoop.SetTouches(1);
        Host.Click(0, 0);
        Host.Frames(4);
        // Press frame, release frame and four more make six frames: 3.5 + 7 × 6 / 60 = 4.2.
        Assert.Equal(Ground + 7f * 6 / 60, Y, 3);
        Assert.False(s.hand.activeSelf);
    }

    [Fact]
    public void Climb_TapsRaiseFloorByFloor_WallsGrowAboveAndGoBelow_HeightFollows()
    {
        Play(0);
        Transform bg = s.bg.transform;
        float top = bg.GetChild(bg.childCount - 1).position.y;

        Tap();
        // One finger is one floor of 1.5; the height reads 1m.
        Assert.Equal(Ground + 1.5f, Y, 3);
        Assert.Equal("1m", s.high.text);
        // The top wall is higher than before the tap: the column grew above as the player rose.
        Assert.True(bg.GetChild(bg.childCount - 1).position.y > top);

        Tap(3, 1.2f);
        // 1 + 3 fingers = 4 floors = 6 units, shown as 6m.
        Assert.Equal(Ground + 6f, Y, 3);
        Assert.Equal("6m", s.high.text);

        for (int i = 0; i < 3; i++) Tap(5, 1.8f);
        // 1 + 3 + 15 = 19 floors = 28.5 units; the height text drops the .5 and reads 28m.
        Assert.Equal(Ground + 28.5f, Y, 3);
        Assert.Equal("28m", s.high.text);
        // The bottom wall is above its first place at 4.5, so walls below were taken away.
        Assert.True(bg.GetChild(0).position.y > 4.5f + 1);
        Assert.True(bg.GetChild(bg.childCount - 1).position.y > Y + 10);

        // A press on the pause button pauses and does not climb.
        PlayerLoop.SetMouse(s.pauseBtn.transform.position, true);
        Host.Frame();
        PlayerLoop.SetMouse(s.pauseBtn.transform.position, false);
        Host.Run(0.6f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Ground + 28.5f, Y, 3);
    }

    [Fact]
    public void ReachTop_ShowsSuccessPanelWithVoice_AndStops()
    {
        Play(0);
        // Six taps of eight fingers: 48 floors, 72 units, the top of level 0.
        for (int i = 0; i < 6; i++) Tap(8, 2.6f);

        Assert.Equal(Ground + 72f, Y, 3);
        Assert.True(s.nextUI.activeSelf);
        Assert.True(Effect("成功界面"));
        Assert.False(s.returnUI.activeSelf);

        // A tap after the top leaves Y where it was.
        Tap();
        Assert.Equal(Ground + 72f, Y, 3);
    }

    [Fact]
    public void Fall_ThroughHollowFloor_FailPanelAndAd_VideoContinueGoesOn()
    {
        // A fixed seed gives the same wall order, and so the same first hollow index, on every
        // run.
        Random.InitState(3);
        Play(0, hollowWall: 1);
        Transform bg = s.bg.transform;
        // Index of the first hollow wall; it is at least 1, so a floor below it exists to stand
        // on.
        int hollow = Enumerable.Range(0, bg.childCount).First(i => bg.GetChild(i).CompareTag("Hollow"));
        Assert.True(hollow > 0);

        Tap(hollow, 3);
        // After hollow floors the player is at Ground + 1.5 × hollow, 0.5 above wall hollow − 1,
        // the floor right under the hollow one.
        float safe = Ground + 1.5f * hollow;
        Assert.Equal(safe, Y, 3);
        Assert.False(s.returnUI.activeSelf);

        // One more floor lands on the hollow wall: the player drops below that floor, the fail
        // panel opens with its clip and an interstitial is logged.
        Tap(1, 1.5f);
        Assert.True(Y < safe);
        Assert.True(s.returnUI.activeSelf);
        Assert.True(Effect("失败界面"));
        Assert.True(Host.Logged("interstitial"));

        // The fail panel offers the video; its end (from the Android side) counts down and goes on.
        s.videoBtn.onClick.Invoke();
        Assert.False(s.returnUI.activeSelf);
        Assert.True(s.videoUI.activeSelf);
        s.yes.onClick.Invoke();
        Assert.True(Host.Called("ShowVideoAD"));
        // Called as the Android side would at the video's end; 3.5 s covers the countdown, after
        // which the player is back on the floor under the hollow.
        s.video.AfterVideoBasketBall();
        Host.Run(3.5f);
        Assert.Equal(safe, Y, 3);

        // Two fingers jump the hollow floor: two of a kind never follow.
        Tap(2, 1);
        // Two floors up: over the hollow wall to the one above it, 3 units.
        Assert.Equal(safe + 3f, Y, 3);
        Assert.False(s.returnUI.activeSelf);
    }

    [Fact]
    public void Teleport_UpProp_RebuildsColumnFromPlayer()
    {
        Play(1);
        // A prop where HighRisersBG.Prop puts one: on a wall, the second floor here.
        GameObject prop = Object.Instantiate(s.props[0]);
        prop.transform.position = s.bg.transform.GetChild(1).position;

        // Two floors from 3.5 pass 5.0 and 6.5, so the prop at 6.0 is touched and destroyed; the
        // player goes 9 floors further: 3.5 + 3 + 13.5 = 20.
        Tap(2, 1f);
        Assert.Equal(Ground + 3f + 9 * 1.5f, Y, 3);
        Assert.True(prop == null);
        Host.Run(0.5f);

        Transform bg = s.bg.transform;
        // The column is rebuilt with 30 walls from the player: the first 2 below (18), then a
        // Wall0 clone 0.5 below (19.5) to stand on.
        Assert.Equal(30, bg.childCount);
        Assert.Equal(Y - 2, bg.GetChild(0).position.y, 3);
        Assert.Equal(Y - 0.5f, bg.GetChild(1).position.y, 3);
        Assert.Equal("Wall0(Clone)", bg.GetChild(1).name);
        // 16.5 units climbed reads 16m.
        Assert.Equal("16m", s.high.text);

        float y = Y;
        Tap();
        Assert.Equal(y + 1.5f, Y, 3);
    }

    [Fact]
    public void Pause_FreezesAfterSlideIn_ContinueResumes_ReturnGoesLandscapeToEntry()
    {
        // Loaded without choosing a level; pause works from the level screen too.
        Host.Reset();
        Host.Load("HighRisers", () => Build());

        s.pauseBtn.onClick.Invoke();
        // 0.2 s in, time still runs; by 0.5 s the slide-in has ended and timeScale is 0.
        Host.Run(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Host.Run(0.3f);
        Assert.Equal(0f, Time.timeScale);
        Host.Frame();
        Assert.Equal("Idle", s.pauseDB.animation.lastAnimationName);

        s.pauseContinue.onClick.Invoke();
        Assert.Equal(1f, Time.timeScale);
        Host.Run(0.5f);
        // The pause button can be pressed again 0.5 s after continuing.
        Assert.True(s.pauseBtn.interactable);

        s.pauseBtn.onClick.Invoke();
        Host.Run(0.5f);
        // Return puts time back to 1, the entry scene loads within 2 s in landscape and the native
        // ad is hidden.
        s.pauseReturn.onClick.Invoke();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Host.RunUntil(() => Host.Scene == "寿司游戏入口", 2));
        Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
        Assert.True(Host.Logged("hide the native ad"));
    }

    [Fact]
    public void Tutorial_FirstRunStepsWithVoices_ClosesAtLast_TapsAreNotJumps()
    {
        Play(0, tutorial: true);
        Assert.True(s.tipProps[0].activeSelf && s.tipProps[1].activeSelf);
        Assert.True(s.hands[0].activeSelf);
        Assert.Equal("避开镂空楼层", Voice);

        // Each click shows the next step with its own voice; from the second step the dialogue is
        // hidden.
        Host.Click(0, 0);
        Assert.True(s.tipProps[2].activeSelf);
        Assert.False(s.dialogue.activeSelf);
        Assert.Equal("单个手指点击跳跃一层", Voice);

        Host.Click(0, 0);
        Assert.True(s.tipProps[3].activeSelf);
        Assert.Equal("多个手指点击跳跃多层", Voice);

        // The third click closes the tutorial: mask off and the steps' panel off.
        Host.Click(0, 0);
        Assert.False(s.tipProps[0].activeSelf);
        Assert.False(s.tipProps[1].transform.parent.gameObject.activeSelf);
        Host.Run(0.5f);
        // The three clicks climbed nothing.
        Assert.Equal(Ground, Y, 3);

        Tap();
        Assert.Equal(Ground + 1.5f, Y, 3);
    }
}
