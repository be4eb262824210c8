/*
 * Drives the game's menu shell in a frame-stepped host. Each test resets the host, registers or
 * runs a builder that assembles a scene's UI by hand, and loads the scene. It then works the UI
 * through button clicks, pointer taps, key presses and simulated seconds. It asserts on active
 * flags, Time.timeScale, audio mute state, the loaded scene, log lines and recorded Android calls.
 * Builders fill serialized private fields by reflection, the way the inspector wires them. Several
 * tests keep AudioManager, VoiceManager and their AudioSources across scene loads, so the order of
 * loads, frames and taps within a test matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The shell (issue 9): pause, end screens, settings, about us, mini-games, more games, pop-ups, like/contact, exit.</summary>
public class ShellTests
{
    /// <summary>
    /// Scene name passed to every Return handler and compared with Host.Scene to confirm the player
    /// went back to the entry scene.
    /// </summary>
    const string Entry = "寿司游戏入口";

    // ---- helpers ----

    /// <summary>Sets a serialized field the way the inspector would.</summary>
    static void Set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);

    /// <summary>A part of a built tree by name, active or not.</summary>
    static T Part<T>(Component root, string name) where T : Component =>
        root.GetComponentsInChildren<T>(true).First(c => c.name == name);
    /// <summary>
    /// Goes through Transform so any named object can be found, and First throws if no object in
    /// the tree has that name.
    /// </summary>
    static GameObject Part(Component root, string name) => Part<Transform>(root, name).gameObject;
    /// <summary>
    /// Invokes the listeners directly, so it skips pointer hit testing and works even for buttons
    /// under inactive parents; a button built without a listener only acts if its owning component
    /// added one.
    /// </summary>
    static void Click(Component root, string button) => Part<Button>(root, button).onClick.Invoke();

    /// <summary>Presses and releases the pointer on a UI object (its RectTransform position is in screen pixels).</summary>
    static void Tap(Component c)
    {
        // One frame with the pointer held, then one with it released, at the object's position;
        // the topmost UI under that point gets the tap, which need not be the object passed in.
        foreach (bool held in new[] { true, false }) { PlayerLoop.SetMouse(c.transform.position, held); Host.Frame(); }
    }

    /// <summary>
    /// Looks at every AudioSource on AudioManager's object; the null-conditional skips sources with
    /// no clip, so they never match.
    /// </summary>
    static bool EffectPlaying(string name) => AudioManager.Instance.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip?.name == name);

    /// <summary>
    /// Counts calls rather than testing for one, so a test can record the count before an action
    /// and compare after it.
    /// </summary>
    static int RateUs(string package) => AndroidJavaObject.calls.Count(c => c.Contains("currentActivity.RateUs(" + package + ")"));

    /// <summary>The voice player the first scene creates; it survives every load.</summary>
    static void Voice() => new GameObject("VoiceManager").AddComponent<VoiceManager>();

    /// <summary>
    /// SetParent with false keeps the local values, so x and y are offsets from the parent and not
    /// world positions.
    /// </summary>
    static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0)
    {
        RectTransform rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rt.SetParent(parent, false);
        rt.localPosition = new Vector3(x, y, 0);
        return rt;
    }

    /// <summary>
    /// Without a click handler the button has no listener; such buttons go into serialized fields,
    /// and the tests expect the owning component to hook them up.
    /// </summary>
    static Button Button(string name, Transform parent, float x, float y, UnityEngine.Events.UnityAction click = null)
    {
        Button b = Host.Button(name, parent);
        b.transform.localPosition = new Vector3(x, y, 0);
        if (click != null) b.onClick.AddListener(click);
        return b;
    }

    // ---- builders ----

    /// <summary>A level's pause menu: the pause button and the hidden menu with Continue, Replay and Return.</summary>
    static void PauseMenu()
    {
        // GameUI.Instance, which the tests use, is this component; the Pause button sits outside
        // objUI so it stays reachable while the menu is hidden.
        GameUI ui = Host.UI<Canvas>("GameUI").gameObject.AddComponent<GameUI>();
        ui.objPauseButton = Button("Pause", ui.transform, 0, 0, ui.Pause).gameObject;
        ui.objUI = Host.UI<Image>("PauseMenu", ui.transform).gameObject;
        // Fills the private _img field with the image named 暂停 inside the menu.
        Set(ui, "_img", Host.UI<Image>("暂停", ui.objUI.transform));
        Button("Continue", ui.objUI.transform, 0, 100, ui.Continue);
        Button("Replay", ui.objUI.transform, 0, 200, ui.Replay);
        // Return takes the scene to load, so it is wrapped in a lambda that passes Entry.
        Button("Return", ui.objUI.transform, 0, 300, () => ui.Return(Entry));
        // The menu starts hidden; the pause test expects Pause to show it and hide the Pause
        // button.
        ui.objUI.SetActive(false);
    }

    /// <summary>SmallGameUI's end screen: hidden panel with particles, success and fail art, Replay and Return.</summary>
    static void EndScreen()
    {
        // Success and fail art are separate objects that both start inactive; the end-screen test
        // expects exactly one of them shown.
        SmallGameUI ui = Host.UI<Canvas>("SmallGameUI").gameObject.AddComponent<SmallGameUI>();
        ui.objUI = Host.UI<Image>("UI", ui.transform).gameObject;
        // The particle system sits inside objUI; the test expects it playing after Success and
        // stopped after Fail.
        ui.ps = Host.Child(ui.objUI, "Particle").AddComponent<ParticleSystem>();
        (ui.success = Host.UI<Image>("Success", ui.objUI.transform).gameObject).SetActive(false);
        (ui.fail = Host.UI<Image>("Fail", ui.objUI.transform).gameObject).SetActive(false);
        ui.img = Host.UI<Image>("Title", ui.objUI.transform);
        // Replay and Return live in objNext and objBack; the test clicks them by name after
        // Success and Fail.
        ui.objNext = Button("Replay", ui.objUI.transform, 0, 100, ui.Replay).gameObject;
        ui.objBack = Button("Return", ui.objUI.transform, 0, 200, () => ui.Return(Entry)).gameObject;
        ui.objUI.SetActive(false);
    }

    /// <summary>SmallGameUI2's end screen: one image that gets the success or the fail sprite.</summary>
    static void EndScreen2()
    {
        // Unlike EndScreen, success and fail are sprites loaded from Resources, and both results
        // share the one image img.
        SmallGameUI2 ui = Host.UI<Canvas>("SmallGameUI2").gameObject.AddComponent<SmallGameUI2>();
        ui.objUI = Host.UI<Image>("UI", ui.transform).gameObject;
        ui.ps = Host.Child(ui.objUI, "Particle").AddComponent<ParticleSystem>();
        // The test compares img.sprite to these fields, so the same loaded sprite objects must be
        // the ones assigned.
        ui.success = Resources.Load<Sprite>("Sprite/成功");
        ui.fail = Resources.Load<Sprite>("Sprite/失败");
        ui.img = Host.UI<Image>("Title", ui.objUI.transform);
        ui.objNext = Button("Replay", ui.objUI.transform, 0, 100, ui.Replay).gameObject;
        ui.objBack = Button("Return", ui.objUI.transform, 0, 200, () => ui.Return(Entry)).gameObject;
        ui.objUI.SetActive(false);
    }

    /// <summary>The entry scene's settings: the Settings button, the mask and the hidden panel (local y 1300) with three toggles and Close.</summary>
    static SpreadUI Settings()
    {
        // Settings builds on its own Canvas, and the test later finds the SpreadUI through
        // FindObjectOfType.
        Transform canvas = Host.UI<Canvas>("Canvas").transform;
        SpreadUI ui = canvas.gameObject.AddComponent<SpreadUI>();
        GameObject mask = Host.UI<Image>("Mask", canvas).gameObject;
        // The mask starts hidden; Show is expected to turn it on and Close to turn it off again.
        Set(ui, "_goMask", mask);
        mask.SetActive(false);
        GameObject panel = Host.UI<Image>("SetPanel", canvas).gameObject;
        // The panel starts at local y 1300; the test expects Show to move it to y 0 within 0.6 s
        // and Close to return it to 1300.
        panel.transform.localPosition = new Vector3(0, 1300, 0);
        // Show and Close take the panel as an argument, so the buttons wrap them in lambdas.
        Button("Settings", canvas, 1800, 1000, () => ui.Show(panel));
        Button("Close", panel.transform, 400, 0, () => ui.Close(panel));
        Toggle Tog(string name, float x, Action click)
        {
            Toggle t = Host.UI<Toggle>(name, panel.transform);
            // Gives the toggle a graphic, which UI raycasting needs for a Tap to reach it.
            t.gameObject.AddComponent<Image>();
            t.transform.localPosition = new Vector3(x, 200, 0);
            // The new value is ignored: every change, on or off, calls the same handler, and the
            // test expects that handler to flip the mute state each time.
            t.onValueChanged.AddListener(v => click());
            return t;
        }
        // The x offsets −200, 0 and 200 keep the three toggles apart so each Tap hits only its
        // own.
        ui.togBGM = Tog("BGM", -200, ui.OnClickBGM);
        ui.togEffect = Tog("Effect", 0, ui.OnClickEffect);
        ui.togVoice = Tog("Voice", 200, ui.OnClickVoice);
        // The panel is hidden only after its toggles and Close are built under it.
        panel.SetActive(false);
        return ui;
    }

    /// <summary>About us: the "关于我们" and "隐私协议" buttons and the two hidden privacy texts with their close buttons.</summary>
    static void AboutUs(UIAboutUsMgr.Language language)
    {
        // IsShowXieYi is set true before the buttons are added.
        UIAboutUsMgr ui = Host.UI<Canvas>("AboutUs").gameObject.AddComponent<UIAboutUsMgr>();
        ui.CurrentLanguage = language;
        ui.IsShowXieYi = true;
        // Both buttons get no listener here, so the test's clicks act only through handlers
        // UIAboutUsMgr attaches itself.
        Button("关于我们", ui.transform, 0, 0);
        Button("隐私协议", ui.transform, 0, 100);
        foreach (string lang in new[] { "Cn", "En" })
        {
            GameObject scroll = Host.UI<Image>("Scroll_" + lang, ui.transform).gameObject;
            // Field names are built from the suffix, giving _goScroll_Cn and _goScroll_En plus
            // matching _btnClose_ fields; a suffix with no such field makes Set throw.
            Set(ui, "_goScroll_" + lang, scroll);
            Set(ui, "_btnClose_" + lang, Button("Close_" + lang, scroll.transform, 300, 300));
            scroll.SetActive(false);
        }
    }

    static void MiniGameMenu()
    {
        UIMiniGameMgr ui = Host.UI<Canvas>("MiniGame").gameObject.AddComponent<UIMiniGameMgr>();
        // The loop runs 1 to 3 inclusive to fill _btnGame1 to _btnGame3, with x at 100, 200 and
        // 300.
        for (int i = 1; i <= 3; i++) Set(ui, "_btnGame" + i, Button("Game" + i, ui.transform, 100 * i, 0));
    }

    /// <summary>The more-games panel: container, group, list item prefab (Name text, Icon image) and Back.</summary>
    static GameObject MorePanel(Transform canvas, UI_More more)
    {
        // The panel sits at (800, 500); its items are built inside the Group under Container.
        UIMoreGamePanelMgr panel = Host.UI<Image>("MoreGamePanel", canvas).gameObject.AddComponent<UIMoreGamePanelMgr>();
        panel.transform.localPosition = new Vector3(800, 500, 0);
        RectTransform container = Rect("Container", panel.transform);
        // The item is turned into a prefab that the panel copies once per game; the test reads
        // each copy's Name text and uses its position for taps.
        GameObject item = PlayerLoop.MakePrefab(new GameObject("MoreGameItem", typeof(RectTransform)));
        item.AddComponent<Image>();
        Host.UI<Text>("Name", item.transform);
        Host.UI<Image>("Icon", item.transform);
        // Container and Group are separate objects; the test reads the list from the child named
        // Group.
        Set(panel, "_container", container.gameObject);
        Set(panel, "_groupContainer", Rect("Group", container).gameObject);
        Set(panel, "_preItem", item);
        Set(panel, "_uiMore", more);
        // Back has no listener here; the test expects clicking it to hide the panel.
        Set(panel, "_btnBack", Button("Back", panel.transform, 700, 300));
        return panel.gameObject;
    }

    /// <summary>The entry scene's more games: UI_More, UIMoreMgr's fan, the strip, the panel and MoreOfUsCanvas with its tip.</summary>
    static void MoreGames()
    {
        // Everything hangs off one canvas that also carries UI_More, so Part can find any piece
        // from the UI_More transform.
        Transform canvas = Host.UI<Canvas>("Canvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        UI_More more = canvas.gameObject.AddComponent<UI_More>();

        // The More button at (100, 900) carries UIMoreMgr, which fans its child items out and
        // back.
        Button fan = Button("More", canvas, 100, 900);
        UIMoreMgr fanMgr = fan.gameObject.AddComponent<UIMoreMgr>();
        // The three fan items are children of More, so before the fan opens they sit on it at
        // scale 0.
        Set(fanMgr, "_Items", Enumerable.Range(0, 3).Select(i => (Transform)Host.Button("Fan" + i, fan.transform).transform).ToArray());
        // Target spots are at y −150, −300 and −450 below More; after the fan opens each item is
        // expected at its spot with scale 1.
        Set(fanMgr, "_trans", Enumerable.Range(0, 3).Select(i => (Transform)Rect("FanPos" + i, fan.transform, 0, -150 * (i + 1))).ToArray());
        // The promo starts at x 300; the test expects anchored x −460 after the fan opens and 300
        // again after it closes.
        Set(fanMgr, "_goMiniGame", Rect("MiniGamePromo", canvas, 300, 900).gameObject);

        // The strip at x 1700 holds three items; the test expects them to rise to anchored y 140,
        // 280 and 420.
        UIMoreGameItemMgr strip = Rect("MoreGameItems", canvas, 1700, 0).gameObject.AddComponent<UIMoreGameItemMgr>();
        Set(strip, "_items", Enumerable.Range(0, 3).Select(i =>
        {
            GameObject it = Rect("Item" + i, strip.transform).gameObject;
            // The Icon must be the first child, since the test reads each item's sprite and taps
            // it through GetChild(0).
            Host.UI<Image>("Icon", it.transform);
            Host.Child(it, "Particle").AddComponent<ParticleSystem>();
            return it;
        }).ToArray());
        Set(strip, "_uiMore", more);
        // The panel starts hidden, and the strip's MorePanelButton opens it.
        GameObject panel = MorePanel(canvas, more);
        panel.SetActive(false);
        Set(strip, "_moreGamePanel", panel);
        Set(strip, "_btnMorePanel", Button("MorePanelButton", canvas, 1700, 900));

        MoreOfUsCanvas moreOfUs = Rect("MoreOfUsCanvas", canvas).gameObject.AddComponent<MoreOfUsCanvas>();
        // The one-time tip starts hidden at (−500, −500) with a Finger image inside, which the
        // test taps to close it early.
        DownTipsForOnce tip = Rect("DownTipsForOnce", moreOfUs.transform, -500, -500).gameObject.AddComponent<DownTipsForOnce>();
        Set(tip, "_imageFinger", Host.UI<Image>("Finger", tip.transform));
        tip.gameObject.SetActive(false);
        Set(moreOfUs, "_goShowOnce", tip.gameObject);
    }

    /// <summary>
    /// The root is a prefab the pop-up code instantiates; the test finds the copy by its name with
    /// "(Clone)" appended.
    /// </summary>
    static GameObject RecommendPrefab()
    {
        GameObject root = Host.Prefab("自动弹出游戏推荐Canvas");
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasScaler>();
        // Reuses the more-games panel builder, with the root's own UI_More as the panel's source
        // of games.
        MorePanel(root.transform, root.AddComponent<UI_More>());
        return root;
    }

    /// <summary>
    /// Like and DontLike are the only listeners the rating pop-up gets; the test expects either to
    /// remove it.
    /// </summary>
    static GameObject RatePrefab()
    {
        GameObject root = Host.Prefab("自动弹出评分Canvas");
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasScaler>();
        RateUsCanvas rate = root.AddComponent<RateUsCanvas>();
        GameObject mask = Host.UI<Image>("Mask", root.transform).gameObject, panel = Host.UI<Image>("RateUsPanel", root.transform).gameObject;
        Button("Like", panel.transform, -100, 0, rate.Like);
        Button("DontLike", panel.transform, 100, 0, rate.DontLike);
        Set(rate, "_goMask", mask);
        Set(rate, "_goRateUsPannel", panel);
        // Mask and panel both start hidden; the test expects the panel shown once the pop-up
        // appears.
        mask.SetActive(false);
        panel.SetActive(false);
        return root;
    }

    static GameObject HintPrefab()
    {
        GameObject root = Host.Prefab("自动弹出小游戏点击提示Canvas");
        root.AddComponent<Canvas>();
        // imageFinger gets the Finger RectTransform made right here under the root.
        root.AddComponent<MiniGameCilckMe>().imageFinger = Rect("Finger", root.transform);
        return root;
    }

    /// <summary>
    /// UI_More sits on its own object, apart from the exit canvas, and is handed to UI_ExitGame
    /// through _uiMore.
    /// </summary>
    static void ExitDialog()
    {
        UI_More more = new GameObject("UI_More").AddComponent<UI_More>();
        UI_ExitGame exit = Host.UI<CanvasScaler>("ExitCanvas").gameObject.AddComponent<UI_ExitGame>();
        exit.objExitUI = Host.UI<Image>("ExitUI", exit.transform).gameObject;
        // _imgs holds one image, the one named 退出游戏.
        Set(exit, "_imgs", new[] { Host.UI<Image>("退出游戏", exit.objExitUI.transform) });
        Set(exit, "_gameIcon", Host.UI<Image>("GameIcon", exit.objExitUI.transform));
        // Go has no listener here; the test expects it to open the game whose icon the dialog
        // shows.
        Set(exit, "_btnGo", Button("Go", exit.objExitUI.transform, 0, 100));
        Set(exit, "_uiMore", more);
        Button("Close", exit.objExitUI.transform, 0, 200, exit.Close);
        Button("Exit", exit.objExitUI.transform, 0, 300, exit.ExitGame);
        // The dialog starts hidden; the test expects Escape to show it.
        exit.objExitUI.SetActive(false);
    }

    // ---- jobs ----

    [Fact]
    public void PauseMenu_PauseStopsTime_ContinueResumes_ReplayReloads_ReturnLoadsGivenScene()
    {
        // Reset clears the host so nothing from an earlier test stays behind.
        Host.Reset();
        int builds = 0;
        // builds counts builder runs; Replay must reload the same scene, which runs the builder
        // again and makes it 2.
        Host.Load("消灭水果", () => { builds++; PauseMenu(); });

        Click(GameUI.Instance, "Pause");
        // Pause is expected to freeze time completely, not only slow it.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameUI.Instance.objUI.activeSelf && !GameUI.Instance.objPauseButton.activeSelf);

        Click(GameUI.Instance, "Continue");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(!GameUI.Instance.objUI.activeSelf && GameUI.Instance.objPauseButton.activeSelf);

        Click(GameUI.Instance, "Pause");
        Click(GameUI.Instance, "Replay");
        // Two frames let the reload finish before the checks.
        Host.Frames(2);
        // Replay must also bring time back to 1, or the reloaded level would stay frozen.
        Assert.True(builds == 2 && Time.timeScale == 1);

        Click(GameUI.Instance, "Pause");
        // Return loads Entry from the paused state, and time must again be 1 afterwards.
        Click(GameUI.Instance, "Return");
        Host.Frame();
        Assert.True(Host.Scene == Entry && Time.timeScale == 1);
    }

    [Fact]
    public void EndScreens_SuccessAndFailShowTheirPanel_ReplayAndReturnLoadTheirScenes()
    {
        // The level scene is rebuilt on each load, so every reload needs a fresh Instance lookup.
        Host.Reset();
        int builds = 0;
        Host.Load("消灭水果", () => { builds++; EndScreen(); });
        SmallGameUI ui = SmallGameUI.Instance;
        ui.Success();
        // Success shows objUI and the success art, starts the particles and plays the 小游戏通关
        // effect.
        Assert.True(ui.objUI.activeSelf && ui.success.activeSelf && !ui.fail.activeSelf && ui.ps.isPlaying && EffectPlaying("小游戏通关"));
        Click(ui, "Replay");
        Host.Frames(2);
        Assert.Equal(2, builds);

        // Replay made a new scene, so the old ui points at a destroyed component and is fetched
        // again.
        ui = SmallGameUI.Instance;
        ui.Fail();
        // Fail plays no particles and plays the 小游戏失败 effect instead.
        Assert.True(ui.objUI.activeSelf && ui.fail.activeSelf && !ui.success.activeSelf && !ui.ps.isPlaying && EffectPlaying("小游戏失败"));
        Click(ui, "Return");
        Host.Frame();
        // Return is also expected to store −1 under the PlayerPrefs key FristRunHuaRongDao.
        Assert.True(Host.Scene == Entry && PlayerPrefs.GetInt("FristRunHuaRongDao") == -1);

        int builds2 = 0;
        // A second scene and counter for SmallGameUI2, whose Success, unlike SmallGameUI's, is
        // checked to stop time.
        Host.Load("小游戏钓鱼", () => { builds2++; EndScreen2(); });
        SmallGameUI2 ui2 = SmallGameUI2.Instance;
        ui2.Success();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(ui2.objUI.activeSelf && ui2.ps.isPlaying && ui2.img.sprite == ui2.success && EffectPlaying("小游戏通关"));
        Click(ui2, "Replay");
        Host.Frames(2);
        // Replay must restore time scale 1 as well as reload.
        Assert.True(builds2 == 2 && Time.timeScale == 1);

        // Fetched again after the reload, as with SmallGameUI.
        ui2 = SmallGameUI2.Instance;
        ui2.Fail();
        // Fail swaps the shared image to the fail sprite and leaves the particles stopped.
        Assert.True(ui2.img.sprite == ui2.fail && !ui2.ps.isPlaying);
        Click(ui2, "Return");
        Host.Frame();
        Assert.True(Host.Scene == Entry && Time.timeScale == 1);
    }

    [Fact]
    public void Settings_ShowSlidesIn_TogglesMuteAndUnmute_CloseSlidesOut_NextStartMatchesAudioManager()
    {
        Host.Reset();
        // VoiceManager must exist before the scene loads so the voice toggle has a source to mute.
        Voice();
        Host.Load(Entry, () => Settings());
        SpreadUI ui = Object.FindObjectOfType<SpreadUI>();
        AudioManager audio = AudioManager.Instance;
        GameObject panel = Part(ui, "SetPanel");
        // A toggle that is on means sound on: all three start on and BGM is not muted.
        Assert.True(ui.togBGM.isOn && ui.togEffect.isOn && ui.togVoice.isOn && !audio.IsMuteBGM());

        Click(ui, "Settings");
        // 0.6 s of simulated time covers the slide-in; position is compared to two decimal places.
        Host.Run(0.6f);
        Assert.True(panel.activeSelf && Part(ui, "Mask").activeSelf);
        Assert.Equal(0f, panel.transform.localPosition.y, 2);

        Tap(ui.togBGM);
        // The first AudioSource on AudioManager's object is the music source the BGM toggle mutes.
        Assert.True(audio.IsMuteBGM() && audio.GetComponent<AudioSource>().mute);
        Tap(ui.togEffect);
        // Effects are muted on their own source, picked out by its clip name 按钮; Single throws
        // unless exactly one source has that clip.
        Assert.True(audio.IsMuteEffect() && audio.GetComponents<AudioSource>().Single(s => s.clip?.name == "按钮").mute);
        AudioSource voice = VoiceManager.Instance.GetComponent<AudioSource>();
        Tap(ui.togVoice);
        Assert.True(audio.IsMuteVoice() && voice.mute);
        // A second tap must unmute, so each toggle change flips the state rather than setting it
        // once.
        Tap(ui.togVoice);
        Assert.False(audio.IsMuteVoice() || voice.mute);

        Click(ui, "Close");
        Host.Run(0.6f);
        // Close slides the panel back to y 1300, then hides it and the mask.
        Assert.Equal(1300f, panel.transform.localPosition.y, 2);
        Assert.False(panel.activeSelf || Part(ui, "Mask").activeSelf);

        // The next scene's panel starts with its toggles on; Start turns them to what AudioManager keeps.
        SceneManager.LoadScene(Entry);
        Host.Frames(2);
        ui = Object.FindObjectOfType<SpreadUI>();
        // BGM and effects were left muted and voice unmuted, so Start must turn the new toggles
        // off, off and on.
        Assert.True(!ui.togBGM.isOn && !ui.togEffect.isOn && ui.togVoice.isOn);
        Assert.True(audio.IsMuteBGM() && audio.IsMuteEffect() && !audio.IsMuteVoice());
    }

    [Fact]
    public void AboutUs_OpensStudioPage_PrivacyShowsInSetLanguage_BothCloseButtonsHideIt()
    {
        Host.Reset();
        // English is chosen before the about-us component is built, so the first privacy click
        // shows the English text.
        Host.Load(Entry, () => AboutUs(UIAboutUsMgr.Language.English));
        UIAboutUsMgr ui = Object.FindObjectOfType<UIAboutUsMgr>();
        GameObject cn = Part(ui, "Scroll_Cn"), en = Part(ui, "Scroll_En");

        Click(ui, "关于我们");
        // The 关于我们 button is expected to log an Application.OpenURL call.
        Assert.True(Host.Logged("Application.OpenURL http://www.studio.example/"));

        Click(ui, "隐私协议");
        // Only the scroll for the current language opens.
        Assert.True(en.activeSelf && !cn.activeSelf);
        Click(ui, "Close_En");
        Assert.False(en.activeSelf);

        // The language is changed at runtime; the next privacy click must follow the new value.
        ui.CurrentLanguage = UIAboutUsMgr.Language.Chinese;
        Click(ui, "隐私协议");
        Assert.True(cn.activeSelf && !en.activeSelf);
        Click(ui, "Close_Cn");
        Assert.False(cn.activeSelf);
    }

    [Fact]
    public void MiniGameMenu_EachButtonLoadsItsGame()
    {
        Host.Reset();
        // OnLoad rebuilds the menu on every Entry load; each loop pass reloads Entry because the
        // previous click left it.
        Host.OnLoad(Entry, MiniGameMenu);
        string[] games = { "寿司迷宫", "HighRisers", "DodgeGame" };
        for (int i = 0; i < 3; i++)
        {
            SceneManager.LoadScene(Entry);
            Host.Frames(2);
            Click(Object.FindObjectOfType<UIMiniGameMgr>(), "Game" + (i + 1));
            Host.Frame();
            // The buttons map in order to 寿司迷宫, HighRisers and DodgeGame.
            Assert.Equal(games[i], Host.Scene);
        }
    }

    [Fact]
    public void MoreGames_FanOutAndBack_StripAndPanelListGames_ClickOpensGame_FirstTimeShowsTip()
    {
        Host.Reset();
        // IsChinese is false here; the panel texts are then expected to equal each game's
        // GlobalName.
        LanguageLocalization.IsChinese = false;
        Voice();
        Host.Load(Entry, MoreGames);
        // The expected games come from the shared config, not from anything the builders set.
        List<SpreadUINode> games = UIMoreGameConfig.Instance.SpreadUIList;
        Transform canvas = Object.FindObjectOfType<UI_More>().transform;

        // UIMoreMgr: the first click fans the items out to their places, the second brings them back.
        Transform F(string name) => Part<Transform>(canvas, name);
        // Keeps the promo's RectTransform to check its anchored x after the fan opens and closes.
        RectTransform promo = (RectTransform)F("MiniGamePromo");
        // The fan starts folded, with its items at scale 0.
        Assert.Equal(Vector3.zero, F("Fan2").localScale);
        Tap(F("More")); // the folded items, at scale 0 over it, do not take the tap
        Host.Run(0.6f);
        // After 0.6 s every item stands at its target spot at full size.
        for (int i = 0; i < 3; i++) Assert.True(F("Fan" + i).localPosition == F("FanPos" + i).localPosition && F("Fan" + i).localScale == Vector3.one);
        Assert.Equal(-460f, promo.anchoredPosition.x, 2);
        // The second click uses Click, not Tap, since the unfolded items now lie over More.
        Click(canvas, "More");
        Host.Run(0.6f);
        // Folding returns items to More's centre at scale 0; Fan1 is checked as a sample.
        Assert.True(F("Fan1").localPosition == Vector3.zero && F("Fan1").localScale == Vector3.zero);
        Assert.Equal(300f, promo.anchoredPosition.x, 2);

        // The strip: three different promoted games rise into place; a click opens that game.
        Host.Run(1.2f);
        // The strip's children are read by index; each is expected to carry a game's Name.
        GameObject[] items = Enumerable.Range(0, 3).Select(i => F("MoreGameItems").GetChild(i).gameObject).ToArray();
        // The three shown games must all differ.
        Assert.Equal(3, items.Select(it => it.name).Distinct().Count());
        for (int i = 0; i < 3; i++)
        {
            // Single throws unless the item's name matches exactly one game in the config.
            SpreadUINode game = games.Single(g => g.Name == items[i].name);
            Assert.Equal(game.Sprite, items[i].transform.GetChild(0).GetComponent<Image>().sprite.name);
            // Items rise to 140, 280 and 420 in order, compared to one decimal place.
            Assert.Equal(140f * (i + 1), items[i].GetComponent<RectTransform>().anchoredPosition.y, 1);
        }
        // Tapping the second item's icon calls RateUs with that game's package and starts its
        // particle system.
        Tap(items[1].transform.GetChild(0));
        Assert.Equal(1, RateUs(games.Single(g => g.Name == items[1].name).Packname));
        Assert.True(items[1].GetComponentInChildren<ParticleSystem>().isPlaying);

        // The panel lists every game; the first open shows the one-time tip, which then opens the game.
        Click(canvas, "MorePanelButton");
        // One frame lets the panel fill its group.
        Host.Frame();
        Transform group = F("Group");
        // The panel lists every configured game, in config order.
        Assert.Equal(games.Select(g => g.Name), Enumerable.Range(0, group.childCount).Select(i => group.GetChild(i).name));
        Assert.Equal(games.Select(g => g.GlobalName), Enumerable.Range(0, group.childCount).Select(i => group.GetChild(i).Find("Name").GetComponent<Text>().text));
        for (int i = 0; i < group.childCount; i++) group.GetChild(i).localPosition = new Vector3(200 * i, 0, 0); // as its layout group places them
        GameObject tip = Part(canvas, "DownTipsForOnce");
        // The count is taken before the tap, so the tip's delay can be seen.
        int opened = RateUs(games[2].Packname);
        Tap(group.GetChild(2));
        Host.Run(1);
        // The first open shows the tip, stores FirstOpenMore as NO and does not open the game yet.
        Assert.True(tip.activeSelf && PlayerPrefs.GetString("FirstOpenMore") == "NO" && RateUs(games[2].Packname) == opened);
        Tap(Part<Image>(tip.transform, "Finger")); // a tap closes the tip before its 4 s and opens the game, once
        // Waiting the full 4 s after the tap must not open the game a second time.
        Host.Run(4);
        Assert.True(!tip.activeSelf && RateUs(games[2].Packname) == opened + 1);

        // Index 3 needs at least four games; with FirstOpenMore stored, the tip stays hidden and
        // the game opens right away.
        opened = RateUs(games[3].Packname);
        Tap(group.GetChild(3));
        Assert.True(!tip.activeSelf && RateUs(games[3].Packname) == opened + 1);
        Click(canvas, "Back");
        // Back hides the whole panel.
        Assert.False(Part(canvas, "MoreGamePanel").activeSelf);
    }

    [Fact]
    public void MoreGamesConfig_EveryStoreShipsItsList_MissingConfigThrows()
    {
        Host.Reset();
        // Every Config value is checked on a fresh config component, so no list read is reused
        // between values.
        foreach (UIMoreGameConfig.Config store in Enum.GetValues(typeof(UIMoreGameConfig.Config)))
        {
            UIMoreGameConfig config = new GameObject("UIMoreGameConfig").AddComponent<UIMoreGameConfig>();
            config.CurrentConfig = store;
            List<SpreadUINode> list = config.SpreadUIList;
            // The store name is the failure message, showing which list is short.
            Assert.True(list.Count >= 3, store.ToString());
            Assert.Equal(list.Count, list.Select(g => g.Name).Distinct().Count());
            // Name, GlobalName, Packname and Sprite must all be non-empty for every entry.
            Assert.All(list, g => Assert.All(new[] { g.Name, g.GlobalName, g.Packname, g.Sprite }, v => Assert.False(string.IsNullOrEmpty(v))));
        }
        // A path with no config must throw, with a message starting 解析出错 text as shown.
        Exception e = Assert.ThrowsAny<Exception>(() => ConfigManagerByJson.AnalysisJson<SpreadUIData>("Config/None/SpreadUIConfig"));
        Assert.StartsWith("JSon解析出错！", e.Message);
    }

    [Fact]
    public void TimedPopups_RecommendAt180WhenPaused_HintAt240InEntry_RateAt360WhenNotifierOpen()
    {
        Host.Reset();
        // The rating prefab is kept so the test can instantiate it again at the end.
        GameObject rate = RatePrefab();
        // All three pop-ups are added as Resources under Prefabs, where the timed pop-up code
        // loads them.
        PlayerLoop.AddResource("Prefabs/自动弹出游戏推荐Canvas", RecommendPrefab());
        PlayerLoop.AddResource("Prefabs/自动弹出评分Canvas", rate);
        PlayerLoop.AddResource("Prefabs/自动弹出小游戏点击提示Canvas", HintPrefab());
        // The maze scene gets the pause menu, since the recommendation waits for a pause.
        Host.OnLoad("寿司迷宫", PauseMenu);
        Voice();
        Host.Load(Entry, () =>
        {
            new GameObject("LoadMoreOfUs").AddComponent<LoadMoreOfUs>();
            // UINotifier sits on the settings panel; the rating pop-up is expected only once that
            // panel opens.
            Part(Settings(), "SetPanel").AddComponent<UINotifier>();
        });
        SceneManager.LoadScene("寿司迷宫");
        // After 200 s without a pause no recommendation has appeared.
        Host.Run(200);
        Assert.Null(GameObject.Find("自动弹出游戏推荐Canvas(Clone)"));

        Click(GameUI.Instance, "Pause");
        // Pausing after the 180 s mark brings up the recommendation within two frames.
        Host.Frames(2);
        GameObject rec = GameObject.Find("自动弹出游戏推荐Canvas(Clone)");
        Assert.NotNull(rec);
        // Its group is expected to hold four items.
        Assert.Equal(4, Part<Transform>(rec.transform, "Group").childCount);
        Click(GameUI.Instance, "Continue");

        Host.Run(50);
        // By about 250 s the hint has not appeared, since it belongs to the entry scene and the
        // player is in a level.
        Assert.Null(Object.FindObjectOfType<MiniGameCilckMe>());
        Click(GameUI.Instance, "Pause");
        Click(GameUI.Instance, "Return");
        Host.Frames(2);
        // Returning to Entry after the 240 s mark shows the hint.
        Assert.NotNull(Object.FindObjectOfType<MiniGameCilckMe>());

        Host.Run(115);
        Assert.Null(Object.FindObjectOfType<MiniGameCilckMe>());
        // At about 365 s the hint is gone and the rating has not shown, since the settings panel
        // is still closed.
        Assert.Null(Object.FindObjectOfType<RateUsCanvas>());
        Click(Object.FindObjectOfType<SpreadUI>(), "Settings");
        Host.Frames(2);
        RateUsCanvas shown = Object.FindObjectOfType<RateUsCanvas>();
        // Opening Settings brings up the rating pop-up with its panel active.
        Assert.True(Part(shown, "RateUsPanel").activeSelf);
        Click(shown, "Like");
        Host.Frame();
        // Like calls RateMe on the Android side and removes the pop-up.
        Assert.True(Host.Called("currentActivity.RateMe()"));
        Assert.Null(Object.FindObjectOfType<RateUsCanvas>());

        // A second copy is made by hand to check DontLike.
        Object.Instantiate(rate);
        Host.Frame();
        Click(Object.FindObjectOfType<RateUsCanvas>(), "DontLike");
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<RateUsCanvas>());
        // DontLike removes the pop-up without calling RateMe, so there is still exactly one RateMe
        // call.
        Assert.Single(AndroidJavaObject.calls, c => c.Contains("RateMe"));
    }

    [Fact]
    public void LikeAndContact_ReachTheAndroidSide()
    {
        Host.Reset();
        Host.Load(Entry, () =>
        {
            UI_LikeUs like = Host.UI<Canvas>("LikeUs").gameObject.AddComponent<UI_LikeUs>();
            Button("Like", like.transform, 0, 0, like.LikeUs);
            UI_ContactUs contact = Host.UI<Canvas>("ContactUs").gameObject.AddComponent<UI_ContactUs>();
            Button("Email", contact.transform, 0, 0, contact.SendEmail);
            Button("QQ", contact.transform, 0, 100, contact.SendQQ);
        });
        Click(Object.FindObjectOfType<UI_LikeUs>(), "Like");
        Click(Object.FindObjectOfType<UI_ContactUs>(), "Email");
        Click(Object.FindObjectOfType<UI_ContactUs>(), "QQ");
        // Each button must reach its Android method; the QQ call passes 123456789 as its argument.
        Assert.True(Host.Called("currentActivity.RateMe()"));
        Assert.True(Host.Called("currentActivity.SendEmail()"));
        Assert.True(Host.Called("currentActivity.SendQQMsg(123456789)"));
    }

    [Fact]
    public void ExitDialog_EscapeShowsRandomGameAndStopsTime_GoOpensIt_CloseResumes_ExitQuits()
    {
        Host.Reset();
        Host.Load(Entry, ExitDialog);
        UI_ExitGame exit = UI_ExitGame.Instance;

        // Escape shows the exit dialog and stops time.
        PlayerLoop.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(exit.objExitUI.activeSelf && Time.timeScale == 0);
        // Close hides it and brings time back to 1.
        Click(exit, "Close");
        Assert.True(!exit.objExitUI.activeSelf && Time.timeScale == 1);

        PlayerLoop.PressKey(KeyCode.Escape);
        Host.Frame();
        // The shown icon's sprite name picks the game; Single throws unless exactly one game uses
        // it.
        string icon = Part<Image>(exit, "GameIcon").sprite.name;
        SpreadUINode game = UIMoreGameConfig.Instance.SpreadUIList.Single(g => g.Sprite == icon);
        Click(exit, "Go");
        // Go opens the shown game through RateUs with its package.
        Assert.Equal(1, RateUs(game.Packname));
        Click(exit, "Exit");
        // Exit quits the application.
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void Language_EnglishAndChineseReloadTheScene_ShowTheirItems_EnglishMutesVoices()
    {
        Host.Reset();
        Voice();
        // Chinese is set before the first load, so the CN toggle is on at start.
        LanguageLocalization.SetLanguage("Chinese");
        Sprite cnLogo = new Sprite(), engLogo = new Sprite();
        // Logo sprites are added under the CN and ENG folders that UI_LanguageMgr loads from.
        PlayerLoop.AddResource("LanguageLocalization/Sprites/CNSprite/UI/Logo", cnLogo);
        PlayerLoop.AddResource("LanguageLocalization/Sprites/ENGSprite/UI/Logo", engLogo);
        Host.OnLoad(Entry, () =>
        {
            Transform canvas = Host.UI<Canvas>("Language").transform;
            UI_LanguageMgr ui = canvas.gameObject.AddComponent<UI_LanguageMgr>();
            Set(ui, "_imgs", new[] { Host.UI<Image>("Logo", canvas) });
            // Each pair gives a toggle name, its x and the handler; names become the fields _togCN
            // and _togENG.
            foreach ((string name, float x, Action set) in new (string, float, Action)[] { ("CN", 0, ui.SetChinese), ("ENG", 200, ui.SetEnglish) })
            {
                Toggle t = Host.UI<Toggle>(name, canvas);
                t.gameObject.AddComponent<Image>();
                t.transform.localPosition = new Vector3(x, 500, 0);
                // Both toggles start off, so the one found on after loading shows the choice
                // UI_LanguageMgr made.
                t.isOn = false;
                t.onValueChanged.AddListener(v => set());
                Set(ui, "_tog" + name, t);
            }
            EntranceItemLangMgr items = Host.Obj("LangItems").AddComponent<EntranceItemLangMgr>();
            items.CNItems = new[] { Host.Obj("CNTitle") };
            items.ENGItems = new[] { Host.Obj("ENGTitle") };
        });
        SceneManager.LoadScene(Entry);
        Host.Frames(2);
        AudioSource voice = VoiceManager.Instance.GetComponent<AudioSource>();
        UI_LanguageMgr mgr = Object.FindObjectOfType<UI_LanguageMgr>();
        // GameObject.Find skips inactive objects, so a null result means the ENG title is hidden.
        Assert.True(Part<Toggle>(mgr, "CN").isOn && !voice.mute && GameObject.Find("ENGTitle") == null);
        Assert.Same(cnLogo, Part<Image>(mgr, "Logo").sprite);

        // Choosing English reloads the scene, so the manager is fetched again.
        Tap(Part<Toggle>(mgr, "ENG"));
        Host.Frame();
        mgr = Object.FindObjectOfType<UI_LanguageMgr>();
        Assert.False(LanguageLocalization.IsChinese);
        // English also mutes the voice source, which survives the reload.
        Assert.True(Part<Toggle>(mgr, "ENG").isOn && voice.mute && GameObject.Find("CNTitle") == null);
        Assert.Same(engLogo, Part<Image>(mgr, "Logo").sprite);
        // In English the key comes back as is; in Chinese it maps to 时间.
        Assert.Equal("Time", LanguageLocalization.GetLanguage("Time"));

        Tap(Part<Toggle>(mgr, "CN"));
        Host.Frame();
        Assert.True(LanguageLocalization.IsChinese && !voice.mute && GameObject.Find("ENGTitle") == null);
        Assert.Equal("时间", LanguageLocalization.GetLanguage("Time"));
    }

    [Fact]
    public void Analytics_StartsOnceWithKeyAndChannel_LevelStartAndFinish_PauseResumeQuit()
    {
        Host.Reset();
        // end is captured from the level builder so the test can enable it later.
        GameObject end = null;
        Host.OnLoad(Entry, () =>
        {
            UI_Umeng umeng = Host.Obj("Umeng").AddComponent<UI_Umeng>();
            (umeng.umengId, umeng.channelName) = ("appkey", "channel");
            Host.Obj("UmengLifeCycle").AddComponent<UmengAndroidLifeCycleCallBack>();
        });
        Host.OnLoad("DodgeGame", () =>
        {
            Host.Obj("StartLevel").AddComponent<UI_UmentStartLevel>().levelName = "DodgeGame";
            end = Host.Obj("EndPanel");
            end.AddComponent<UI_UmengEndLevel>().levelName = "DodgeGame";
            // The end panel starts inactive; the finish event is expected only when it becomes
            // active.
            end.SetActive(false);
        });
        SceneManager.LoadScene(Entry);
        Host.Frames(2);
        // Loading Entry starts the session with the set key and channel.
        Assert.True(Host.Logged("Umeng: start appkey channel"));

        SceneManager.LoadScene("DodgeGame");
        Host.Frames(2);
        // Starting the level logs its start, and no finish is logged yet.
        Assert.True(Host.Logged("Umeng: start level DodgeGame") && !Host.Logged("finish level"));
        end.SetActive(true);
        Host.Frame();
        // Enabling the end panel logs the finish for DodgeGame.
        Assert.True(Host.Logged("Umeng: finish level DodgeGame"));

        // Both are kept; the next entry scene's copy of UI_Umeng goes and the session is not started again.
        SceneManager.LoadScene(Entry);
        Host.Frames(2);
        // After a second Entry load only one UI_Umeng remains.
        Assert.Single(Object.FindObjectsOfType<UI_Umeng>());
        // The session start is logged once across both Entry loads.
        Assert.Equal(1, Host.LogCount("Umeng: start appkey"));
        PlayerLoop.Pause(true);
        // A pause then a resume is expected to log both, and quitting to log the process end.
        PlayerLoop.Pause(false);
        Application.Quit();
        Assert.True(Host.Logged("Umeng: pause") && Host.Logged("Umeng: resume") && Host.Logged("Umeng: kill process"));
    }

    [Fact]
    public void Entry_EachGuiButtonLoadsItsScene_PressOutsideLoadsNothing()
    {
        Host.Reset();
        // This test uses the scene named Entry, not the Entry constant.
        Host.OnLoad("Entry", () => Host.Obj("Entry").AddComponent<Entry>());
        // Each case gives a pointer x, a GUI y measured from the top, and the scene expected
        // afterwards.
        foreach ((float x, float guiY, string scene) in new[] { (100f, 150f, "Entry"), (400f, 150f, "AnalyticsEntry"), (400f, 350f, "PushDemo") })
        {
            // Each case reloads Entry first, so a case expecting Entry passes only if the press
            // loads no other scene.
            SceneManager.LoadScene("Entry");
            Host.Frames(2);
            // GUI y grows downward from the top and pointer y grows upward from the bottom, so
            // Screen.height minus guiY turns one into the other.
            PlayerLoop.SetMouse(new Vector3(x, Screen.height - guiY), true);
            Host.Frame();
            PlayerLoop.SetMouse(new Vector3(x, Screen.height - guiY), false);
            Host.Frame();
            Assert.Equal(scene, Host.Scene);
        }
    }
}
