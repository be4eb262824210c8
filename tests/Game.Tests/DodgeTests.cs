/*
 * Builds the dodge scene from code, with its four level prefabs, doors, canvas, level buttons and
 * pause, retry, next and continue panels, and drives it through button events, drags, taps and
 * stepped time. Load stores the ball height and the continue offer in static fields before handing
 * BuildDodge to Host.Load, and BuildDodge refills the static handles the tests read, so a reload
 * from Retry rebuilds with the same settings and fresh handles. Unlocks come from PlayerPrefs
 * values set before Load, and outcomes are read from log lines, armature animation names, which
 * panels are active and Time.timeScale. Each test starts with Host.Reset.
 */
using System.Linq;
using System.Reflection;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The dodge game (scene "DodgeGame"): level select, dodging, shooting, winning, losing and continuing.</summary>
public class DodgeTests
{
    // What the current build of the scene holds (rebuilt on every load of "DodgeGame").
    static DodgeGameUI ui;
    static Button[] levelBtns;
    static Button pauseBtn, retryBtn, returnBtn, againBtn, nextBtn, yesBtn, noBtn;
    static GameObject againUI, nextUI, continueUI;
    static Text timeText, countText;
    static UnityArmatureComponent vsDB, tipsDB;
    static GameObject[] doors;
    static WatchVideoContinue video;
    // Scene settings for the next build.
    static float ballY;
    static bool offer;

    /// <summary>
    /// Each effect is its own prefab holding a ParticleSystem; the level's _texiao gets the
    /// effect's GameObject, while the player and UI fields get the component itself.
    /// </summary>
    static ParticleSystem Effect(string name) => Host.Prefab(name).AddComponent<ParticleSystem>();

    /// <summary>
    /// Adds a MeshRenderer to a new child for each name; callers pass an enemy's first child, which
    /// is its armature, so these parts sit under it.
    /// </summary>
    static void Meshes(GameObject parent, params string[] names)
    {
        foreach (string n in names) Host.Child(parent, n).AddComponent<MeshRenderer>();
    }

    /// <summary>
    /// The Enemys child goes back through the out parameter because only the ball level puts its
    /// enemy there.
    /// </summary>
    static GameObject Level(string name, out GameObject enemys)
    {
        GameObject level = Host.Prefab(name);
        Host.Set(level.AddComponent<DodgeGameLevel>(), "_texiao", Effect("Explode").gameObject);
        enemys = Host.Child(level, "Enemys");
        return level;
    }

    /// <summary>
    /// PlayerDB is added before Life, so the tests read the player's armature as GetChild(0) and
    /// whether a life is left from GetChild(1) being active. The Line prefab with its LineRenderer
    /// is the one line the shooting test finds after a press.
    /// </summary>
    static void Player(GameObject level, int levelIndex, float x, float y)
    {
        GameObject go = Host.Child(level, "Player", x, y);
        Host.Armature(Host.Child(go, "PlayerDB"));
        Host.Child(go, "Life");
        go.AddComponent<CircleCollider2D>().radius = 0.5f;
        Host.Body(go);
        DodgeGamePlayer p = go.AddComponent<DodgeGamePlayer>();
        Host.Set(p, "_levelindex", levelIndex);
        GameObject line = Host.Prefab("Line");
        line.AddComponent<DodgeGameLine>();
        Host.Set(p, "_lineRederer", line.AddComponent<LineRenderer>());
        Host.Set(p, "_texiao", Effect("ShotEffect"));
        Host.Set(p, "_selftexiao", Effect("DieEffect"));
        // The shooter sits on Ignore Raycast, so its own shots do not start inside it.
        if (levelIndex == 3) go.layer = 2;
    }

    /// <summary>
    /// EnemyDB is the enemy's first child, which the bomb and target meshes are hung under and the
    /// tests read animation names from.
    /// </summary>
    static GameObject Enemy(GameObject go)
    {
        go.tag = "Enemy1";
        Host.Box(go, 1, 1, true);
        Host.Armature(Host.Child(go, "EnemyDB"));
        return go;
    }

    /// <summary>Levels 1 and 7: a bouncing ball over the player's row (ballY is the ground of its hops).</summary>
    static GameObject BallLevel()
    {
        GameObject level = Level("Level1", out GameObject enemys);
        Player(level, 1, 0, -3);
        // The ball's hops rest on ballY: with the default 1 it bounces above the player, who stays
        // on row -3, and the tests that load with -3 put the ball on the player's row so it hits.
        enemys.transform.position = new Vector3(0, ballY);
        GameObject ball = Enemy(Host.Child(enemys, "Enemy1", -3, ballY));
        Host.Set(ball.AddComponent<DodgeGameEnemy1>(), "_shadow", Host.Child(level, "Shadow", -3, -3.6f));
        return level;
    }

    /// <summary>Levels 2 and 8: bombs spawned at six points (0-2 left, 3-5 right) on rows below the top.</summary>
    static GameObject BombLevel()
    {
        GameObject level = Level("Level2", out _);
        Player(level, 2, 0, -1);
        DodgeGameLevel2 spawner = level.AddComponent<DodgeGameLevel2>();
        // x is -5.5 for points 0 to 2 and 5.5 for points 3 to 5, and y is -2 + i % 3; for example
        // point 4 is at (5.5, -1), level with the player at (0, -1).
        Host.Set(spawner, "_point", Enumerable.Range(0, 6).Select(i => Host.Child(level, "Point" + i, i < 3 ? -5.5f : 5.5f, -2 + i % 3).transform).ToArray());
        GameObject bomb = Enemy(Host.Prefab("Enemy2"));
        Meshes(bomb.transform.GetChild(0).gameObject, "块主体", "炸弹阴影");
        bomb.AddComponent<DodgeGameEnemy2>();
        Host.Set(spawner, "_enemy2", bomb);
        return level;
    }

    /// <summary>Level 3: targets above a player that shoots; point 0 is straight above it.</summary>
    static GameObject TargetLevel()
    {
        GameObject level = Level("Level3", out _);
        Player(level, 3, 0, -3);
        DodgeGameLevel3 spawner = level.AddComponent<DodgeGameLevel3>();
        float[] xs = { 0, -3, 3, -5, 5, -1.5f };
        // Points 0 to 4 lie on row 2 at x 0, -3, 3, -5 and 5, and point 5 sits higher at (-1.5,
        // 3.5).
        Host.Set(spawner, "_points", xs.Select((x, i) => Host.Child(level, "Point" + i, x, i < 5 ? 2 : 3.5f)).ToArray());
        GameObject target = Enemy(Host.Prefab("Enemy3"));
        Meshes(target.transform.GetChild(0).gameObject, "阴影", "右眼", "左眼", "警告");
        Host.Set(target.AddComponent<DodgeGameEnemy3>(), "_time", 3f);
        Host.Set(spawner, "_enemy3", target);
        return level;
    }

    /// <summary>
    /// The images are added before any buttons the caller adds, so a panel's first children are its
    /// images; the pause panel's GetChild(1) is therefore the image PausePanel1, not a button.
    /// </summary>
    static GameObject Panel(string name, Transform parent, int children)
    {
        GameObject p = Host.UI<RectTransform>(name, parent).gameObject;
        for (int i = 0; i < children; i++) Host.UI<Image>(name + i, p.transform);
        p.SetActive(false);
        return p;
    }

    /// <summary>The "DodgeGame" scene as it holds its objects.</summary>
    static void BuildDodge()
    {
        Host.MainCamera();
        DodgeManager manager = new GameObject("DodgeManager").AddComponent<DodgeManager>();
        // Four prefabs in the order ball, bomb, target, ball; the fourth is a second, separate
        // ball level built with the same ballY.
        Host.Set(manager, "_levels", new[] { BallLevel(), BombLevel(), TargetLevel(), BallLevel() });
        // The doors start at x -18.5 and 18.5; after the intro the first test finds them at -8.5
        // and 8.5, ten units further in.
        doors = new[] { Host.Obj("DoorLeft", -18.5f, 0), Host.Obj("DoorRight", 18.5f, 0) };
        Host.Set(manager, "_door", doors);

        Transform canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
        pauseBtn = Host.Button("Pause", canvas);
        GameObject pausePanel = Panel("PausePanel", canvas, 2);
        retryBtn = Host.Button("Retry", pausePanel.transform);
        returnBtn = Host.Button("Return", pausePanel.transform);
        // The Time text sits under the Timer image, which starts hidden; the tests take that image
        // turning on as the sign that a level's clock is running.
        timeText = Host.UI<Text>("Time", Host.UI<Image>("Timer", canvas).transform);
        timeText.transform.parent.gameObject.SetActive(false);
        GameObject levelPanel = Host.UI<ScrollRect>("Levels", canvas).gameObject;
        DodgeGameScrollRect scroll = levelPanel.AddComponent<DodgeGameScrollRect>();
        levelBtns = new Button[9];
        for (int i = 0; i < 9; i++)
        {
            levelBtns[i] = Host.Button("Level" + (i + 1), levelPanel.transform);
            // Every level button gets a Lock child wired to the scroll's Suo; by default the first
            // three buttons are open and the locks show from the fourth on, which saved progress
            // then changes.
            Button lockBtn = Host.Button("Lock", levelBtns[i].transform);
            lockBtn.onClick.AddListener(scroll.Suo);
            levelBtns[i].interactable = i < 3;
            lockBtn.gameObject.SetActive(i >= 3);
        }
        vsDB = Host.Armature(Host.Child(canvas.gameObject, "VS"));
        vsDB.gameObject.SetActive(false);
        tipsDB = Host.Armature(Host.Child(canvas.gameObject, "ReadyGo"));
        tipsDB.gameObject.SetActive(false);
        againUI = Panel("AgainUI", canvas, 3);
        againBtn = Host.Button("Again", againUI.transform);
        nextUI = Panel("NextUI", canvas, 3);
        nextBtn = Host.Button("Next", nextUI.transform);

        ui = canvas.gameObject.AddComponent<DodgeGameUI>();
        Host.Set(ui, "_returnBtn", returnBtn);
        Host.Set(ui, "_pauseBtn", new[] { pauseBtn, retryBtn, returnBtn });
        Host.Set(ui, "_pauseUI", pausePanel.transform.GetChild(1).gameObject);
        Host.Set(ui, "_timeUI", timeText);
        Host.Set(ui, "_levelbtns", levelBtns);
        Host.Set(ui, "_vsDB", vsDB);
        Host.Set(ui, "_tipsDB", tipsDB);
        Host.Set(ui, "_againUI", againUI);
        Host.Set(ui, "_againbtn", againBtn);
        Host.Set(ui, "_nextUI", nextUI);
        Host.Set(ui, "_nextbtn", nextBtn);
        Host.Set(ui, "_texiao", new[] { Effect("Unlock1"), Effect("Unlock2") });
        // The continue offer is set both here and on WatchVideoContinue, from the value Load
        // stored.
        ui._watchVideoContinue = offer;
        Host.Set(canvas.gameObject.AddComponent<DodgeIsChinese>(), "images",
            new[] { Host.UI<Image>("PauseTitle", canvas), Host.UI<Image>("OverTitle", canvas), Host.UI<Image>("ClearTitle", canvas) });

        video = new GameObject("WatchVideoContinue").AddComponent<WatchVideoContinue>();
        video.DodgeGame = true;
        video._watchVideoContinue = offer;
        continueUI = Panel("ContinueUI", canvas, 2);
        yesBtn = Host.Button("Yes", continueUI.transform);
        noBtn = Host.Button("No", continueUI.transform);
        Host.Set(video, "_continueUI", continueUI);
        Host.Set(video, "_continuebtn", new[] { yesBtn, noBtn, Host.Button("Blink", continueUI.transform) });
        countText = Host.UI<Text>("Count", canvas);
        countText.gameObject.SetActive(false);
        Host.Set(video, "_time", countText);
        GameObject loadFail = Panel("LoadFail", canvas, 1);
        Host.Set(video, "_showloadfailUI", loadFail);
        Host.Set(video, "_showloadfailbtn", Host.Button("LoadFailOk", loadFail.transform));
    }

    /// <summary>
    /// The defaults give a ball height of 1, off the player's row, and no continue offer; the
    /// values stay in the statics for any later rebuild of the scene.
    /// </summary>
    static void Load(float ball = 1, bool continueOffer = false)
    {
        ballY = ball;
        offer = continueOffer;
        Host.Load("DodgeGame", BuildDodge);
    }

    /// <summary>
    /// The running level is the manager's last child; the tests see zero children before a level
    /// starts and after one is cleared.
    /// </summary>
    static GameObject CurrentLevel()
    {
        Transform m = DodgeManager.Instance.transform;
        return m.GetChild(m.childCount - 1).gameObject;
    }

    static GameObject Player() => CurrentLevel().transform.Find("Player").gameObject;

    /// <summary>Clicks a level button and runs until the timer has started.</summary>
    static GameObject StartLevel(int button)
    {
        // Invoking onClick directly skips the interactable and active checks that
        // Button.OnPointerClick makes; the timer's image turning on within 5 s marks the end of
        // the intro.
        levelBtns[button].onClick.Invoke();
        Assert.True(Host.RunUntil(() => timeText.transform.parent.gameObject.activeSelf, 5));
        return CurrentLevel();
    }

    /// <summary>
    /// Parses the displayed time, so the timer text has to hold a plain number.
    /// </summary>
    static float TimeLeft() => float.Parse(timeText.text);

    /// <summary>
    /// True when any AudioSource on the AudioManager is playing a clip of that name.
    /// </summary>
    static bool Sounded(string effect) =>
        AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip.name == effect);

    [Fact]
    public void PickLevel_SavedProgressUnlocks_VsThenLevelReadyGoDoorsAndTimer()
    {
        Host.Reset();
        // With these saves the loop expects indexes 3 to 5 to be open and indexes 6 to 8 to keep
        // their locks shown.
        PlayerPrefs.SetInt("DodgeGameindex", 1);
        PlayerPrefs.SetInt("DodgeGameindex1", 4);
        PlayerPrefs.SetInt("DodgeGameindex2", 5);
        Load();
        for (int i = 3; i < 9; i++)
        {
            Assert.Equal(i < 6, levelBtns[i].interactable);
            Assert.Equal(i >= 6, levelBtns[i].transform.GetChild(0).gameObject.activeSelf);
        }
        levelBtns[6].transform.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(Sounded("error"));

        // Picking the first level plays the VS animation and hides the level list, but the level
        // itself only appears about a second later, together with ReadyGo2.
        levelBtns[0].onClick.Invoke();
        Assert.Equal("NinjiaVsCatRobot", vsDB.animation.lastAnimationName);
        Assert.False(levelBtns[0].transform.parent.gameObject.activeSelf);
        Assert.Equal(0, DodgeManager.Instance.transform.childCount);
        Host.Run(1.05f);
        Assert.False(vsDB.gameObject.activeSelf);
        Assert.Equal("ReadyGo2", tipsDB.animation.lastAnimationName);
        Assert.NotNull(Player().GetComponent<DodgeGamePlayer>());
        Assert.False(timeText.transform.parent.gameObject.activeSelf);
        // After 1.6 s more the doors have moved ten units in and the timer shows between 9 and
        // 9.6.
        Host.Run(1.6f);
        Assert.Equal(-8.5f, doors[0].transform.position.x, 2);
        Assert.Equal(8.5f, doors[1].transform.position.x, 2);
        Assert.True(timeText.transform.parent.gameObject.activeSelf);
        Assert.InRange(TimeLeft(), 9f, 9.6f);
    }

    [Fact]
    public void Dodge_DragKeepsPlayerInBounds_BombsWaitThenCharge()
    {
        Host.Reset();
        Load();
        StartLevel(1);
        GameObject player = Player();
        // Within 1.1 s three bombs exist, two of them left of 0, so from points 0 to 2.
        Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<DodgeGameEnemy2>().Length == 3, 1.1f));
        DodgeGameEnemy2[] bombs = Object.FindObjectsOfType<DodgeGameEnemy2>();
        float[] spawnX = bombs.Select(b => b.transform.position.x).ToArray();
        Assert.Equal(2, spawnX.Count(x => x < 0));

        // The drag starts on the player at (0, -1) and aims at (-6, 3); the player stops at (-4.4,
        // 1.7), the left and top limits of its area in this level, while the bombs still sit at
        // their spawn x.
        Host.Drag(new Vector3(0, -1), new Vector3(-6, 3), 60);
        Host.Run(0.6f);
        Assert.Equal(-4.4f, player.transform.localPosition.x, 2);
        Assert.Equal(1.7f, player.transform.localPosition.y, 2);
        Assert.Equal(spawnX, bombs.Select(b => b.transform.position.x).ToArray());
        // After 1.9 s more each bomb plays Hit2 and has moved over a unit away from its own side;
        // all are gone within 3 s with no 失败 logged and the player's collider still on.
        Host.Run(1.9f);
        for (int i = 0; i < 3; i++)
        {
            Assert.Equal("Hit2", bombs[i].transform.GetChild(0).GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
            Assert.True(spawnX[i] < 0 ? bombs[i].transform.position.x > spawnX[i] + 1 : bombs[i].transform.position.x < spawnX[i] - 1);
        }
        Assert.True(Host.RunUntil(() => bombs.All(b => b == null), 3));
        Assert.False(Host.Logged("失败"));
        Assert.True(player.GetComponent<CircleCollider2D>().enabled);
    }

    [Fact]
    public void Dodge_Level1KeepsPlayerRowBallBounces_Level8BombRoamsWithGatedCollider()
    {
        Host.Reset();
        Load();
        StartLevel(0);
        GameObject player = Player();
        Transform ball = CurrentLevel().transform.Find("Enemys").GetChild(0);
        // The drag toward (6, -2) leaves the player at (4.4, -3): the right limit is 4.4 and the
        // row stays -3 whatever the drag's y.
        Host.Drag(new Vector3(0, -3), new Vector3(6, -2), 60);
        Host.Run(0.6f);
        Assert.Equal(4.4f, player.transform.localPosition.x, 2);
        Assert.Equal(-3f, player.transform.localPosition.y, 2);
        float maxX = float.MinValue, maxY = float.MinValue, minY = float.MaxValue;
        // Over 240 frames the ball reaches an x between 5 and 5.1 and ends left of 4.5, so it
        // turned back; its height runs from about 1, the ballY ground, to a peak between 2.5 and
        // 3.2.
        for (int i = 0; i < 240; i++)
        {
            Host.Frame();
            maxX = Mathf.Max(maxX, ball.position.x);
            maxY = Mathf.Max(maxY, ball.position.y);
            minY = Mathf.Min(minY, ball.position.y);
        }
        Assert.InRange(maxX, 5f, 5.1f);
        Assert.True(ball.position.x < 4.5f);
        Assert.InRange(maxY, 2.5f, 3.2f);
        Assert.InRange(minY, 0.8f, 1.2f);

        Host.Reset();
        // DodgeGameindex1 set to 7 opens index 7, whose single DodgeGameEnemy2 is tracked for 10
        // s.
        PlayerPrefs.SetInt("DodgeGameindex1", 7);
        Load();
        StartLevel(7);
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<DodgeGameEnemy2>() != null, 2));
        DodgeGameEnemy2 roamer = Object.FindObjectOfType<DodgeGameEnemy2>();
        BoxCollider2D box = roamer.GetComponent<BoxCollider2D>();
        float minX = float.MaxValue;
        maxX = maxY = float.MinValue;
        minY = float.MaxValue;
        bool offAt9 = false;
        // Steps one Host.Dt frame at a time: the bomb's local position stays within about x -4 to
        // 4 and y -2.5 to 2, and its collider is on throughout 6 to 7.5 s and off at some frame
        // between 8.5 and 9.5 s.
        for (float t = 0; t < 10; t += Host.Dt)
        {
            Host.Frame();
            Vector3 p = roamer.transform.localPosition;
            minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
            minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
            if (t > 6 && t < 7.5f) Assert.True(box.enabled);
            if (t > 8.5f && t < 9.5f) offAt9 |= !box.enabled;
        }
        Assert.True(offAt9);
        Assert.InRange(minX, -4.1f, -3.5f);
        Assert.InRange(maxX, 3.9f, 4.1f);
        Assert.InRange(minY, -2.6f, -2.4f);
        Assert.InRange(maxY, 1.9f, 2.1f);
    }

    [Fact]
    public void GetHit_NoLivesLeft_PlayerDiesAndRetryPanelAsksForAd()
    {
        Host.Reset();
        // Ball height -3 puts the ball on the player's row; without the offer the hit goes
        // straight toward the retry panel.
        Load(ball: -3);
        StartLevel(0);
        GameObject player = Player();
        Assert.True(Host.RunUntil(() => Host.Logged("失败"), 8));
        // When 失败 is logged the Life child is hidden, the collider is off and Die plays; the retry
        // panel waits about a second, with no continue panel, and the ad request is logged.
        Assert.False(player.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(player.GetComponent<CircleCollider2D>().enabled);
        Assert.Equal("Die", player.transform.GetChild(0).GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.False(againUI.activeSelf);
        Host.Run(1.1f);
        Assert.True(againUI.activeSelf);
        Assert.False(continueUI.activeSelf);
        Assert.True(Host.Logged("UI_ShowAd: would load and show"));
    }

    [Fact]
    public void Shoot_TapBelowDestroysTarget_TargetLeftTooLongFightsBackAndEndsLevel()
    {
        Host.Reset();
        Load();
        StartLevel(2);
        Assert.True(Host.RunUntil(() => Object.FindObjectsOfType<DodgeGameEnemy3>().Length == 4, 2));
        DodgeGameEnemy3[] targets = Object.FindObjectsOfType<DodgeGameEnemy3>();
        // The target at x 0 is the one from point 0, straight above the player.
        DodgeGameEnemy3 above = targets.Single(t => t.transform.position.x == 0);
        // Pressing below the player at (0, -4) draws the line from the player at (0, -3) up to (0,
        // 1.5), half a unit below the target's centre on row 2, where its 1-by-1 box begins.
        Host.Press(new Vector3(0, -4));
        LineRenderer line = Object.FindObjectsOfType<LineRenderer>().Single();
        Assert.Equal(new Vector3(0, -3), line.GetPosition(0));
        Assert.Equal(new Vector3(0, 1.5f), line.GetPosition(1));
        Host.Release();
        Host.Run(1.1f);
        Assert.True(above == null);
        Assert.True(line == null);

        // A target left alone makes 失败 appear within 4 s and plays FightBack; 0.6 s later the
        // retry panel shows, the ad is logged, the life is gone and timeScale is 0.
        DodgeGameEnemy3 other = targets.First(t => t != null);
        Assert.False(Host.Logged("失败"));
        Assert.True(Host.RunUntil(() => Host.Logged("失败"), 4));
        Assert.Equal("FightBack", other.transform.GetChild(0).GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Host.Run(0.6f);
        Assert.True(againUI.activeSelf);
        Assert.True(Host.Logged("UI_ShowAd: would load and show"));
        Assert.False(Player().transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void Win_TimerRunsOut_ProgressSavedBallExplodesNextUnlocks_PauseRetryReturn()
    {
        Host.Reset();
        Load();
        GameObject ball = StartLevel(0).transform.Find("Enemys").GetChild(0).gameObject;
        Host.Run(2f);
        // The pause button toggles: the first click sets timeScale 0 and the timer text holds
        // through a second of host time, the second click sets it back to 1 and the clock runs on.
        pauseBtn.onClick.Invoke();
        Host.Run(0.2f);
        Assert.Equal(0f, Time.timeScale);
        string frozen = timeText.text;
        Host.Run(1f);
        Assert.Equal(frozen, timeText.text);
        pauseBtn.onClick.Invoke();
        Assert.Equal(1f, Time.timeScale);
        Host.Run(0.3f);
        Assert.True(TimeLeft() < float.Parse(frozen));

        // Once 时间到了 is logged, DodgeGameindex holds 1 and the ball plays Hit; 胜利 follows within 3
        // s, the ball is destroyed and the next panel shows.
        Assert.True(Host.RunUntil(() => Host.Logged("时间到了"), 8));
        Assert.Equal(1, PlayerPrefs.GetInt("DodgeGameindex"));
        Assert.Equal("Hit", ball.transform.GetChild(0).GetComponent<UnityArmatureComponent>().animation.lastAnimationName);
        Assert.True(Host.RunUntil(() => Host.Logged("胜利"), 3));
        Assert.True(ball == null);
        Assert.True(nextUI.activeSelf);

        // Next unlocks index 3 and hides its lock, brings back the level list and removes the
        // finished level from the manager.
        nextBtn.onClick.Invoke();
        Host.Run(0.6f);
        Assert.True(levelBtns[3].interactable);
        Assert.False(levelBtns[3].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(levelBtns[3].transform.parent.gameObject.activeSelf);
        Assert.Equal(0, DodgeManager.Instance.transform.childCount);

        DodgeGameUI before = ui;
        pauseBtn.onClick.Invoke();
        Host.Run(0.2f);
        // Retry reloads DodgeGame: two frames later the old DodgeGameUI is destroyed, ui holds a
        // rebuilt one, and index 3 is still open because the unlock was saved.
        retryBtn.onClick.Invoke();
        Host.Frames(2);
        Assert.Equal("DodgeGame", Host.Scene);
        Assert.True(before == null && ui != null);
        Assert.True(levelBtns[3].interactable);
        pauseBtn.onClick.Invoke();
        Host.Run(0.2f);
        // Return goes to the title scene and leaves timeScale at 1 although the game was paused.
        returnBtn.onClick.Invoke();
        Host.Frame();
        Assert.Equal("寿司游戏入口", Host.Scene);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Continue_FirstLossOffersVideo_AfterVideoCountsDownAndLevelGoesOnWithLives()
    {
        Host.Reset();
        // With the offer on, the first hit opens the continue panel instead of the retry panel.
        Load(ball: -3, continueOffer: true);
        StartLevel(0);
        Assert.True(Host.RunUntil(() => continueUI.activeSelf, 8));
        Assert.False(againUI.activeSelf);
        // Yes calls ShowVideoAD, and while the video is pending the timer text stays the same for
        // a second.
        yesBtn.onClick.Invoke();
        Assert.True(Host.Called("ShowVideoAD"));
        string left = timeText.text;
        Host.Run(1f);
        Assert.Equal(left, timeText.text);

        // AfterVideoBasketBall hides the panel and starts a countdown at 3, which reads 2 after
        // 1.05 s and hides within 3 s more.
        video.AfterVideoBasketBall();
        Assert.False(continueUI.activeSelf);
        Assert.Equal("3", countText.text);
        Host.Run(1.05f);
        Assert.Equal("2", countText.text);
        Assert.True(Host.RunUntil(() => !countText.gameObject.activeSelf, 3));
        GameObject player = Player();
        // After the countdown the player has Life back and the clock runs; the ball hides Life
        // again within 4 s, yet 失败 is logged only once and the collider stays on, so that hit does
        // not end the level.
        Assert.True(player.transform.GetChild(1).gameObject.activeSelf);
        Host.Run(0.5f);
        Assert.True(TimeLeft() < float.Parse(left));
        Assert.True(Host.RunUntil(() => !player.transform.GetChild(1).gameObject.activeSelf, 4));
        Host.Frame();
        Assert.Equal(1, Host.LogCount("失败"));
        Assert.True(player.GetComponent<CircleCollider2D>().enabled);
    }

    [Fact]
    public void Continue_NoOrFailedVideo_ShowsRetryPanel()
    {
        Host.Reset();
        int exits = 0;
        // One handler counts both PillWatchVideoExit and MiniCarExit, so each way into the retry
        // panel below adds 2.
        MessageCenter.MsgHandler exit = e => exits++;
        MessageCenter.AddMsgListener("PillWatchVideoExit", exit);
        MessageCenter.AddMsgListener("MiniCarExit", exit);
        Load(ball: -3, continueOffer: true);
        StartLevel(0);
        Assert.True(Host.RunUntil(() => continueUI.activeSelf, 8));
        noBtn.onClick.Invoke();
        Assert.False(continueUI.activeSelf);
        Assert.True(againUI.activeSelf);
        Assert.Equal(2, exits);

        // Retry reloads the scene; the player is hit again and the offer comes back.
        void Retry()
        {
            // Waiting until the old UI is destroyed, then one frame more, lets the statics point
            // at the rebuilt scene before StartLevel.
            DodgeGameUI before = ui;
            againBtn.onClick.Invoke();
            Assert.True(Host.RunUntil(() => before == null, 3));
            Host.Frame();
            StartLevel(0);
            Assert.True(Host.RunUntil(() => continueUI.activeSelf, 8));
        }
        Retry();
        yesBtn.onClick.Invoke();
        // A failed video also ends at the retry panel, with the second ad request logged and the
        // count at 4.
        video.FailVideoBasketBall();
        Assert.False(continueUI.activeSelf);
        Assert.True(againUI.activeSelf);
        Assert.Equal(2, Host.LogCount("UI_ShowAd: would load and show"));
        Assert.Equal(4, exits);

        // The video fails to load: the Android side shows the load-fail panel and its button is pressed.
        Retry();
        yesBtn.onClick.Invoke();
        // After the load-fail panel's button the retry panel shows and the count reaches 6.
        video.ShowLoadFail();
        ((Button)Host.Get(video, "_showloadfailbtn")).onClick.Invoke();
        Assert.True(againUI.activeSelf);
        Assert.Equal(6, exits);
        // Removed so that later tests no longer call this handler.
        MessageCenter.RemoveMsgListener("PillWatchVideoExit", exit);
        MessageCenter.RemoveMsgListener("MiniCarExit", exit);
    }

    [Fact]
    public void Continue_TargetLevel_VideoGivesTwoLivesThenRetryPanel()
    {
        Host.Reset();
        // DodgeGameindex2 set to 8 opens index 8, a target level, so here the offer comes from a
        // target's fight-back rather than the ball.
        PlayerPrefs.SetInt("DodgeGameindex2", 8);
        Load(continueOffer: true);
        StartLevel(8);
        Assert.True(Host.RunUntil(() => continueUI.activeSelf, 8));
        Host.Run(1.1f);
        // While the offer waits the lost level is already gone from the manager; after the video a
        // level is back, since Player finds one under the manager.
        Assert.Equal(0, DodgeManager.Instance.transform.childCount);
        yesBtn.onClick.Invoke();
        video.AfterVideoBasketBall();
        Assert.True(Host.RunUntil(() => !countText.gameObject.activeSelf, 4));
        GameObject player = Player();
        Assert.True(player.transform.GetChild(1).gameObject.activeSelf);

        const string ad = "UI_ShowAd: would load and show";
        // The ad request shows up within 8 s; a second later Life is gone but the retry panel is
        // not yet shown, and it appears later with two ad lines logged in all.
        Assert.True(Host.RunUntil(() => Host.Logged(ad), 8));
        Host.Run(1f);
        Assert.False(player.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(againUI.activeSelf);
        Assert.True(Host.RunUntil(() => againUI.activeSelf, 8));
        Assert.Equal(2, Host.LogCount(ad));
    }
}
