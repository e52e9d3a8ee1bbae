/*
 * Exercises level traps end to end. Each test calls Play.NewData and Play.Start to load a level,
 * fires a trap by tapping its button or calling a component directly, advances time with
 * EngineHost.Run or EngineHost.Frame, and then asserts on figure state, positions, shown screens
 * and component flags. Run times add up within a test, so each assertion depends on the total time
 * since the tap. The helpers at the bottom find figures and bombs by name, compare vectors within
 * 0.01, and step frames until a condition holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrapTests
{
    [Fact]
    public void TheBlackHoleSwallowsTheFiguresInItsCircleAndSparesTheOneOutside()
    {
        Play.NewData();
        Play.Start("Level6");
        Play.Tap("BlackholeButton");
        EngineHost.Run(2.5f);
        // Figures with isShouldntKill set are left out here, and the VIP is asserted alive
        // separately afterwards.
        foreach (var figure in Play.Figures.Where(f => !f.isShouldntKill))
        {
            Assert.False(figure.isAlive);
            // A swallowed figure must have shrunk to zero scale, within Near's 0.01 distance.
            Near(Vector3.zero, figure.transform.localScale);
        }
        Assert.True(Figure("VIP").isAlive);
        // DOTween.Kill returns how many tweens it killed, so 0 means no tween is left on the
        // missile's transform after 2.5 s.
        Assert.Equal(0, DG.Tweening.DOTween.Kill(Play.Get<BlackholeController>().missile.transform));
        EngineHost.Run(1);
        Assert.True(Play.Shown("WinScreen"));
    }

    [Fact]
    public void DowningTheFigureToProtectLosesAtOnceAndNoWinFollows()
    {
        Play.NewData();
        Play.Start("Level6");
        // The VIP is downed by hand before any trap fires, and the lose screen must already show.
        Figure("VIP").KillAvatar();
        Assert.True(Play.Shown("LoseScreen"));

        // Even after the loss the black hole still downs every figure within 6 s, yet no win
        // screen appears and Play.Data.level stays 0.
        Play.Tap("BlackholeButton");
        EngineHost.Run(6);
        Assert.Equal(0, Play.Standing);
        Assert.False(Play.Shown("WinScreen"));
        Assert.Equal(0, Play.Data.level);
    }

    [Fact]
    public void TheAligatorsJawsRiseAndTakeTheFigureAboveThem()
    {
        Play.NewData();
        Play.Start("Level7");
        Play.Tap("AligatorButton");
        EngineHost.Run(3);
        Near(new Vector3(4, 0, 1), Play.Find("Jaws").transform.position);
        Assert.False(Figure("Figure 2").isAlive);
        Assert.True(Figure("Figure 1").isAlive);
    }

    [Fact]
    public void TheFanBlowsTheFiguresIntoTheCrateAndTheSpikes()
    {
        Play.NewData();
        Play.Start("Level9");
        Play.Tap("FanButton");
        EngineHost.Run(2.5f);
        Assert.Equal(0, Play.Standing);
        // The crate's broke flag records that it was hit.
        Assert.True(Play.Find("Crate").GetComponent<DestroyeableObjects>().broke);
        EngineHost.Run(1.5f);
        Assert.True(Play.Shown("WinScreen"));
    }

    [Fact]
    public void TheFenceRisesOnePointSixOverTwoSeconds()
    {
        Play.NewData();
        Play.Start("Level4");
        var fence = Play.Find("Fence").transform;
        Play.Tap("FenceButton");
        EngineHost.Run(1);
        // After 1 s the fence must be partway up, with y between 0.1 and 1.5. This rejects both an
        // instant jump and no movement.
        Assert.InRange(fence.position.y, 0.1f, 1.5f);
        EngineHost.Run(1.1f);
        // At 2.1 s, just past the two-second rise, it rests at (0, 1.6, -4).
        Near(new Vector3(0, 1.6f, -4), fence.position);
    }

    [Fact]
    public void TheHammerSmashesAndItsHeadDownsTheFigureItLandsOn()
    {
        Play.NewData();
        Play.Start("Level7");
        Play.Tap("HammerButton");
        // The tap is checked only by the Smash trigger on the Hammer's Animator. The blow itself
        // is produced next by moving the head.
        Assert.Contains("Smash", Play.Find("Hammer").GetComponent<Animator>().triggers);

        // The head is placed one unit above Figure 1 by hand instead of waiting for the animation,
        // so a 0.1 s step lets the hit register.
        Play.Find("HammerHead").transform.position = Play.Find("Figure 1").transform.position + Vector3.up;
        EngineHost.Run(0.1f);
        Assert.False(Figure("Figure 1").isAlive);
        Assert.True(Figure("Figure 2").isAlive);
    }

    [Fact]
    public void ThePunchStrikesTheFigureInItsPathAndDrawsBack()
    {
        Play.NewData();
        Play.Start("Level7");
        Play.Tap("PunchButton");
        // After 0.2 s Figure 1 must be down while Figure 2 still stands.
        EngineHost.Run(0.2f);
        Assert.False(Figure("Figure 1").isAlive);
        Assert.True(Figure("Figure 2").isAlive);
        EngineHost.Run(1);
        Near(new Vector3(-7, 1, -2), Play.Find("Fist").transform.position);
    }

    [Fact]
    public void TheFloorTiltsAndComesBackWhileTheFiguresFleeThenRun()
    {
        Play.NewData();
        Play.Start("Level9");
        var floor = Play.Find("Floor").transform;
        Play.Tap("SlopeButton");
        EngineHost.Run(1.5f);
        // Rotation is compared by turning Vector3.right, so at 1.5 s the floor's x axis must match
        // right turned -35 degrees about z.
        Near(Quaternion.Euler(0, 0, -35) * Vector3.right, floor.rotation * Vector3.right);
        Assert.All(Play.Figures, f => Assert.Equal(EnemyState.FearRunLeft, f.enemyState));

        EngineHost.Run(1.7f);
        Near(Vector3.right, floor.rotation * Vector3.right);
        // Positions are sampled at 3.2 s, with the floor level again. The next 0.5 s must move
        // each figure more than 0.3, so a Running state without movement fails.
        var before = Play.Figures.Select(f => f.transform.position).ToArray();
        EngineHost.Run(0.5f);
        Assert.All(Play.Figures, f => Assert.Equal(EnemyState.Running, f.enemyState));
        Assert.All(Play.Figures.Zip(before), p => Assert.True(Vector3.Distance(p.First.transform.position, p.Second) > 0.3f));
    }

    [Fact]
    public void WithoutARunAfterTheTiltTheFiguresStandStillAgain()
    {
        Play.NewData();
        // The level prefab's isFearRunAfterTilting is switched off before Play.Start is called.
        Resources.Load<LevelData>("Levels/Level9").levelObject.GetComponent<LevelBaseController>().isFearRunAfterTilting = false;
        Play.Start("Level9");
        Play.Tap("SlopeButton");
        EngineHost.Run(3.5f);
        Assert.All(Play.Figures, f =>
        {
            Assert.Equal(EnemyState.Standing, f.enemyState);
            Assert.True(f.GetComponent<Rigidbody>().isKinematic);
        });
    }

    [Fact]
    public void TheDeskStaysLockedUntilTheFloorIsLevelAgain()
    {
        Play.NewData();
        Play.Start("Level9");
        var fan = Play.Get<FanController>();
        Play.Tap("SlopeButton");
        EngineHost.Run(2);
        // At 2 s the floor is still tilted and the fan tap must be ignored. At 4 s it is level,
        // and the same tap turns the fan on.
        Play.Tap("FanButton");
        Assert.False(fan.active);
        EngineHost.Run(2);
        Play.Tap("FanButton");
        Assert.True(fan.active);
    }

    [Fact]
    public void ACannonBallWakesTheHiveWhoseBeesChaseEveryFigureDown()
    {
        Play.NewData();
        Play.Start("Level8");
        Play.Tap("GunButton");
        EngineHost.Run(0.6f);
        var bees = Play.Get<LevelController>().currentLevelObject.GetComponentsInChildren<BeeChase>();
        // Comparing sorted figures with sorted bee targets requires exactly one bee per figure,
        // with no figure chased twice.
        Assert.Equal(Play.Figures.OrderBy(f => f.name), bees.Select(b => b.target.GetComponent<EnemyEvents>()).OrderBy(f => f.name));
        Assert.All(Play.Figures, f => Assert.Equal(EnemyState.Running, f.enemyState));

        EngineHost.Run(1.4f);
        Assert.Equal(3, Play.Standing);
        // At 2 s three figures still stand, and every bee is within 0.5 of its target on the
        // ground plane, since Flat drops y.
        Assert.All(bees, b => Assert.True(Flat(b.transform.position - b.target.transform.position).magnitude < 0.5f));
        EngineHost.Run(0.8f);
        Assert.Equal(0, Play.Standing);
    }

    [Fact]
    public void ACannonBallBreaksTheCrateWhosePlanksFadeAndGo()
    {
        Play.NewData();
        Play.Start("Level8");
        var crate = Play.Find("Crate");
        // Renderers are captured before the shot, because by the end the crate has no children
        // left.
        var planks = crate.GetComponentsInChildren<MeshRenderer>();
        Play.Tap("GunButton");
        EngineHost.Run(0.6f);
        Assert.False(crate.GetComponent<Collider>().enabled);
        Assert.All(planks, p => Assert.False(p.GetComponent<Rigidbody>().isKinematic));

        EngineHost.Run(1);
        // At 1.6 s every plank must be partly faded, with alpha between 0.05 and 0.95.
        Assert.All(planks, p => Assert.InRange(p.material.color.a, 0.05f, 0.95f));
        EngineHost.Run(1);
        Assert.Equal(0, crate.transform.childCount);
    }

    [Fact]
    public void FanThenFireSetsOffBothBombs()
    {
        Play.NewData();
        Play.Start("Level2");
        Play.Tap("FanButton");
        EngineHost.Run(1);
        Play.Tap("FireButton");
        EngineHost.Run(0.5f);
        Assert.All(Bombs(), b =>
        {
            Assert.True(b.isExploaded);
            Assert.False(b.GetComponent<MeshRenderer>().enabled);
            Assert.True(b.GetComponentInChildren<ParticleSystem>().isPlaying);
        });
    }

    /// <summary>Bomb 1 set off as the flame's trigger sets it off, before the flame reaches anything else.</summary>
    [Fact]
    public void ABombDownsTheFigureNearItAndSetsOffTheNextBombAQuarterSecondLater()
    {
        Play.NewData();
        Play.Start("Level2");
        var bombs = Bombs();
        // Bombs() sorts by name, so this is the first bomb by name. Its blast must down Figure 1
        // within this same call.
        bombs[0].OnActivate();
        Assert.False(Figure("Figure 1").isAlive);
        Assert.True(Figure("Figure 2").isAlive);
        Assert.True(Figure("Figure 3").isAlive);

        // The chain delay must lie between 0.2 and 0.3 s: the second bomb has not gone off at 0.2
        // s but has at 0.3 s.
        EngineHost.Run(0.2f);
        Assert.False(bombs[1].isExploaded);
        EngineHost.Run(0.1f);
        Assert.True(bombs[1].isExploaded);
    }

    [Fact]
    public void TheBallTakesTheGatesLayerInsideItAndTheExitLayerAfter()
    {
        Play.NewData();
        Play.Start("Level9");
        var ball = Play.Find("Ball");
        Play.Tap("FanButton");
        // RunUntil steps single frames, so the layer is read as soon as the ball passes x 1.5, and
        // again past x 3.5.
        RunUntil(() => ball.transform.position.x > 1.5f);
        Assert.Equal(8, ball.layer);
        RunUntil(() => ball.transform.position.x > 3.5f);
        Assert.Equal(9, ball.layer);
    }

    [Fact]
    public void WalkingFiguresWanderAndPatrolsGoBackAndForthBetweenTheirPoints()
    {
        Play.NewData();
        Play.Start("Level1");
        var start = Play.Figures.Select(f => f.transform.position).ToArray();
        EngineHost.Run(1);
        // On Level1 each figure must move between 0.1 and 1.1 units in one second.
        Assert.All(Play.Figures.Zip(start), p => Assert.InRange(Vector3.Distance(p.First.transform.position, p.Second), 0.1f, 1.1f));

        Play.NewData();
        Play.Start("Level4");
        // Each figure's z is sampled every 0.1 s for 7 s.
        var path = Play.Figures.ToDictionary(f => f, f => new List<float>());
        for (int i = 0; i < 70; i++)
        {
            EngineHost.Run(0.1f);
            foreach (var f in Play.Figures) path[f].Add(f.transform.position.z);
        }
        Assert.All(path, p =>
        {
            // Each patrol must stay within z 0 to 4, reach both ends, and end with x at 0 to three
            // decimals.
            Assert.All(p.Value, z => Assert.InRange(z, -0.01f, 4.01f));
            Assert.InRange(p.Value.Min(), -0.01f, 0.1f);
            Assert.InRange(p.Value.Max(), 3.9f, 4.01f);
            Assert.Equal(0f, p.Key.transform.position.x, 3);
        });

        var hammer = new GameObject("Hammer").AddComponent<HammerCollision>().gameObject.AddComponent<BoxCollider>();
        // The hit is fed straight into Figure 1's OnCollisionEnter, using a new object that
        // carries HammerCollision and a BoxCollider.
        Figure("Figure 1").OnCollisionEnter(new Collision(hammer));
        var down = Figure("Figure 1").transform.position;
        var walking = Figure("Figure 2").transform.position;
        EngineHost.Run(1);
        // The downed figure must not move during the next second, while Figure 2 keeps walking.
        Assert.Equal(down, Figure("Figure 1").transform.position);
        Assert.NotEqual(walking, Figure("Figure 2").transform.position);
    }

    /// <summary>
    /// Single throws unless exactly one figure has the name.
    /// </summary>
    static EnemyEvents Figure(string name) => Play.Figures.Single(f => f.name == name);
    static BombController[] Bombs() => Play.Get<LevelController>().currentLevelObject.GetComponentsInChildren<BombController>().OrderBy(b => b.name).ToArray();
    static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

    /// <summary>
    /// Vectors count as equal when they are less than 0.01 apart. On failure the message shows both
    /// vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, $"expected {expected}, got {actual}");

    static void RunUntil(System.Func<bool> done)
    {
        // It runs at most 300 frames, and the assert below fails if the condition still does not
        // hold.
        for (int i = 0; i < 300 && !done(); i++) EngineHost.Frame();
        Assert.True(done());
    }
}
