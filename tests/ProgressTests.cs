/*
 * Follows the player's progress across levels, skins, the shop and saves. Each test launches fresh
 * with Play.NewData, and some quit and launch again in the same folder to prove what was written
 * to disk. Keys D, S and A win, restart and go back a level, and WinLevel1 wins Level1 by fire.
 * The wait after a win decides what is checked: the win screen, the skin popup or the next level.
 * Skin progress moves by 0.5 a win toward the first award and by 0.2 toward later ones.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// Reads the text of the TextMeshProUGUI on the named object, which must exist.
    /// </summary>
    static string Text(string name) => Play.Find(name).GetComponent<TextMeshProUGUI>().text;
    static string LevelName => Play.Get<LevelController>().currentLevelData.name;
    static SkinController Skins => Play.Get<SkinController>();

    /// <summary>Each figure shows the one skin object of the given type.</summary>
    static bool Wear(SkinType type) =>
        Play.Figures.All(f => f.skins.All(s => s.characterSkin.gameObject.activeSelf == (s.skinType == type)));

    /// <summary>Fire in level 1's oiled room downs every figure; the win and the next level follow.</summary>
    static void WinLevel1(float seconds = 8)
    {
        // The default 8 seconds covers the win screen, the coins and the next level's load;
        // shorter runs stop at the popup or earlier.
        Play.Tap("FireButton");
        EngineHost.Run(seconds);
    }

    [Fact]
    public void TheLoadingSceneShowsTheLogoFillsTheBarAndGivesWayToTheGameScene()
    {
        Play.NewData();
        EngineHost.LoadScene(0);
        var logo = Play.Find("Logo").GetComponent<Image>();
        var bar = Play.Find("ProgressBar").GetComponent<Image>();
        // The sprite is cleared so the next check proves the scene sets it itself on its first
        // frame.
        logo.sprite = null;

        EngineHost.Frame();
        Assert.Same(Resources.Load<Sprite>("UI/Logo cn"), logo.sprite);
        EngineHost.Frame();
        EngineHost.Frame();
        // After three frames the loading scene is still active, but the bar has begun to fill.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(bar.fillAmount > 0);

        // Within two more seconds scene 1 is active and no loading object is left.
        EngineHost.Run(2);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Null(Play.Find("Loading"));
        Assert.Null(Play.Find("Logo"));
        Assert.Null(Play.Get<LoadingScene>());
        Assert.Equal("Level1", LevelName);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AFirstStartMakesFreshDataAndStartsLevelOne()
    {
        Play.NewData();
        // No test level is set, so the level comes from the fresh save: index 0, Level1.
        Play.Start();

        Assert.Equal(0, Play.Data.level);
        // Only Default is unlocked, yet the table holds an entry for every SkinType value.
        Assert.Equal(new[] { SkinType.Default }, Play.Data.unlockedSkins.Where(s => s.Value).Select(s => s.Key));
        Assert.Equal(System.Enum.GetValues(typeof(SkinType)).Length, Play.Data.unlockedSkins.Count);
        Assert.Equal("Level1", LevelName);
        Assert.True(Play.Get<buttonFire>().isActive);
        Assert.True(Wear(SkinType.Default));
        Assert.Equal("1", Text("LevelText"));
        Assert.Equal("x3", Text("EnemyCount"));
        Assert.Equal("1x", Text("ButtonCount"));
        Assert.Equal("x0", Text("MoneyText"));
        // The trailing space is part of the event string that is matched.
        Assert.Contains("Stage enter_level 1 ", GarvotroAnalyticsManager.Events);
        Assert.Contains("Progression Start Level 1", GameAnalyticsSDK.GameAnalytics.Events);
        Assert.Null(Play.Get<ReviewView>());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheReviewPopupOpensOnceWhenTheThirdLevelStarts()
    {
        var dir = Play.NewData();
        Play.Start();
        // Each D press wins a level, so two presses reach index 2, the third level, where the
        // review popup opens.
        EngineHost.Press(KeyCode.D);
        EngineHost.Run(2);
        Assert.Null(Play.Get<ReviewView>());

        EngineHost.Press(KeyCode.D);
        EngineHost.Run(2);
        Assert.Equal(2, Play.Data.level);
        Assert.True(Play.Shown("ReviewView(Clone)"));
        Play.Tap("Close");
        EngineHost.Frame();
        Assert.Null(Play.Get<ReviewView>());

        // S restarts the same level, and the popup does not open a second time.
        EngineHost.Press(KeyCode.S);
        EngineHost.Run(2);
        Assert.Null(Play.Get<ReviewView>());

        // A relaunch in the same folder at level index 2 still keeps the popup closed, so it is
        // shown once, not once per start.
        EngineHost.Quit();
        Play.Launch(dir);
        Play.Start();
        Assert.Equal(2, Play.Data.level);
        Assert.Null(Play.Get<ReviewView>());
    }

    [Fact]
    public void AQuitSavesAndTheNextStartReadsTheLevelBack()
    {
        var dir = Play.NewData();
        Play.Start();
        EngineHost.Press(KeyCode.D);
        EngineHost.Run(2);
        Play.Tap("Shop");
        Play.Tap("BuyWithVideo");
        var bought = Play.Data.currentSkin;
        Assert.NotEqual(SkinType.Default, bought);

        EngineHost.Quit();
        // Read straight from disk after the quit, so these values are the ones that were saved.
        var saved = SaveLoadController.LoadData();
        Assert.Equal(1, saved.level);
        Assert.Equal(bought, saved.currentSkin);
        Assert.True(saved.unlockedSkins[bought]);

        Play.Launch(dir);
        Play.Start();
        Assert.Equal(1, Play.Data.level);
        Assert.Equal("Level2", LevelName);
        Assert.Equal("2", Text("LevelText"));
        Assert.True(Wear(bought));
        Play.Tap("Shop");
        EngineHost.Frame();
        // The bought skin's shop button is enabled after the relaunch.
        Assert.True(Play.Find("Skin " + bought).GetComponent<Button>().enabled);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void APauseOrAResumeSavesWhatIsOnlyInMemoryAndAQuitClearsTheStage()
    {
        Play.NewData();
        Play.Start();
        Play.Tap("Shop");
        EngineHost.Frame();
        Play.Tap("BuyWithVideo");
        var bought = Play.Data.currentSkin;
        // The ?. allows for no save file at all on a fresh launch; either way the bought skin is
        // only in memory so far.
        Assert.NotEqual(bought, SaveLoadController.LoadData()?.currentSkin);

        // The pause writes the bought skin, and the resume then writes the switch back to Default.
        EngineHost.Pause(true);
        Assert.Equal(bought, SaveLoadController.LoadData().currentSkin);
        Play.Tap("Skin Default");
        EngineHost.Pause(false);
        Assert.Equal(SkinType.Default, SaveLoadController.LoadData().currentSkin);

        // IncreaseStage writes stage 1 at once, and the quit writes stage 0.
        Play.Get<GameController>().IncreaseStage();
        Assert.Equal(1, SaveLoadController.LoadData().stage);
        EngineHost.Quit();
        Assert.Equal(0, SaveLoadController.LoadData().stage);
    }


    [Fact]
    public void AWinPaysTheLevelsCoinsAddsHalfTheFirstSkinAndLoadsTheNextLevel()
    {
        Play.NewData();
        Play.Start();
        Play.Tap("FireButton");
        EngineHost.Run(3.5f);
        Assert.True(Play.Shown("WinScreen"));
        // One win fills the first award to 0.5, in the controller and in the save data alike.
        Assert.Equal(0.5f, Skins.GetSkinProgression());
        Assert.Equal(0.5f, Play.Data.currentSkinProgression);
        EngineHost.Run(1);
        // The coins arrive a second after the win screen.
        Assert.Equal(10, Play.Data.money);

        // By 7.5 seconds after the tap the next level is loaded and both popups are closed.
        EngineHost.Run(3);
        Assert.Equal(1, Play.Data.level);
        Assert.Equal("Level2", LevelName);
        Assert.False(Play.Shown("WinScreen"));
        Assert.False(Play.Shown("SkinPopUp"));
        Assert.Equal("x10", Text("MoneyText"));
        Assert.Equal("2", Text("LevelText"));
        Assert.Empty(EngineHost.Errors);
    }

    /// <summary>A save at level index 11, past the nine levels and the nine rewards.</summary>
    [Fact]
    public void PastTheLastLevelARandomLevelLoadsAndAWinPaysTheLastReward()
    {
        var dir = Play.NewData();
        Play.Start();
        // Only the in-memory level is set; the quit writes it and the relaunch reads it back.
        Play.Data.level = 11;
        EngineHost.Quit();
        Play.Launch(dir);
        Play.Start();
        // Past the last level, a level from the list is loaded.
        Assert.Contains(LevelName, Levels.Names);

        // A rewarded ad passes the level, paying 50, the last reward, and moving on to index 12.
        Play.Get<DraroNorAdController>().PlayRewardedAd();
        EngineHost.Run(5);
        Assert.Equal(50, Play.Data.money);
        Assert.Equal(12, Play.Data.level);
        Assert.Contains(LevelName, Levels.Names);
    }


    [Fact]
    public void TheSecondWinOffersTheAwardSkinAndGetUnlocksAndEquipsIt()
    {
        Play.NewData();
        Play.Start("Level1");
        // Two wins at 0.5 each fill the award; the shorter second run stops while the popup is
        // open.
        WinLevel1();
        WinLevel1(5.5f);
        Assert.True(Play.Shown("SkinPopUp"));
        Assert.True(Play.Shown("Popup Police"));
        // The GetSkin button shows about 1.1 seconds after the popup, and the level stays at 1
        // while the popup is open.
        Assert.False(Play.Shown("GetSkin"));
        EngineHost.Run(1.1f);
        Assert.True(Play.Shown("GetSkin"));
        Assert.True(Play.Shown("GiveUp"));
        Assert.Equal(1, Play.Data.level);

        Play.Tap("GetSkin");
        Assert.True(Play.Data.unlockedSkins[SkinType.Police]);
        Assert.Equal(SkinType.Police, Play.Data.currentSkin);
        Assert.False(Play.Shown("SkinPopUp"));
        // Police leaves the award list, Cowboy is next, and its progress starts at 0.
        Assert.DoesNotContain(SkinType.Police, Skins.skinAwards);
        Assert.Equal(SkinType.Cowboy, Skins.currentSkinOnProgress);
        Assert.Equal(0f, Skins.GetSkinProgression());

        // Closing the popup lets the next level load.
        EngineHost.Run(2);
        Assert.Equal(2, Play.Data.level);
        Assert.True(Wear(SkinType.Police));
        Assert.Empty(EngineHost.Errors);
    }


    [Fact]
    public void AClaimedSkinsProgressIsSavedEmptySoARestartedGameNeedsTheLevelsAgain()
    {
        var dir = Play.NewData();
        Play.Start("Level1");
        WinLevel1();
        // A longer second run than above, so the popup is open when GetSkin is tapped.
        WinLevel1(7);
        Play.Tap("GetSkin");
        EngineHost.Run(2);
        EngineHost.Quit();

        Play.Launch(dir);
        Play.Start("Level1");
        WinLevel1(5.5f);
        Assert.False(Play.Shown("SkinPopUp"));
        // After the relaunch one win gives 0.2, not the 0.5 of the first award, checked to four
        // decimal places.
        Assert.Equal(0.2f, Skins.GetSkinProgression(), 4);
    }

    [Fact]
    public void GivingUpDropsTheAwardMovesOnAndTheNextAwardNeedsFiveLevels()
    {
        Play.NewData();
        Play.Start("Level1");
        WinLevel1();
        WinLevel1(7);
        Play.Tap("GiveUp");
        Assert.False(Play.Shown("SkinPopUp"));
        // Giving up removes Police from the award list without unlocking or equipping it.
        Assert.Equal(new[] { SkinType.Cowboy, SkinType.Ninja, SkinType.Robot }, Play.Data.skinAwards);
        Assert.False(Play.Data.unlockedSkins[SkinType.Police]);
        Assert.Equal(SkinType.Default, Play.Data.currentSkin);

        EngineHost.Run(3);
        Assert.Equal(2, Play.Data.level);
        Assert.Equal(SkinType.Cowboy, Skins.currentSkinOnProgress);
        WinLevel1(4);
        // One win gives 0.2, so the next award needs five wins.
        Assert.Equal(0.2f, Skins.GetSkinProgression(), 4);
    }

    [Fact]
    public void AnAwardThePlayerAlreadyOwnsIsSkippedForTheNextOne()
    {
        Play.NewData();
        Play.Start("Level1");
        WinLevel1();
        WinLevel1(7);
        // Cowboy is marked owned while the popup is still open, so the give up skips it.
        Play.Data.unlockedSkins[SkinType.Cowboy] = true;
        Play.Tap("GiveUp");
        Assert.Equal(new[] { SkinType.Ninja, SkinType.Robot }, Play.Data.skinAwards);
        Assert.Equal(SkinType.Ninja, Skins.currentSkinOnProgress);
    }

    [Fact]
    public void TheShopEquipsUnlockedSkinsAndTheDeskIgnoresTapsWhileItIsOpen()
    {
        Play.NewData();
        Play.Start();
        Play.Tap("Shop");
        Assert.True(Play.Get<SkinPanel>().isPanelActive);
        // While the shop is open, a fire tap leaves the fire button active.
        Play.Tap("FireButton");
        EngineHost.Run(1);
        Assert.True(Play.Get<buttonFire>().isActive);

        Play.Tap("Skin Police");
        // Tapping a locked skin does not equip it.
        Assert.Equal(SkinType.Default, Play.Data.currentSkin);
        Play.Tap("BuyWithVideo");
        var bought = Play.Data.currentSkin;
        Play.Tap("Skin Default");
        Assert.True(Wear(SkinType.Default));
        Play.Tap("Skin " + bought);
        Assert.True(Wear(bought));
        // The equipped skin's button turns green and the others are white.
        Assert.Equal(Color.green, Play.Find("Skin " + bought).GetComponent<Image>().color);
        Assert.Equal(Color.white, Play.Find("Skin Default").GetComponent<Image>().color);

        Play.Tap("CloseShop");
        Assert.False(Play.Get<SkinPanel>().isPanelActive);
        Assert.False(Play.Shown("SkinPanel"));
        Play.Tap("FireButton");
        // With the shop closed, the tap takes effect at once.
        Assert.False(Play.Get<buttonFire>().isActive);
    }

    [Fact]
    public void BuyingWithCoinsSpendsThePriceRaisesItAndNeedsEnoughCoins()
    {
        Play.NewData();
        Play.Start();
        var mark = Play.Find("Exclamation").GetComponent<Image>();
        // The shop mark shows only once the coins reach the price of 200.
        Assert.False(mark.enabled);
        Play.Get<GameController>().AddMoney(200);
        Assert.True(mark.enabled);

        Play.Tap("Shop");
        Play.Tap("BuyWithCoins");
        // A purchase spends the 200 and raises the price to 300.
        Assert.Equal(0, Play.Data.money);
        Assert.Equal(300, Play.Data.skinPrice);
        Assert.Equal("x300", Text("Price"));
        Assert.Equal(2, Play.Data.unlockedSkins.Count(s => s.Value));
        Assert.True(Play.Data.unlockedSkins[Play.Data.currentSkin]);
        Assert.NotEqual(SkinType.Default, Play.Data.currentSkin);
        Assert.False(mark.enabled);

        // At 299 the player is one coin short of the new price, so the mark stays off and the buy
        // below does nothing.
        Play.Get<GameController>().AddMoney(299);
        Assert.False(mark.enabled);
        Play.Tap("BuyWithCoins");
        Assert.Equal(299, Play.Data.money);
        Assert.Equal(300, Play.Data.skinPrice);
        Assert.Equal(2, Play.Data.unlockedSkins.Count(s => s.Value));
    }

    [Fact]
    public void BuyingWithAVideoUnlocksASkinAndAFailedVideoBuysNothing()
    {
        Play.NewData();
        Play.Start();
        Play.Tap("Shop");
        Play.Get<SDK>().video = SDK.Video_.fail;
        // A failed video returns the time scale to 1 and leaves the price and the unlocks as they
        // were.
        Play.Tap("BuyWithVideo");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(200, Play.Data.skinPrice);
        Assert.Single(Play.Data.unlockedSkins, s => s.Value);

        Play.Get<SDK>().video = SDK.Video_.Finish;
        Play.Tap("BuyWithVideo");
        // A video purchase raises the price as well but costs no coins.
        Assert.Equal(300, Play.Data.skinPrice);
        Assert.Equal(0, Play.Data.money);
        Assert.Equal(2, Play.Data.unlockedSkins.Count(s => s.Value));
        Assert.True(Wear(Play.Data.currentSkin));
        Assert.NotEqual(SkinType.Default, Play.Data.currentSkin);
    }

    [Fact]
    public void UnlockingEverySkinHidesTheBuyButtonsAlsoAtTheNextStart()
    {
        var dir = Play.NewData();
        Play.Start();
        Play.Tap("Shop");
        // Three video buys leave skins to buy, so the buttons stay up; the fourth unlocks every
        // entry in the table.
        for (int i = 0; i < 3; i++) Play.Tap("BuyWithVideo");
        Assert.True(Play.Shown("BuyWithCoins"));
        Play.Tap("BuyWithVideo");
        Assert.True(Play.Data.unlockedSkins.Values.All(u => u));
        Assert.True(Play.Data.allSkinsUnlocked);
        Assert.False(Play.Shown("BuyWithCoins"));
        Assert.False(Play.Shown("BuyWithVideo"));

        // After a relaunch the buttons stay hidden, so the unlock state comes from the save.
        EngineHost.Quit();
        Play.Launch(dir);
        Play.Start();
        Play.Tap("Shop");
        Assert.True(Play.Shown("SkinPanel"));
        Assert.False(Play.Shown("BuyWithCoins"));
        Assert.False(Play.Shown("BuyWithVideo"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void KeysWinRestartAndGoBackALevel()
    {
        Play.NewData();
        Play.Start();
        EngineHost.Press(KeyCode.D);
        EngineHost.Run(2);
        Assert.Equal(1, Play.Data.level);
        Assert.Equal("Level2", LevelName);

        Play.Tap("OilButton");
        EngineHost.Run(1);
        // After an oil tap, S restarts Level2: the oil button is usable again and the fail event
        // uses the 1-based level number.
        EngineHost.Press(KeyCode.S);
        EngineHost.Run(3);
        Assert.Equal(1, Play.Data.level);
        Assert.Equal("Level2", LevelName);
        Assert.True(Play.Get<ButtonOil>().isActive);
        Assert.Contains("Progression Fail Level 2", GameAnalyticsSDK.GameAnalytics.Events);

        EngineHost.Press(KeyCode.A);
        // Right after A, before the reload, every figure is frozen and its animator is off.
        Assert.All(Play.Figures, f => Assert.False(f.canMove));
        Assert.All(Play.Figures, f => Assert.False(f.anim.enabled));
        EngineHost.Run(2);
        Assert.Equal(0, Play.Data.level);
        Assert.Equal("Level1", LevelName);
        Assert.Equal(3, Play.Standing);
        Assert.Empty(EngineHost.Errors);
    }
}
