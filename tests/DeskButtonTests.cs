/*
 * Checks each desk button in the level made for it. Every test starts a fresh launch in a new data
 * folder, opens the game scene with a named level, taps buttons by object name and runs the engine
 * host for a set number of seconds before it asserts. Results are read through Play: Standing
 * counts figures that are alive and not flagged isShouldntKill, and Shown checks that an object of
 * that name can be found. Timing matters, since some tests check a state just before and just
 * after a spread ends.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DeskButtonTests
{
    /// <summary>
    /// Single throws when no figure or more than one figure has the name, so a renamed or doubled
    /// figure fails the test here.
    /// </summary>
    static EnemyEvents Figure(string name) => Play.Figures.Single(f => f.name == name);
    /// <summary>
    /// Read again on each use, so it follows the level object that is current at that moment.
    /// </summary>
    static Transform Level => Play.Get<LevelBaseController>().transform;

    [Fact]
    public void FireInAnOiledRoomDownsEveryFigureAndShowsTheWinScreen()
    {
        Play.NewData();
        Play.Start("Level1");
        Play.Tap("FireButton");
        EngineHost.Run(3.5f);
        Assert.Equal(0, Play.Standing);
        Assert.True(Play.Shown("WinScreen"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void FireWithoutOilLeavesTheFiguresStandingAndTheRunningFanWidensTheFlame()
    {
        Play.NewData();
        Play.Start("Level2");
        // The true argument also finds the collision object while it is inactive, so its transform
        // is held before any fire starts.
        var burn = Level.GetComponentInChildren<CollisionController>(true).transform;
        Play.Tap("FireButton");
        EngineHost.Run(3);
        // With no oil the flame keeps its unit scale and all three figures stay up.
        Assert.Equal(Vector3.one, burn.localScale);
        Assert.Equal(3, Play.Standing);

        // A second fresh launch, so nothing from the first fire carries into the fan run.
        Play.NewData();
        Play.Start("Level2");
        burn = Level.GetComponentInChildren<CollisionController>(true).transform;
        Play.Tap("FanButton");
        // The fan runs 1.2 seconds before the fire is tapped.
        EngineHost.Run(1.2f);
        Play.Tap("FireButton");
        EngineHost.Run(1);
        // The fan widens the flame from scale 1 to 10 on x and z, checked to three decimal places;
        // only figures 1 and 2 fall inside it.
        Assert.Equal(10f, burn.localScale.x, 3);
        Assert.Equal(10f, burn.localScale.z, 3);
        Assert.False(Figure("Figure 1").isAlive);
        Assert.False(Figure("Figure 2").isAlive);
        Assert.True(Figure("Figure 3").isAlive);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void WaterSpreadsAndTheRoomTurnsWaterWhenTheSpreadEnds()
    {
        Play.NewData();
        Play.Start("Level3");
        var surface = Play.Get<WaterSurface>().transform;
        Play.Tap("WaterButton");
        // At 1.85 seconds the spread is not finished, so the room is still None.
        EngineHost.Run(1.85f);
        Assert.Equal(LevelBaseController.RoomSituation.None, Play.Get<LevelBaseController>().roomSituation);
        // At 2.15 seconds the surface is at its full 8 by 8 scale and the room has turned Water,
        // so the switch happens between the two checks.
        EngineHost.Run(0.3f);
        Assert.Equal(new Vector3(8, 1, 8), surface.localScale);
        Assert.Equal(LevelBaseController.RoomSituation.Water, Play.Get<LevelBaseController>().roomSituation);
    }

    [Fact]
    public void OilSpreadsAndTheRoomTurnsOilOnlyAfterTheSpread()
    {
        Play.NewData();
        Play.Start("Level2");
        var surface = Play.Get<OilSurface>().transform;
        Play.Tap("OilButton");
        // Oil takes longer: still None at 2.15 seconds, then Oil with the full surface by 2.45.
        EngineHost.Run(2.15f);
        Assert.Equal(LevelBaseController.RoomSituation.None, Play.Get<LevelBaseController>().roomSituation);
        EngineHost.Run(0.3f);
        Assert.Equal(new Vector3(8, 1, 8), surface.localScale);
        Assert.Equal(LevelBaseController.RoomSituation.Oil, Play.Get<LevelBaseController>().roomSituation);
    }

    [Fact]
    public void LightningInADryRoomDownsEveryFigure()
    {
        Play.NewData();
        Play.Start("Level3");
        Play.Tap("LightningButton");
        // One frame is enough: a strike in a dry room downs every figure at once.
        EngineHost.Frame();
        Assert.Equal(0, Play.Standing);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void LightningAfterTheWaterHasSpreadDownsOnlyTheFigureInTheStrike()
    {
        Play.NewData();
        Play.Start("Level3");
        Play.Tap("WaterButton");
        // 2.5 seconds is past the 2.15 by which the water test sees the room turn Water.
        EngineHost.Run(2.5f);
        Play.Tap("LightningButton");
        EngineHost.Run(1);
        Assert.False(Figure("Figure 1").isAlive);
        Assert.True(Figure("Figure 2").isAlive);
        Assert.True(Figure("Figure 3").isAlive);
    }

    [Fact]
    public void TheGunsKillerBallDownsTheFiguresBehindTheRaisedFence()
    {
        Play.NewData();
        Play.Start("Level4");
        Play.Tap("FenceButton");
        // The fence is raised 2.2 seconds before the gun fires.
        EngineHost.Run(2.2f);
        Play.Tap("GunButton");
        EngineHost.Run(2.5f);
        Assert.Equal(0, Play.Standing);
        Assert.True(Play.Shown("WinScreen"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AKillerBallStopsAtTheFenceWhileItIsDown()
    {
        Play.NewData();
        Play.Start("Level4");
        Play.Tap("GunButton");
        // With the fence down, after half a second the ball has stopped dead on the near side of
        // the fence, at a lower z.
        EngineHost.Run(0.5f);
        var ball = Play.Find("CannonBall(Clone)");
        Assert.Equal(Vector3.zero, ball.GetComponent<Rigidbody>().velocity);
        Assert.True(ball.transform.position.z < Play.Find("Fence").transform.position.z);
        EngineHost.Run(1);
        // One second later two figures still stand, so the ball did not get through to all of
        // them.
        Assert.Equal(2, Play.Standing);
    }

    [Fact]
    public void AMagnetThatIsOnFromItsFirstFramePullsTheMetalAtOnce()
    {
        Play.NewData();
        Play.Start("Level5");
        // The magnet is built in code, wired to the level and switched on before its first frame
        // runs, so the first frame must already pull.
        var magnet = new GameObject("Magnet 2").AddComponent<MagnetController>();
        magnet._levelBaseController = Play.Get<LevelBaseController>();
        magnet.speed = 1;
        magnet.isMagnetic = true;
        EngineHost.Frame();
        Assert.Empty(EngineHost.Errors);
        Assert.NotEqual(Vector3.zero, Play.Find("Metal 1").GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void TheMagnetPullsTheKillerMetalThroughTheGatheredFigures()
    {
        Play.NewData();
        Play.Start("Level5");
        Play.Tap("CoinButton");
        // The coins gather the figures at the gold first, as the coin test shows, and then the
        // magnet drags the metal through them.
        EngineHost.Run(1.5f);
        Play.Tap("MagnetButton");
        EngineHost.Run(1.5f);
        // The metal has moved past x = 1.
        Assert.True(Play.Find("Metal 1").transform.position.x > 1);
        Assert.Equal(0, Play.Standing);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CoinsGatherTheFiguresAtTheGoldInTheWinState()
    {
        Play.NewData();
        Play.Start("Level5");
        // The gold's bounds are taken before the tap, so the figures are checked against where the
        // gold stood at the start.
        var gold = Play.Get<GoldController>().GetComponent<Collider>().bounds;
        Play.Tap("CoinButton");
        EngineHost.Run(1.5f);
        Assert.All(Play.Figures, f =>
        {
            // Each figure's position is moved to the height of the gold's centre, so only its x
            // and z are tested against the bounds.
            Assert.True(gold.Contains(new Vector3(f.transform.position.x, gold.center.y, f.transform.position.z)));
            Assert.Equal(EnemyState.Win, f.enemyState);
            // The last trigger set on the figure's animator must be Win.
            Assert.Equal("Win", f.anim.triggers.Last());
        });
        Assert.Equal(3, Play.Standing);
    }

    [Fact]
    public void GravityTurnsUpwardAndTheFiguresGoRagdoll()
    {
        Play.NewData();
        Play.Start("Level6");
        Play.Tap("GravityButton");
        EngineHost.Run(1.2f);
        // Gravity is now +9.8 upward, checked to three decimal places.
        Assert.Equal(9.8f, Physics.gravity.y, 3);
        // Figures flagged isShouldntKill are left out of the ragdoll check.
        Assert.All(Play.Figures.Where(f => !f.isShouldntKill), f =>
        {
            Assert.True(f.gravited);
            Assert.False(f.canMove);
            Assert.False(f.anim.enabled);
        });
    }

    /// <summary>Gravity, then the black hole to end the level: the next level has gravity downward again.</summary>
    [Fact]
    public void UpwardGravityEndsWithTheLevel()
    {
        Play.NewData();
        Play.Start("Level6");
        Play.Tap("GravityButton");
        EngineHost.Run(1.5f);
        Play.Tap("BlackholeButton");
        // Eight seconds cover the black hole, the win and the next level's load.
        EngineHost.Run(8);
        Assert.Equal(1, Play.Data.level);
        // The next level is back at the exact downward vector of -9.81.
        Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
    }
}
