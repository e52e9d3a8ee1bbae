/*
 * Builds the scenes and popup prefabs the game loads. Program calls Register before loading scene
 * 0. Register adds a logo sprite, the popup prefabs and the level prefabs, then gives EngineHost
 * the builders for scene 0 (loading) and scene 1 (game). Game creates the manager objects in
 * order, Desk builds the button desk, and Canvas fills the UI fields of the UIController, SDK and
 * SkinController that Game passes in.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WelneVex.Scripts.HapticNamespace;
using static Make;

/// <summary>
/// The two build-index scenes and the popup prefabs, built as Unity would load them. Placeholder
/// art: blank sprites and silent clips.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Awards feeds skinAwards, the win-screen progress bars and the popup images, so all three
    /// follow the same order of four types.
    /// </summary>
    public static readonly SkinType[] Awards = { SkinType.Police, SkinType.Cowboy, SkinType.Ninja, SkinType.Robot };

    public static void Register()
    {
        EngineHost.Register("UI/Logo cn", BlankSprite);
        Popups();
        Levels.Register();
        EngineHost.RegisterScene(0, Loading);
        EngineHost.RegisterScene(1, Game);
    }

    static void Loading()
    {
        // The MainCamera tag is what lets Camera.main find this camera.
        Obj("Main Camera").Add<Camera>().gameObject.tag = "MainCamera";
        var canvas = Ui("Canvas", null);
        var logo = Picture("Logo", canvas.transform);
        var bar = Picture("ProgressBar", canvas.transform);
        // The bar starts empty. progressBar is assigned through Set, which reaches non-public
        // fields by reflection.
        bar.fillAmount = 0;
        Obj("Loading").Add<LoadingScene>(l => { l.imageLogo = logo.gameObject; Set(l, "progressBar", bar); });
    }

    static void Game()
    {
        // The camera sits at (0, 12, -14), pitched 40 degrees down toward the floor.
        var camera = Obj("Main Camera", null, 0, 12, -14);
        camera.tag = "MainCamera";
        camera.transform.rotation = Quaternion.Euler(40, 0, 0);
        camera.Add<Camera>();
        camera.Add<EnableCameraDepthInForward>();

        Obj("Analytics").Add<HRollGA_PlayerProgression>();
        var game = Obj("GameController").Add<GameController>(g => g.moneyPerLevel = ScriptableObject.CreateInstance<MoneyPerLevel>());
        // Nine money entries, one per name in Levels.Names.
        game.moneyPerLevel.money = new[] { 10, 15, 20, 25, 30, 35, 40, 45, 50 };
        var sdk = Obj("SDK").Add<SDK>(s => { s.isdebug = true; s.isAd = true; s.video = SDK.Video_.Finish; });
        Obj("LevelController").Add<LevelController>(l => l.levels = Levels.Names);
        Obj("LevelManager").Add<LevelManager>();
        Obj("EnemyController").Add<EnemyController>(e => { e.deadEnemyMaterial = Material("Dead"); e.clip = Clip("hit"); e.winClip = Clip("win"); });
        Obj("RagdollController").Add<RagdollController>();
        var sound = Obj("SoundController").Add<SoundController>(s => s.Clips = new List<AudioClip> { Clip("break 1"), Clip("break 2") });
        Obj("Channel 1", sound.transform).Add<AudioSource>();
        Obj("Channel 2", sound.transform).Add<AudioSource>();
        // The UI starts before the skins, so it hears that every skin is unlocked.
        var ui = Ui("Canvas", null).Add<UIController>(u => { u.clipFadeIn = Clip("fade in"); u.clipFadeOut = Clip("fade out"); });
        var skins = Obj("SkinController").Add<SkinController>(s => s.skinAwards = Awards.ToList());
        Desk();
        Obj("HapticFeedback").Add<HapticFeedbackController>();
        Obj("InputController").Add<InputController>();
        Obj("FPSController").Add<FPSController>();
        Obj("MaterialController").Add<MaterialController>();
        Obj("PhysicController").Add<PhysicController>();
        Obj("AdController").Add<DraroNorAdController>();
        Obj("UIButtonController").Add<UIButtonController>();
        Canvas(ui, sdk, skins);
    }

    /// <summary>
    /// Makes four slots at x = -3 + 2i, that is -3, -1, 1 and 3. Each slot has two hatches at x =
    /// -0.5 and 0.5, recorded in both buttonPositions and deskPosition.
    /// </summary>
    static void Desk()
    {
        var desk = Obj("Desk", null, 0, 0, -8).Add<DeskController>(d => { d.click = Clip("click"); d.loseClip = Clip("lose"); });
        for (int i = 0; i < 4; i++)
        {
            var slot = Obj("Slot " + i, desk.transform, -3 + 2 * i);
            desk.buttonPositions.Add(slot.transform);
            var pieces = new List<GameObject> { Obj("Hatch " + i + "a", slot.transform, -0.5f), Obj("Hatch " + i + "b", slot.transform, 0.5f) };
            desk.deskPosition.Add(new DeskController.DeskHatches { piece = pieces, buttonPosition = slot.transform });
        }
        // Each button is placed 0.5 below the desk with a 0.8 by 0.5 by 0.8 box and a clip named
        // after it. It is added to AllButtons and then deactivated. setup runs inside Add, after
        // ButtonType and clip are set.
        void Button<T>(string name, ButtonType type, System.Action<T> setup = null) where T : ButtonController
        {
            var go = Obj(name, desk.transform, 0, -0.5f);
            go.Box(0.8f, 0.5f, 0.8f);
            desk.AllButtons.Add(go.Add<T>(b => { b.ButtonType = type; b.clip = Clip(name); setup?.Invoke(b); }));
            go.SetActive(false);
        }
        Button<buttonFire>("FireButton", ButtonType.FIRE);
        Button<ButtonWater>("WaterButton", ButtonType.WATER);
        Button<ButtonOil>("OilButton", ButtonType.OIL);
        Button<ButtonLightning>("LightningButton", ButtonType.LIGHTNING);
        Button<ButtonGold>("CoinButton", ButtonType.COIN);
        Button<BlackholeButton>("BlackholeButton", ButtonType.BLACKHOLE);
        Button<AligatorButton>("AligatorButton", ButtonType.ALIGATOR);
        Button<HammerButton>("HammerButton", ButtonType.HAMMER);
        Button<PunchButton>("PunchButton", ButtonType.PUNCH);
        // GunButton is the only button given a cannonSpeed, 15.
        Button<ButtonGun>("GunButton", ButtonType.GUN, b => b.cannonSpeed = 15);
        Button<ButtonMagnet>("MagnetButton", ButtonType.MAGNET);
        Button<ButtonGravity>("GravityButton", ButtonType.GRAVITY);
        Button<FanButton>("FanButton", ButtonType.FAN);
        Button<FenceButton>("FenceButton", ButtonType.FENCE);
        // The slope button also gets a Stick child, an input range of 0.5 and a deltaTouchMax of
        // 540.
        Button<ButtonJoystickSlope>("SlopeButton", ButtonType.SLOPE, b =>
        {
            b.joyStick = Obj("Stick", b.transform);
            b.maximumInputRange = 0.5f;
            b.deltaTouchMax = 540;
        });
    }

    static void Canvas(UIController ui, SDK sdk, SkinController skins)
    {
        var canvas = ui.transform;
        var panel = canvas.gameObject.Add<SkinPanel>();
        Label("LevelText", canvas, "1").gameObject.Add<LevelText>();
        Label("MoneyText", canvas, "x0").gameObject.Add<MoneyText>();
        ui.enemycount = Label("EnemyCount", canvas, "x0");
        ui.buttonRightLeft = Label("ButtonCount", canvas, "0x");
        ui.TapToPlay = Label("TapToPlay", canvas, "Tap a button");
        Picture("Cursor", ui.TapToPlay.transform).gameObject.Add<CursorRotate>();
        var moneyIcon = Picture("MoneyIcon", canvas);
        // The icon is positioned in screen coordinates at (980, 1840). MoneyParticle aims at its
        // rectTransform.
        moneyIcon.transform.position = new Vector3(980, 1840, 0);
        canvas.gameObject.Add<MoneyParticle>(m =>
        {
            m.aimPivot = moneyIcon.rectTransform;
            m.particleSprite = BlankSprite;
            m.burstRadius = new Vector2(60, 160);
            m.burstDuration = new Vector2(0.3f, 0.5f);
            m.moveDuration = new Vector2(0.5f, 0.8f);
        });

        ui.settingsButton = Button("Settings", canvas, null);
        ui.startPosition = Ui("SettingsStart", canvas).transform;
        ui.volumePosition = Ui("VolumePosition", canvas).transform;
        ui.hapticPosition = Ui("HapticPosition", canvas).transform;
        ui.GDPRPosition = Ui("PrivacyPosition", canvas).transform;
        ui.volumeButton = Button("Volume", canvas, null);
        ui.volumeImage = Picture("VolumeOn", ui.volumeButton.transform);
        ui.hapticButton = Button("Haptic", canvas, null);
        ui.hapticImage = Picture("HapticOn", ui.hapticButton.transform);
        ui.GDPRButton = Button("Privacy", canvas, "Privacy", ui, nameof(UIController.GDPRButtonFun));
        // These three settings buttons start with their Button component disabled.
        foreach (var b in new[] { ui.volumeButton, ui.hapticButton, ui.GDPRButton }) b.enabled = false;
        ui.contrant = Label("ContactInfo", canvas, "Contact us").gameObject;

        // The lose and win screens start inactive, each with its own ad-related component.
        ui.loseScene = Ui("LoseScreen", canvas, false);
        ui.loseScene.Add<InsterControl>();
        ui.restartButton = Button("NoThanks", ui.loseScene.transform, "No thanks");
        ui.levelPassButton = Button("PassLevel", ui.loseScene.transform, "Pass level");
        ui.levelPassButton_crack = Button("PassLevelCrack", ui.loseScene.transform, "Pass level");
        ui.winScreen = Ui("WinScreen", canvas, false);
        ui.winScreen.Add<bannerControl>();
        Label("WinText", ui.winScreen.transform, "Level complete");
        // The same Picture serves as both transparentBackground and fillImage for each award type.
        skins.skinProgression = Awards.Select(type =>
        {
            var fill = Picture("Progress " + type, ui.winScreen.transform);
            return new SkinController.SkinProgression { type = type, transparentBackground = fill, fillImage = fill };
        }).ToArray();
        ui.winSceneTransparentImage = Picture("WinTransparent", canvas, false).gameObject;
        ui.skinPopUp = Ui("SkinPopUp", canvas, false);
        // Popup images start inactive, one per award type under the SkinPopUp node.
        skins.skinPopUpImages = Awards.Select(type => new SkinController.SkinPopUpImage
            { skinType = type, skinImage = Picture("Popup " + type, ui.skinPopUp.transform, false) }).ToArray();
        ui.getSkinButton = Button("GetSkin", ui.skinPopUp.transform, "Get", ui, nameof(UIController.GetSkin), false);
        ui.giveUpSkin = Button("GiveUp", ui.skinPopUp.transform, "No thanks", null, null, false);

        var shop = Button("Shop", canvas, null, panel, nameof(SkinPanel.OpenPanel));
        Picture("Exclamation", shop.transform).gameObject.Add<ExclamationMark>();
        panel.skinPanel = Picture("SkinPanel", canvas, false).gameObject;
        var grey = Material("Greyscale");
        // Makes one shop button per SkinType value, with a shared Greyscale material, a headshot
        // and a question mark.
        foreach (SkinType type in System.Enum.GetValues(typeof(SkinType)))
        {
            var button = Button("Skin " + type, panel.skinPanel.transform, null);
            button.GetComponent<Image>().material = grey;
            Picture("Headshot", button.transform);
            button.gameObject.Add<SkinButton>(s => { s.myType = type; s.questionMark = Picture("QuestionMark", button.transform).gameObject; });
        }
        ui.unlockRandomSkinWithGold = Button("BuyWithCoins", panel.skinPanel.transform, "Random skin", skins, nameof(SkinController.UnlockRandomSkin));
        ui.unlockRandomSkinWithAd = Button("BuyWithVideo", panel.skinPanel.transform, "Random skin (video)", skins, nameof(SkinController.UnlockRandomSkinWithAd));
        ui.goldTextOnShop = Label("Price", panel.skinPanel.transform, "x0");
        Button("CloseShop", panel.skinPanel.transform, "Close", panel, nameof(SkinPanel.ClosePanel));

        // The cutout mask starts inactive with a 2400 by 2400 size.
        var cutout = Ui("CutOut", canvas, false).Add<CutOutMask>();
        cutout.rectTransform.sizeDelta = new Vector2(2400, 2400);
        ui.cutoutImage = cutout;
        Picture("Fade", canvas).gameObject.Add<UIFade>();

        // Tips stays active, while the banner, native and inter placeholders start inactive.
        sdk.tips = Picture("Tips", canvas).gameObject;
        Ui("Text", sdk.tips.transform).Add<Text>();
        sdk.banner_ = Picture("Banner", canvas, false).gameObject;
        sdk.native_ = Picture("Native", canvas, false).gameObject;
        sdk.inter_ = Picture("Inter", canvas, false).gameObject;
        // openGame wires its own Button's onClick to its Click_Game method.
        Button("MoreGames", canvas, "More games").gameObject.Add<openGame>(o => EngineHost.Wire(o.GetComponent<Button>().onClick, o, nameof(openGame.Click_Game)));
        Picture("Contact", canvas).gameObject.Add<Contanct>();
    }

    /// <summary>The Garvotro popups that the game loads from Resources.</summary>
    static void Popups()
    {
        // Each popup builder is passed to EngineHost.Prefab along with a path, where the game's
        // Resources loads expect it.
        EngineHost.Prefab(() =>
        {
            var root = Ui("CrazyModeView", null);
            var view = root.Add<CrazyModeView>();
            view.closeButton = Button("Close", root.transform, "Close", view, nameof(CrazyModeView.OnClose)).gameObject;
            view.yesBtn01 = Button("Yes", root.transform, "OK", view, nameof(CrazyModeView.OnOK)).gameObject;
            view.yesBtn02 = Button("Yes2", root.transform, null, view, nameof(CrazyModeView.OnOK)).gameObject;
            view.cancelBtn02 = Button("Cancel2", root.transform, null, view, nameof(CrazyModeView.OnClose)).gameObject;
            view.descriptionText = Ui("Description", root.transform).Add<Text>();
            view.yes02Text = Ui("Label", view.yesBtn02.transform).Add<Text>();
            view.cancel02Text = Ui("Label", view.cancelBtn02.transform).Add<Text>();
            return root;
        }, "Garvotro/CrazyModeView");
        EngineHost.Prefab(() =>
        {
            var root = Ui("RetryCountView", null);
            var view = root.Add<RetryCountView>();
            view.rewardBtn = Button("Reward", root.transform, "Watch video", view, nameof(RetryCountView.OnRewardClick));
            view.closeBtn = Button("Close", root.transform, "Close", view, nameof(RetryCountView.OnCloseClick));
            view.tipsText = Ui("Tips", root.transform).Add<Text>(t => t.text = "Watch a video to pass this level");
            view.progressImg = Picture("Progress", root.transform);
            return root;
        }, "Garvotro/RetryCountView");
        EngineHost.Prefab(() =>
        {
            var root = Ui("LoadingView", null);
            // _loadingText is assigned through Set, which reaches non-public fields by reflection.
            Set(root.Add<LoadingView>(), "_loadingText", Ui("Text", root.transform).Add<Text>());
            return root;
        }, "Garvotro/LoadingView");
        EngineHost.Prefab(() => Picture("DecreaseHeartAni", null).gameObject, "Garvotro/DecreaseHeartAni");
        EngineHost.Prefab(() =>
        {
            var root = Ui("ReviewView", null);
            Ui("Text", root.transform).Add<Text>(t => t.text = "Enjoying the game? Rate it!");
            var view = root.Add<ReviewView>();
            view.closeButton = Button("Close", root.transform, "Close", view, nameof(ReviewView.OnCloseClick)).gameObject;
            return root;
        }, "Garvotro/ReviewView");
    }
}
