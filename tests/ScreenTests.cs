/*
 * Exercises popups, analytics progression events, touch input and several screen helpers by
 * driving the game through the Play and EngineHost helpers. Each test begins from fresh save data
 * with Play.NewData and usually starts a level with Play.Start. It then advances single frames or
 * simulated seconds with EngineHost.Frame and EngineHost.Run and checks which objects are shown,
 * the recorded event lists or the captured log text. A popup's Hide is always followed by a frame
 * before its absence is checked, because the object only disappears once a frame has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

public class ScreenTests
{
    // ---- Popups ----

    [Fact]
    public void CrazyModeViewShowsOneButtonOrAYesCancelPairWithTheirTexts()
    {
        // Fresh save data, then a running level: most tests below repeat this setup, and
        // Play.NewData comes first so Play.Start reads the new data.
        Play.NewData();
        Play.Start();
        // With the second argument true the popup uses its one-button layout, so only Close and
        // Yes are visible and the Yes2/Cancel2 pair stays hidden.
        CrazyModeView.Show(null, true, "Play crazy mode?");
        var view = CrazyModeView.instance;
        Assert.True(Play.Shown("Close"));
        Assert.True(Play.Shown("Yes"));
        Assert.False(Play.Shown("Yes2"));
        Assert.False(Play.Shown("Cancel2"));
        Assert.Equal("Play crazy mode?", view.descriptionText.text);

        // A second Show while the popup exists reuses the same instance and switches it to the
        // Yes2/Cancel2 pair, writing the custom button texts into that pair.
        CrazyModeView.Show(null, false, "Leave?", "Sure", "Later", false);
        Assert.Same(view, CrazyModeView.instance);
        Assert.False(Play.Shown("Close"));
        Assert.False(Play.Shown("Yes"));
        Assert.True(Play.Shown("Yes2"));
        Assert.True(Play.Shown("Cancel2"));
        Assert.Equal("Leave?", view.descriptionText.text);
        Assert.Equal("Sure", view.yes02Text.text);
        Assert.Equal("Later", view.cancel02Text.text);
    }

    [Fact]
    public void CrazyModeViewOkRunsTheCallbackAndHideDestroysIt()
    {
        Play.NewData();
        Play.Start();
        int called = 0;
        // Tapping Yes runs the callback exactly once but does not close the popup; the clone is
        // still shown afterwards.
        CrazyModeView.Show(() => called++, false, "Play crazy mode?");
        Play.Tap("Yes");
        Assert.Equal(1, called);
        Assert.True(Play.Shown("CrazyModeView(Clone)"));

        // Hide alone is not enough for the checks: the clone is gone only after the following
        // frame, and the static instance is null by then.
        CrazyModeView.Hide();
        EngineHost.Frame();
        Assert.False(Play.Shown("CrazyModeView(Clone)"));
        // The == comparison goes through Unity's overloaded equality, which also treats a
        // destroyed object as null, where Assert.Null would not.
        Assert.True(CrazyModeView.instance == null);

        // After a Hide, a later Show builds a fresh popup instead of failing on the cleared
        // instance.
        CrazyModeView.Show(null, false, "Again?");
        Assert.True(Play.Shown("CrazyModeView(Clone)"));
    }

    [Fact]
    public void TheRetryViewPausesTheGameIgnoresASecondShowAndClosesOnItsButton()
    {
        Play.NewData();
        Play.Start();
        // Showing the retry view sets Time.timeScale to 0; the second Show while it is open must
        // not stack another view, so one Close tap closes it.
        RetryCountView.Show(() => { });
        Assert.Equal(0f, Time.timeScale);
        RetryCountView.Show(() => { });

        Play.Tap("Close");
        EngineHost.Frame();
        Assert.False(Play.Shown("RetryCountView(Clone)"));
        // Closing through the button also clears the open state and puts timeScale back to 1.
        Assert.False(RetryCountView.IsOpening());
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheRetryViewClosesItselfAfterTheAutoCloseTimeOfRealTime()
    {
        Play.NewData();
        Play.Start();
        // A 3 second auto-close time gives round numbers: after 1.5 s the progress bar should be
        // near 1.5 / 3 = 0.5.
        OrangeLogicManager.Instance.AutoCloseRetryTime = 3;
        RetryCountView.Show(() => { });
        float gameTime = Time.time;
        var bar = Play.Find("RetryCountView(Clone)").transform.Find("Progress").GetComponent<Image>();

        EngineHost.Run(1.5f);
        Assert.InRange(bar.fillAmount, 0.45f, 0.55f);
        // 1.5 + 1.4 = 2.9 s, still under 3, so the view stays open. Time.time has not moved
        // because timeScale is 0, which shows the countdown runs on real time.
        EngineHost.Run(1.4f);
        Assert.True(RetryCountView.IsOpening());
        Assert.Equal(gameTime, Time.time);

        // 2.9 + 0.2 = 3.1 s passes the 3 second limit, so the view closes itself and restores
        // timeScale 1.
        EngineHost.Run(0.2f);
        Assert.False(RetryCountView.IsOpening());
        Assert.False(Play.Shown("RetryCountView(Clone)"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheLoadingViewAddsADotEachSecondAndWrapsToOne()
    {
        Play.NewData();
        // The loading view needs no running level, so Play.Start is skipped.
        LoadingView.Show();
        var text = Play.Find("LoadingView(Clone)").GetComponentInChildren<Text>();
        // Traced from the asserts: two dots at 0 s, one more each second up to six dots at 4.5 s,
        // then at 5.5 s it wraps to one dot and at 6.5 s shows two.
        Assert.Equal("Loading..", text.text);
        EngineHost.Run(1.5f);
        Assert.Equal("Loading...", text.text);
        EngineHost.Run(3);
        Assert.Equal("Loading......", text.text);
        EngineHost.Run(1);
        Assert.Equal("Loading.", text.text);
        EngineHost.Run(1);
        Assert.Equal("Loading..", text.text);

        LoadingView.Hide();
        EngineHost.Frame();
        Assert.False(Play.Shown("LoadingView(Clone)"));
    }

    [Fact]
    public void TheHeartOverlayIsShownOnceAndAShowAfterHideMakesANewOne()
    {
        Play.NewData();
        Play.Start();
        DecreaseHeartAni.Show();
        var first = Play.Find("DecreaseHeartAni(Clone)");
        // The second Show while one overlay exists must not add another, since a single Hide
        // afterwards leaves nothing shown.
        DecreaseHeartAni.Show();
        DecreaseHeartAni.Hide();
        EngineHost.Frame();
        Assert.False(Play.Shown("DecreaseHeartAni(Clone)"));

        // After a Hide, Show creates a new object, which NotSame confirms against the first one.
        DecreaseHeartAni.Show();
        var second = Play.Find("DecreaseHeartAni(Clone)");
        Assert.NotNull(second);
        Assert.NotSame(first, second);
    }

    [Fact]
    public void TheReviewViewSetsItsCloseButtonAndClosesOnIt()
    {
        Play.NewData();
        Play.Start();
        ReviewView.Show(true);
        Assert.True(Play.Shown("Close"));
        // Show on an open review view only toggles its Close button; the view itself stays up.
        ReviewView.Show(false);
        Assert.False(Play.Shown("Close"));
        Assert.True(Play.Shown("ReviewView(Clone)"));

        ReviewView.Show(true);
        Play.Tap("Close");
        EngineHost.Frame();
        Assert.False(Play.Shown("ReviewView(Clone)"));
    }

    // ---- Analytics, Adjust and the cross bridge ----

    static List<string> Progression => GameAnalyticsSDK.GameAnalytics.Events.Where(e => e.StartsWith("Progression")).ToList();

    /// <summary>
    /// Plays a losing sequence on the Level3 scene: water, then lightning after 2.5 s, then
    /// declines with NoThanks after 5 s and waits 3 s. The timings leave each step's effects room
    /// to finish before the next tap.
    /// </summary>
    static void LoseLevel3AndRestart()
    {
        Play.Tap("WaterButton");
        EngineHost.Run(2.5f);
        Play.Tap("LightningButton");
        EngineHost.Run(5);
        Play.Tap("NoThanks");
        EngineHost.Run(3);
    }

    [Fact]
    public void ProgressionEventsNameTheLevelFromOne()
    {
        Play.NewData();
        Play.Start("Level1");
        Play.Tap("FireButton");
        EngineHost.Run(8);
        // Level numbers follow the player's progress and start from 1; one tap wins Level1 and 8 s
        // covers its completion and the next level's start.
        Assert.Equal(new[] { "Progression Start Level 1", "Progression Complete Level 1", "Progression Start Level 2" }, Progression);
    }

    [Fact]
    public void EveryLossSendsAFailButALevelStartGoesOnlyOnceEvenAfterARelaunch()
    {
        var dir = Play.NewData();
        Play.Start("Level3");
        // Starting the Level3 scene on fresh data still reports "Level 1", so the number comes
        // from progress rather than from the scene name.
        LoseLevel3AndRestart();
        LoseLevel3AndRestart();
        // Each of the two losses adds a fail event, while the start event appears only once
        // although the level is played twice.
        Assert.Equal(new[] { "Progression Start Level 1", "Progression Fail Level 1", "Progression Fail Level 1" }, Progression);

        // Relaunching on the same save directory and starting again sends no new progression
        // event, so the already-sent start is remembered across launches.
        Play.Launch(dir);
        Play.Start("Level3");
        Assert.Empty(Progression);
    }

    /// <summary>D wins at once and A goes back a level, so level 1 is completed twice.</summary>
    [Fact]
    public void ALevelCompletedAgainSendsNoSecondCompleteOrStart()
    {
        Play.NewData();
        Play.Start();
        EngineHost.Press(KeyCode.D);
        EngineHost.Run(3);
        EngineHost.Press(KeyCode.A);
        EngineHost.Run(3);
        EngineHost.Press(KeyCode.D);
        EngineHost.Run(3);
        // The list holds four distinct entries and no repeats, although level 1 is completed
        // twice.
        Assert.Equal(1, Play.Data.level);
        Assert.Equal(new[] { "Progression Start Level 1", "Progression Complete Level 1", "Progression Start Level 2", "Progression Complete Level 2" },
            Progression);
    }

    [Fact]
    public void QuittingEndsTheAnalyticsSession()
    {
        Play.NewData();
        Play.Start();
        // EndSession must not be sent while the game runs; quitting adds it as the last event.
        Assert.DoesNotContain("EndSession", GameAnalyticsSDK.GameAnalytics.Events);
        EngineHost.Quit();
        Assert.Equal("EndSession", GameAnalyticsSDK.GameAnalytics.Events.Last());
    }

    [Fact]
    public void TheAdjustRecordCopiesEveryAttributionField()
    {
        var record = new GarvotroAdjustAttribution(new com.adjust.sdk.AdjustAttribution
        {
            trackerToken = "token", adgroup = "group", creative = "creative", adid = "ad id",
            clickLabel = "label", network = "network", trackerName = "tracker",
        });
        // Every field of the Adjust attribution is checked, in the same order as the initializer,
        // against its copy on the record.
        Assert.Equal(new[] { "token", "group", "creative", "ad id", "label", "network", "tracker" },
            new[] { record.trackerToken, record.adgroup, record.creative, record.adid, record.clickLabel, record.network, record.trackerName });
    }

    [Fact]
    public void TheCrossBridgeHandsTheUrlToTheAndroidBridge()
    {
        // Play.Log captures the log written during the call; the bridge call appears as an Android
        // call line with the class path and both arguments.
        var log = Play.Log(() => GarvoTroCrossBridge.getInstance().SendUrl2Adjust("https://example.org/a", "Shop"));
        Assert.Contains("[Android] com.garvotro.unitycrossbridge.UnityCrossBridge.SendUrl2Adjust(https://example.org/a, Shop)", log);
    }

    // ---- Touch input ----

    static List<string> ListenToTouches()
    {
        // Subscribes to the four touch events and records each as its phase label plus the
        // position, so the test can compare order and values as strings.
        var heard = new List<string>();
        var input = Play.Get<InputController>();
        input.onTouchStarted.AddListener(p => heard.Add("started " + p));
        input.onTouchMove.AddListener(p => heard.Add("moved " + p));
        input.onTouchStationary.AddListener(p => heard.Add("stationary " + p));
        input.onTouchEnded.AddListener(p => heard.Add("ended " + p));
        return heard;
    }

    [Fact]
    public void OneTouchRaisesTheEventOfItsPhaseWithItsPosition()
    {
        Play.NewData();
        Play.Start();
        var heard = ListenToTouches();
        EngineHost.Touch(TouchPhase.Began, new Vector2(100, 200));
        EngineHost.Touch(TouchPhase.Moved, new Vector2(150, 250));
        EngineHost.Touch(TouchPhase.Stationary, new Vector2(150, 250));
        // Each phase raises only its own event, and the reported position is the touch's Vector2
        // widened to a Vector3 with z 0, for example (100, 200) becomes (100, 200, 0).
        EngineHost.Touch(TouchPhase.Ended, new Vector2(300, 400));
        Assert.Equal(new[]
        {
            "started " + new Vector3(100, 200), "moved " + new Vector3(150, 250),
            "stationary " + new Vector3(150, 250), "ended " + new Vector3(300, 400),
        }, heard);
    }

    [Fact]
    public void TwoTouchesOrACanceledTouchRaiseNothing()
    {
        Play.NewData();
        Play.Start();
        var heard = ListenToTouches();
        // A canceled touch maps to no event.
        EngineHost.Touch(TouchPhase.Canceled, new Vector2(100, 200));
        // Adding a second entry to Input.touches makes the next Began arrive with two touches at
        // once, which also must raise nothing.
        Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(50, 50) });
        EngineHost.Touch(TouchPhase.Began, new Vector2(100, 200));
        Assert.Empty(heard);
    }

    // ---- Screen helpers ----

    [Fact]
    public void TheFadeImageClearsAtStartAndTurnsOpaqueWhenTheLevelCompletes()
    {
        Play.NewData();
        // The scene is loaded directly and one frame run, so the fade image can be checked from
        // its very first visible state.
        EngineHost.LoadScene(1);
        EngineHost.Frame();
        var fade = Play.Find("Fade").GetComponent<Image>();
        Assert.Equal(1f, fade.color.a);
        EngineHost.Run(0.5f);
        // From fully opaque at 0 s, the alpha is part way down at 0.5 s and fully clear by 1.5 s.
        Assert.InRange(fade.color.a, 0.1f, 0.9f);
        EngineHost.Run(1);
        Assert.Equal(0f, fade.color.a);

        Play.Get<GameController>().CompleteGame();
        // After CompleteGame the fade turns back to fully opaque within 1.1 s.
        EngineHost.Run(1.1f);
        Assert.Equal(1f, fade.color.a);
    }

    [Fact]
    public void TheCutOutMaskRendersANewMaterialWithTheStencilTestNotEqual()
    {
        Play.NewData();
        Play.Start();
        var mask = (CutOutMask)Play.Get<UIController>().cutoutImage;
        // The stencil compare on the rendering material is NotEqual, while the base material keeps
        // 0, so the cut-out only changes what gets drawn.
        var rendered = mask.materialForRendering;
        Assert.Equal((int)CompareFunction.NotEqual, rendered.GetInt("_StencilComp"));
        // Each read of materialForRendering returns a new material object, not a cached one.
        Assert.NotSame(rendered, mask.materialForRendering);
        Assert.Equal(0, mask.material.GetInt("_StencilComp"));
    }

    [Fact]
    public void ChangeRenderModeSwitchesBlendDepthKeywordsAndQueueTogether()
    {
        Play.NewData();
        Play.Start();
        var controller = Play.Get<MaterialController>();
        var material = new Material(Shader.Find("Standard"));
        // Packs source blend, destination blend, depth write, the three alpha keywords and the
        // render queue into one string so that each mode is checked with one comparison.
        string State() => string.Join(" ", material.GetInt("_SrcBlend"), material.GetInt("_DstBlend"), material.GetInt("_ZWrite"),
            material.IsKeywordEnabled("_ALPHATEST_ON"), material.IsKeywordEnabled("_ALPHABLEND_ON"),
            material.IsKeywordEnabled("_ALPHAPREMULTIPLY_ON"), material.renderQueue);
        int one = (int)BlendMode.One, zero = (int)BlendMode.Zero, srcAlpha = (int)BlendMode.SrcAlpha, oneMinus = (int)BlendMode.OneMinusSrcAlpha;

        controller.ChangeRenderMode(material, MaterialController.BlendMode.Cutout);
        // Cutout keeps opaque blending with depth write and the alpha-test keyword, on queue 2450,
        // Unity's alpha-test queue.
        Assert.Equal($"{one} {zero} 1 True False False 2450", State());
        controller.ChangeRenderMode(material, MaterialController.BlendMode.Fade);
        // Fade and Transparent both turn depth write off and use queue 3000; they differ in source
        // blend and in which keyword is on.
        Assert.Equal($"{srcAlpha} {oneMinus} 0 False True False 3000", State());
        controller.ChangeRenderMode(material, MaterialController.BlendMode.Transparent);
        Assert.Equal($"{one} {oneMinus} 0 False False True 3000", State());
        controller.ChangeRenderMode(material, MaterialController.BlendMode.Opaque);
        // Opaque switches every keyword off and sets the queue to -1, which makes the material use
        // its shader's own queue.
        Assert.Equal($"{one} {zero} 1 False False False -1", State());
    }

    [Fact]
    public void TheCameraGetsADepthTexture()
    {
        Play.NewData();
        Play.Start();
        Assert.Equal(DepthTextureMode.Depth, Camera.main.depthTextureMode);
    }

    [Fact]
    public void ACameraDepthModeAlreadySetIsKept()
    {
        Play.NewData();
        EngineHost.LoadScene(1);
        // The depth mode is set before the first frame runs, so startup must leave an existing
        // non-default mode as it is.
        Camera.main.depthTextureMode = DepthTextureMode.DepthNormals;
        EngineHost.Frame();
        Assert.Equal(DepthTextureMode.DepthNormals, Camera.main.depthTextureMode);
    }

    [Fact]
    public void TheGameRunsAtSixtyFramesASecondWithoutVSync()
    {
        Play.NewData();
        // vSync is switched on before start so the test proves startup turns it off rather than
        // finding it already off.
        QualitySettings.vSyncCount = 1;
        Play.Start();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(0, QualitySettings.vSyncCount);
    }

    /// <summary>
    /// Turn between two angles mapped into 0..360: from 359 to 2 gives (-357 % 360 + 360) % 360 =
    /// 3, so wrap-around past 0 still counts as a small forward turn.
    /// </summary>
    static float Turned(float from, float to) => ((to - from) % 360 + 360) % 360;

    [Fact]
    public void TheCursorTurnsEachFrameAndTheBlackHoleEachSecond()
    {
        Play.NewData();
        Play.Start("Level6");
        var cursor = Play.Find("Cursor").transform;
        float before = cursor.localEulerAngles.z;
        EngineHost.Frame();
        // The cursor turns 3 degrees per frame, checked to two decimal places.
        Assert.Equal(3f, Turned(before, cursor.localEulerAngles.z), 2);

        Play.Tap("BlackholeButton");
        // Waits 2 s after the tap before measuring, then expects the hole to turn 5 degrees in the
        // next second.
        EngineHost.Run(2);
        var hole = Play.Find("Hole").transform;
        before = hole.eulerAngles.z;
        EngineHost.Run(1);
        Assert.Equal(5f, Turned(before, hole.eulerAngles.z), 2);
    }

    [Fact]
    public void AWinBurstsCoinsThatFlyToTheMoneyIconAndThenClearTheirListeners()
    {
        Play.NewData();
        Play.Start("Level1");
        var coins = Play.Get<MoneyParticle>();
        int arrived = 0;
        coins.onPartcileArrived.AddListener(() => arrived++);
        Play.Tap("FireButton");
        // 3.1 s after the winning tap the win screen is up and 12 coin particles are in flight.
        EngineHost.Run(3.1f);
        Assert.True(Play.Shown("WinScreen"));
        Assert.Equal(12, coins.activeParticles);

        // 1.5 s later every coin has arrived: each raised the arrival event once, was deactivated
        // and sits on the money icon.
        EngineHost.Run(1.5f);
        Assert.Equal(0, coins.activeParticles);
        Assert.Equal(12, arrived);
        var particles = coins.GetComponentsInChildren<Transform>(true).Where(t => t.name == "Particle").ToArray();
        Assert.Equal(12, particles.Length);
        Assert.All(particles, p => Assert.False(p.gameObject.activeSelf));
        Assert.All(particles, p => Assert.True(Vector3.Distance(p.position, Play.Find("MoneyIcon").transform.position) < 0.01f));
        // Invoking the event by hand leaves the count at 12, so the coins' arrival clears its
        // listeners.
        coins.onPartcileArrived.Invoke();
        Assert.Equal(12, arrived);

        // A later burst of 4 reuses the pooled particles, so the total number of Particle objects
        // stays 12.
        coins.burst(4, Vector2.zero);
        EngineHost.Run(1.5f);
        Assert.Equal(12, coins.GetComponentsInChildren<Transform>(true).Count(t => t.name == "Particle"));
    }

    [Fact]
    public void TheTestScriptPlaysSixClipsOneFrameApartOnNewChannels()
    {
        Play.NewData();
        Play.Start();
        var sound = Play.Get<SoundController>();
        // The controller starts with two channels; six clips playing at once need four more, for
        // six in total.
        Assert.Equal(2, sound.AudioSources.Count);
        var test = new GameObject("TestScript").AddComponent<TestScript>();
        // Each clip has 22050 samples at 44100 Hz, so lasts 0.5 s and is still playing after the
        // six frames.
        test.audios = Enumerable.Range(0, 6).Select(i => AudioClip.Create("clip " + i, 22050, 1, 44100, false)).ToArray();

        // The first frame lets the new script start; each of the next six frames plays one clip,
        // as the per-frame log shows.
        EngineHost.Frame();
        for (int i = 0; i < 6; i++)
            Assert.Equal("[Sound] clip " + i, Play.Log(EngineHost.Frame).Trim());
        Assert.Equal(6, sound.AudioSources.Count);
        Assert.All(sound.AudioSources, s => Assert.True(s.isPlaying));
    }

    // ---- Continue button and the level's button count ----

    [Fact]
    public void ContinueAfterACompletedLevelStartsTheNextLevel()
    {
        Play.NewData();
        Play.Start();
        var game = Play.Get<GameController>();
        game.CompleteGame();
        // Completing the level stops the game, so the continue button has a finished level to move
        // on from.
        Assert.False(game.isGameStarted);

        Play.Get<UIButtonController>().ContinueButton();
        // Continue plus 2 s loads Level2, raises the saved level to 1 and restarts the game
        // without logging any error.
        EngineHost.Run(2);
        Assert.Equal(1, Play.Data.level);
        Assert.True(game.isGameStarted);
        Assert.Equal("Level2", Play.Get<LevelController>().currentLevelData.name);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SetButtonRightReadsTheCurrentLevelsButtonCount()
    {
        Play.NewData();
        Play.Start();
        var manager = Play.Get<LevelManager>();
        // SetButtonRight reads the count from the current level, 1 for the first level and 3 once
        // D has won it.
        manager.SetButtonRight();
        Assert.Equal(1, manager.buttonRight);

        EngineHost.Press(KeyCode.D);
        EngineHost.Run(3);
        manager.SetButtonRight();
        Assert.Equal(3, manager.buttonRight);
    }
}
