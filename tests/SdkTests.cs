/*
 * Covers the settings menu, the sound channel pool, pausing time, haptics, SDK ad behaviour per
 * channel, messages to and from Android, the A/B group choice and the retry and release rules.
 * Channel and phone behaviour are chosen through the GAME_CHANNEL and GAME_PHONE environment
 * variables, which With sets for one test body and always clears afterwards. Calls to Android are
 * observed as captured log lines that start with ToActivity followed by a message code and an
 * argument, such as "(18, )". Android replies are fed back by sending JSON to the MarReceive
 * object. Static state such as the A/B group id is reset in finally blocks so later tests are not
 * affected.
 */
using System;
using System.Linq;
using Garvotro.GameLogic;
using UnityEngine;
using UnityEngine.UI;
using UnityGame.Utility;
using WelneVex.Scripts.HapticNamespace;
using Xunit;

public class SdkTests
{
    /// <summary>
    /// Expected log lines append "(code, argument)" to this prefix, with an empty argument shown as
    /// nothing after the comma.
    /// </summary>
    const string ToActivity = "[Android] com.unity3d.player.UnityPlayerActivity.ReciveMessageFromUnity";

    /// <summary>Runs the test with the phone setting variable at value, and unsets it after.</summary>
    static void With(string variable, string value, Action test)
    {
        // The variable is cleared in finally, so a failing assert cannot leave the channel or
        // phone setting behind for later tests.
        Environment.SetEnvironmentVariable(variable, value);
        try { test(); }
        finally { Environment.SetEnvironmentVariable(variable, null); }
    }

    /// <summary>
    /// Channels are passed as strings; the tests use "1000", "1005", "1012" and "1007".
    /// </summary>
    static void OnChannel(string channel, Action test) => With("GAME_CHANNEL", channel, test);
    static void OnPhone(string phone, Action test) => With("GAME_PHONE", phone, test);

    static void OpenSettings()
    {
        // 0.6 s is enough for the buttons to slide fully out; 0.3 s is not, as the slide test
        // below shows.
        Play.Tap("Settings");
        EngineHost.Run(0.6f);
    }

    static string TipsText => Play.Find("Tips").transform.Find("Text").GetComponent<Text>().text;

    static Vector3 At(string name) => Play.Find(name).transform.position;

    // 24 Settings

    /// <summary>The menu's slots are laid out apart, as in the game's canvas, so each move shows where it went.</summary>
    [Fact]
    public void SettingsSlidesTheVolumeHapticAndPrivacyButtonsOutAndBack()
    {
        Play.NewData();
        Play.Start();
        string[] buttons = { "Volume", "Haptic", "Privacy" };
        string[] slots = { "VolumePosition", "HapticPosition", "PrivacyPosition" };
        // Start point and slots get distinct positions, start at y 1800 and slots at 1650, 1500
        // and 1350, so a button at the wrong end point fails the compare.
        Play.Find("SettingsStart").transform.position = new Vector3(980, 1800, 0);
        for (int i = 0; i < 3; i++) Play.Find(slots[i]).transform.position = new Vector3(980, 1650 - 150 * i, 0);

        Play.Tap("Settings");
        // Halfway through the slide the contact info is still hidden; it appears only once the
        // buttons have arrived.
        EngineHost.Run(0.3f);
        Assert.False(Play.Shown("ContactInfo"));
        EngineHost.Run(0.3f);
        for (int i = 0; i < 3; i++)
        {
            // Vector3 == compares within a small tolerance, so the end positions need not match
            // bit for bit.
            Assert.True(At(buttons[i]) == At(slots[i]));
            Assert.True(Play.Find(buttons[i]).GetComponent<Button>().enabled);
        }
        Assert.True(Play.Shown("ContactInfo"));

        // A second Settings tap slides all three back to the start point, disables their buttons
        // and hides the contact info again.
        Play.Tap("Settings");
        EngineHost.Run(0.6f);
        foreach (var button in buttons)
        {
            Assert.True(At(button) == At("SettingsStart"));
            Assert.False(Play.Find(button).GetComponent<Button>().enabled);
        }
        Assert.False(Play.Shown("ContactInfo"));
    }

    [Fact]
    public void TheSettingsButtonsToggleSoundAndHapticsAndOpenThePrivacyPage()
    {
        Play.NewData();
        Play.Start();
        var sound = Play.Get<SoundController>();
        var haptics = Play.Get<HapticFeedbackController>();
        // With the menu closed the Volume tap has no effect, so sound stays unmuted.
        Play.Tap("Volume");
        Assert.False(sound.mute);

        OpenSettings();
        // Each button flips its own state; a second tap restores sound, haptics and both On
        // indicators.
        Play.Tap("Volume");
        Play.Tap("Haptic");
        Assert.True(sound.mute);
        Assert.False(Play.Shown("VolumeOn"));
        Assert.True(haptics.mute);
        Assert.False(Play.Shown("HapticOn"));

        Play.Tap("Volume");
        Play.Tap("Haptic");
        Assert.False(sound.mute);
        Assert.True(Play.Shown("VolumeOn"));
        Assert.False(haptics.mute);
        Assert.True(Play.Shown("HapticOn"));

        // The Privacy tap opens the privacy page URL, seen as the logged OpenURL line.
        Assert.Contains("Application.OpenURL https://privacy.example/privacy-policy-cn", Play.Log(() => Play.Tap("Privacy")));
    }

    [Fact]
    public void TheContactIsHiddenOnXiaomiAndHuaweiOnly()
    {
        // Each pair is the channel and whether the contact entry should be visible; every channel
        // runs on fresh data.
        foreach (var (channel, shown) in new[] { ("1000", true), ("1005", false), ("1012", false) })
            OnChannel(channel, () =>
            {
                Play.NewData();
                Play.Start();
                Assert.Equal(shown, Play.Shown("Contact"));
                OpenSettings();
                Assert.Equal(shown, Play.Shown("ContactInfo"));
            });
    }

    // 26 Sound pool and audio pause

    [Fact]
    public void PlayAudioReusesAFreeChannelAndAddsOneWhenAllAreBusy()
    {
        Play.NewData();
        Play.Start();
        var sound = Play.Get<SoundController>();
        var clip = sound.Clips[0];
        Assert.DoesNotContain(sound.AudioSources, s => s.isPlaying);
        int channels = sound.AudioSources.Count;

        // Plays one more clip than there are channels: every channel becomes busy and exactly one
        // new one is added, parented under the controller.
        for (int i = 0; i <= channels; i++) sound.PlayAudio(clip);
        EngineHost.Frame();
        Assert.Equal(channels + 1, sound.AudioSources.Count);
        Assert.All(sound.AudioSources, s => Assert.True(s.isPlaying));
        Assert.Equal(sound.transform, sound.AudioSources.Last().transform.parent);

        // After 1 s the earlier sounds have ended, so the next play reuses the first free channel
        // and adds none.
        EngineHost.Run(1);
        sound.PlayAudio(clip);
        EngineHost.Frame();
        Assert.Equal(channels + 1, sound.AudioSources.Count);
        Assert.True(sound.AudioSources[0].isPlaying);
        Assert.Single(sound.AudioSources, s => s.isPlaying);
    }

    [Fact]
    public void AMutedControllerPlaysNothingAndALoopStopsAfterItsDuration()
    {
        Play.NewData();
        Play.Start();
        var sound = Play.Get<SoundController>();
        var clip = sound.Clips[0];

        // While muted, PlayAudio writes no sound log and no channel starts playing.
        sound.mute = true;
        Assert.DoesNotContain("[Sound]", Play.Log(() => { sound.PlayAudio(clip); EngineHost.Run(0.2f); }));
        Assert.DoesNotContain(sound.AudioSources, s => s.isPlaying);

        sound.mute = false;
        // A loop with a duration of 2 is still looping at 1.5 s and stopped by 2.5 s.
        sound.PlayAudio(clip, true, 2);
        EngineHost.Run(1.5f);
        var loop = Assert.Single(sound.AudioSources, s => s.isPlaying);
        Assert.True(loop.loop);
        EngineHost.Run(1);
        Assert.False(loop.isPlaying);
    }

    [Fact]
    public void TimeScalerPausesGameTimeAndSoundAndResumeRestoresBoth()
    {
        Play.NewData();
        Play.Start();
        var sound = Play.Get<SoundController>();
        sound.PlayAudio(sound.Clips[0]);
        EngineHost.Frame();
        float time = Time.time;

        // Pause stops game time and sets AudioListener.pause; the sources still report playing
        // while paused.
        TimeScaler.Pause();
        EngineHost.Run(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.Equal(time, Time.time);
        Assert.Contains(sound.AudioSources, s => s.isPlaying);

        // Resume restores both; after 1 s game time has moved on and the short clip has finished.
        TimeScaler.Resume();
        EngineHost.Run(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioListener.pause);
        Assert.True(Time.time > time + 0.9f);
        Assert.DoesNotContain(sound.AudioSources, s => s.isPlaying);
    }

    // 27 Haptics

    [Fact]
    public void ADeskButtonVibrates()
    {
        Play.NewData();
        Play.Start("Level1");
        // Tapping a desk button logs a MediumImpact haptic.
        Assert.Contains("[Haptic] MediumImpact", Play.Log(() => Play.Tap("FireButton")));
    }

    [Fact]
    public void WithHapticsSwitchedOffAWholeLevelVibratesNothing()
    {
        Play.NewData();
        Play.Start("Level1");
        OpenSettings();
        // Opening settings first is needed, since the Haptic button only responds while the menu
        // is out.
        Play.Tap("Haptic");
        var log = Play.Log(() =>
        {
            Play.Tap("FireButton");
            EngineHost.Run(4);
        });
        Assert.Equal(0, Play.Standing);
        Assert.True(Play.Shown("WinScreen"));
        // A whole winning level is played and no haptic line is logged.
        Assert.DoesNotContain("[Haptic]", log);
    }

    // 28 SDK ads and channel

    [Fact]
    public void OnTheDevelopmentChannelAdsArePlaceholdersAndAVideoSucceedsAtOnce()
    {
        // With no channel set, ads are placeholder objects: the banner appears on the win screen
        // and the interstitial on the lose scene.
        Play.NewData();
        Play.Start("Level1");
        Play.Tap("FireButton");
        EngineHost.Run(4);
        Assert.True(Play.Shown("WinScreen"));
        Assert.True(Play.Shown("Banner"));

        Assert.False(Play.Shown("Inter"));
        Play.Get<UIController>().OpenLoseScene();
        Assert.True(Play.Shown("Inter"));

        bool? finished = null;
        // The video reports success synchronously: it returns true and the callback has already
        // run with true.
        Assert.True(SDK.Instance.Video(AReward.ADStructure((ok, value) => finished = ok)));
        Assert.True(finished);
    }

    [Fact]
    public void AFailedVideoCallsBackWithFalseAndShowsTheTipsForOneAndAHalfSeconds()
    {
        Play.NewData();
        Play.Start();
        // Forcing failure makes Video return false, call back with false, show the failure text in
        // Tips and send nothing to Android.
        SDK.Instance.video = SDK.Video_.fail;
        bool? finished = null;
        var log = Play.Log(() => Assert.False(SDK.Instance.Video(AReward.ADStructure((ok, value) => finished = ok))));
        Assert.False(finished);
        Assert.True(Play.Shown("Tips"));
        Assert.Equal("领取失败~ \n 视频中途退出。。。。。", TipsText);
        Assert.DoesNotContain("[Android]", log);
        // The tips stay for 1.5 s: still shown at 1.4 s, gone by 1.6 s.
        EngineHost.Run(1.4f);
        Assert.True(Play.Shown("Tips"));
        EngineHost.Run(0.2f);
        Assert.False(Play.Shown("Tips"));
    }

    [Fact]
    public void MoreGamesIsShownOnlyOnOppoAndOpensTheGameBox()
    {
        Play.NewData();
        Play.Start();
        Assert.False(Play.Shown("MoreGames"));
        // On channel "1007" the More Games button exists and its tap sends code 18.
        OnChannel("1007", () =>
        {
            Play.NewData();
            Play.Start();
            Assert.Contains(ToActivity + "(18, )", Play.Log(() => Play.Tap("MoreGames")));
        });
    }

    [Fact]
    public void EscapeQuitsWhenThePhoneHasNoExitKey()
    {
        Play.NewData();
        Play.Start();
        // Without an exit dialog on the phone, Escape quits the application and sends nothing to
        // Android.
        var log = Play.Log(() => EngineHost.Press(KeyCode.Escape));
        Assert.Contains("Application.Quit", log);
        Assert.DoesNotContain(ToActivity, log);
    }

    [Fact]
    public void EscapeOpensThePhonesExitDialogWhenItHasOne()
    {
        OnPhone("exit", () =>
        {
            Play.NewData();
            Play.Start();
            var log = Play.Log(() => EngineHost.Press(KeyCode.Escape));
            // With the "exit" phone setting Escape sends code 8 instead of quitting.
            Assert.Contains(ToActivity + "(8, )", log);
            Assert.DoesNotContain("Application.Quit", log);
        });
    }

    [Fact]
    public void OnOppoWithAVideoLoadedPassLevelWaitsForThePhonesAnswer()
    {
        // Both settings are combined: phone "ads" and channel "1007".
        OnPhone("ads", () => OnChannel("1007", () =>
        {
            LoseTests.LoseLevel3();
            EngineHost.Run(5);
            // PassLevel sends code 5 and then waits: time stays paused and the level stays 0 until
            // the phone answers.
            Assert.Contains(ToActivity + "(5, )", Play.Log(() => Play.Tap("PassLevel")));
            EngineHost.Run(5);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0, Play.Data.level);

            // A type 7 answer with msg "1" resumes time and advances the level to 1 without
            // errors.
            GameObject.Find("MarReceive").SendMessage("recieveMessageFromAndroid", "{\"type\":7,\"msg\":\"1\"}");
            EngineHost.Run(5);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(1, Play.Data.level);
            Assert.Empty(EngineHost.Errors);
        }));
    }

    [Fact]
    public void OnOppoTheBannerGoesToThePhoneAndAVideoWithNoAdShowsTheToast()
    {
        OnChannel("1007", () =>
        {
            Play.NewData();
            Play.Start("Level1");
            var log = Play.Log(() =>
            {
                Play.Tap("FireButton");
                EngineHost.Run(4);
            });
            Assert.True(Play.Shown("WinScreen"));
            // The banner is requested from the phone with code 4 and argument 0 instead of shown
            // locally.
            Assert.Contains(ToActivity + "(4, 0)", log);
            Assert.False(Play.Shown("Banner"));

            bool finished = false;
            // When no ad is available the reward callback never runs, time is not paused, no code
            // 5 is sent and a toast plus the same text in Tips are shown.
            log = Play.Log(() => GarvotroManager.Instance.PlayRewardAd("Passlevel", () => finished = true));
            Assert.False(finished);
            Assert.Equal(1f, Time.timeScale);
            Assert.DoesNotContain(ToActivity + "(5, ", log);
            Assert.Contains("[Android] Toast: 暂时没有获取到广告", log);
            Assert.Equal("暂时没有获取到广告", TipsText);
        });
    }

    // 29 Android messages in and out

    [Fact]
    public void AVideoResultWithNoQueuedRequestFailsInTheSdk()
    {
        Play.NewData();
        Play.Start();
        var receiver = GameObject.Find("MarReceive");
        // MarReceive is the SDK's own game object, so messages sent to it reach the SDK.
        Assert.Same(SDK.Instance.gameObject, receiver);

        receiver.SendMessage("recieveMessageFromAndroid", "{\"type\":7,\"msg\":\"1\"}");
        // A type 7 result with no queued video request throws InvalidOperationException, which
        // ends up in the error list.
        Assert.Contains(EngineHost.Errors, e => e.StartsWith("System.InvalidOperationException"));

        // A msg "0" result adds one more error, two in total, and shows the video failure text.
        receiver.SendMessage("recieveMessageFromAndroid", "{\"type\":7,\"msg\":\"0\"}");
        Assert.Equal(2, EngineHost.Errors.Count);
        Assert.Equal("领取失败~ \n 视频中途退出。。。。。", TipsText);
    }

    [Fact]
    public void MessagesThatNeedNoListenerAreTakenWithoutErrors()
    {
        Play.NewData();
        Play.Start();
        var receiver = GameObject.Find("MarReceive");
        var log = Play.Log(() =>
        {
            // Types 0, 2, 4 and the unknown 99 need no listener and must be taken without errors;
            // among them they log the init and login lines.
            foreach (var type in new[] { 0, 2, 4, 99 })
                receiver.SendMessage("recieveMessageFromAndroid", "{\"type\":" + type + ",\"msg\":\"\"}");
        });
        Assert.Contains("Unity InitSDKSuccessful", log);
        Assert.Contains("Unity LoginSuccess", log);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OnOppoTheNativeAdRequestsGoOutWithTheirSendAndroidCodes()
    {
        OnChannel("1007", () =>
        {
            Play.NewData();
            Play.Start();
            var sdk = SDK.Instance;
            // Each flag starts at the opposite of its expected value, so the asserts prove the
            // calls really assigned them.
            bool shown = true, hidden = false, clicked = false;
            var log = Play.Log(() =>
            {
                shown = sdk.NativeAd("show");
                hidden = sdk.NativeAd("hide");
                clicked = sdk.NativeAd("click");
                sdk.Banner("2");
            });
            // On this channel NativeAd("show") returns false and sends no code 19, while hide and
            // click return true with codes 16 and 17.
            Assert.False(shown);
            Assert.DoesNotContain(ToActivity + "(19, )", log);
            Assert.True(hidden);
            Assert.Contains(ToActivity + "(16, )", log);
            Assert.True(clicked);
            Assert.Contains(ToActivity + "(17, )", log);
            // Banner("2") sends code 14, and no local Native object is shown.
            Assert.Contains(ToActivity + "(14, )", log);
            Assert.False(Play.Shown("Native"));
        });
    }

    // 30 A/B group

    static void Grouped(Action test)
    {
        // The group id is static, so it is put back to E_GROUP in finally; the sent-group list is
        // cleared so each test sees only its own sends.
        Play.NewData();
        GarvotroUtils.SentGroups.Clear();
        try { test(); }
        finally { ABTestManager.UIABTest_GroupId = GarvotroConstants.E_GROUP; }
    }

    [Fact]
    public void ANewPlayerIsGroupedByTheHashOfTheDeviceIdAndTheGroupIsSent()
    {
        Grouped(() =>
        {
            // Expected group is computed the same way: hash modulo 10000 below 5000 means A,
            // otherwise E; a hash of 12345 gives 2345, so A.
            bool inA = OrangeUtilsTools.StringToHashValue(SystemInfo.deviceUniqueIdentifier) % 10000 < 5000;
            int group = inA ? GarvotroConstants.A_GROUP : GarvotroConstants.E_GROUP;
            // A group id of 0 with no stored group makes Check2SaveGroupID treat the player as
            // new.
            ABTestManager.UIABTest_GroupId = 0;

            // For a new player the check returns false yet allows entering the game, and the
            // chosen group is sent once as Client_A or Client_E.
            Assert.False(ABTestManager.Instance.Check2SaveGroupID());
            Assert.Equal(group, ABTestManager.UIABTest_GroupId);
            Assert.True(ABTestManager.Instance.canEnterGame);
            Assert.Equal(group, ABTestManager.Instance.GetGroupID());
            Assert.Equal(new[] { inA ? "Client_A" : "Client_E" }, GarvotroUtils.SentGroups);
        });
    }

    [Fact]
    public void AnOldPlayerGoesToAAndAStoredGroupIsReusedWithoutSending()
    {
        Grouped(() =>
        {
            // The first-run flag marks an old player, who goes straight to A; the check returns
            // true and Client_A is sent.
            PlayerPrefs.SetInt("Garvotro_First_RUN_FLAG", 1);
            Assert.True(ABTestManager.Instance.Check2SaveGroupID());
            Assert.Equal(GarvotroConstants.A_GROUP, ABTestManager.UIABTest_GroupId);
            Assert.Equal(new[] { "Client_A" }, GarvotroUtils.SentGroups);

            Play.NewData();
            GarvotroUtils.SentGroups.Clear();
            // A group already stored under JP_GroupPrefs is reused as is: the check returns false
            // and nothing is sent.
            PlayerPrefs.SetInt("JP_GroupPrefs", GarvotroConstants.B_GROUP);
            Assert.False(ABTestManager.Instance.Check2SaveGroupID());
            Assert.Equal(GarvotroConstants.B_GROUP, ABTestManager.UIABTest_GroupId);
            Assert.True(ABTestManager.Instance.canEnterGame);
            Assert.Empty(GarvotroUtils.SentGroups);
        });
    }

    // 31 Retry and release rules

    [Fact]
    public void TheRetryFlagRisesOnTheSecondRetryAndTheCountStartsAgain()
    {
        Play.NewData();
        var logic = OrangeLogicManager.Instance;
        // The flag stays false after the first retry and rises on the second.
        logic.Check2ShowRetryView();
        Assert.False(logic.canShowRetryVideoFlg);
        logic.Check2ShowRetryView();
        Assert.True(logic.canShowRetryVideoFlg);

        // After the flag is lowered by hand the count has restarted, so again two retries are
        // needed.
        logic.canShowRetryVideoFlg = false;
        logic.Check2ShowRetryView();
        Assert.False(logic.canShowRetryVideoFlg);
        logic.Check2ShowRetryView();
        Assert.True(logic.canShowRetryVideoFlg);
    }

    [Fact]
    public void SwitchedOffTheRetryViewCountsNothing()
    {
        Play.NewData();
        var logic = OrangeLogicManager.Instance;
        // While the retry view is switched off, calls are not counted at all, so even after
        // switching it on one call is still not enough.
        logic.isRetryCountViewOpen = false;
        logic.Check2ShowRetryView();
        logic.Check2ShowRetryView();
        Assert.False(logic.canShowRetryVideoFlg);

        logic.isRetryCountViewOpen = true;
        logic.Check2ShowRetryView();
        Assert.False(logic.canShowRetryVideoFlg);
    }

    [Fact]
    public void OnlyGroupsAAndBAreTheNormalReleaseStage()
    {
        Play.NewData();
        try
        {
            // Groups A and B count as the normal release stage and E does not.
            foreach (var (group, normal) in new[] { (GarvotroConstants.A_GROUP, true), (GarvotroConstants.B_GROUP, true), (GarvotroConstants.E_GROUP, false) })
            {
                ABTestManager.UIABTest_GroupId = group;
                Assert.Equal(normal, OrangeLogicManager.Instance.isNormalReleaseStage());
            }
        }
        finally { ABTestManager.UIABTest_GroupId = GarvotroConstants.E_GROUP; }
    }

    [Fact]
    public void TheHintPurchaseIsOffOnlyForAStoredIntegerOtherThanOne()
    {
        Play.NewData();
        var logic = OrangeLogicManager.Instance;
        // With nothing stored the purchase is on; "yes" is not an integer and keeps it on, "1"
        // keeps it on, and "0" or "2" switch it off.
        Assert.True(logic.GetcanCostGold2ShowHint());
        foreach (var (stored, on) in new[] { ("yes", true), ("1", true), ("0", false), ("2", false) })
        {
            PlayerPrefs.SetString("canCostGold2ShowHintKey", stored);
            Assert.Equal(on, logic.GetcanCostGold2ShowHint());
        }
    }
}
