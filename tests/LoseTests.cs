/*
 * Tests the lost level. LoseLevel3 leaves Level3 in a state where one figure falls and two stand,
 * then each test checks the lose screen, the restart or the paid pass. The helper returns right
 * after the lightning tap, so each test chooses how long to run from that point.
 */
using UnityEngine;
using Xunit;

public class LoseTests
{
    /// <summary>Water, then lightning in the wet room: one figure goes down and two stand.</summary>
    internal static void LoseLevel3()
    {
        Play.NewData();
        Play.Start("Level3");
        Play.Tap("WaterButton");
        EngineHost.Run(2.5f);
        Play.Tap("LightningButton");
    }

    [Fact]
    public void TheLoseScreenOpensThreeSecondsAfterTheLastButtonWithFiguresStanding()
    {
        LoseLevel3();
        // At 3.5 seconds after the lightning tap the screen is still closed, and it opens within
        // the next second.
        EngineHost.Run(3.5f);
        Assert.False(Play.Shown("LoseScreen"));
        var log = Play.Log(() => EngineHost.Run(1));
        Assert.True(Play.Shown("LoseScreen"));
        Assert.Equal(2, Play.Standing);
        // Exactly one haptic failure line is written during the second in which the screen opens.
        Assert.Single(log.Split('\n'), line => line.Contains("[Haptic] Failure"));
    }

    [Fact]
    public void NoThanksRestartsTheSameLevel()
    {
        LoseLevel3();
        EngineHost.Run(5);
        Play.Tap("NoThanks");
        EngineHost.Run(3);
        Assert.False(Play.Shown("LoseScreen"));
        Assert.Equal(0, Play.Data.level);
        Assert.Equal(3, Play.Standing);
        // After the restart the lightning button can be used again.
        Assert.True(Find<ButtonLightning>().isActive);
    }

    [Fact]
    public void PassLevelPlaysTheRewardedVideoAndWins()
    {
        LoseLevel3();
        EngineHost.Run(5);
        Play.Tap("PassLevel");
        // Right after the tap the time scale is back to 1.
        Assert.Equal(1f, Time.timeScale);
        EngineHost.Run(5);
        Assert.Equal(1, Play.Data.level);
        // Passing by video still pays the first level's 10 coins.
        Assert.Equal(10, Play.Data.money);
    }

    [Fact]
    public void AFailedVideoLeavesTheLevelLostAndTheGameRunning()
    {
        LoseLevel3();
        EngineHost.Run(5);
        Play.Get<SDK>().video = SDK.Video_.fail;
        Play.Tap("PassLevel");
        EngineHost.Run(5);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Play.Shown("LoseScreen"));
        Assert.Equal(0, Play.Data.level);
    }

    static T Find<T>() where T : Object => Play.Get<T>();
}
