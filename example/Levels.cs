/*
 * Builds nine level prefabs in code and registers each one's LevelData under a "Levels/NAME" path.
 * Register must run first: it fills the shared cannon ball and bee prefabs that Gun and Level8
 * read from static fields, then passes each level method to Level along with the desk buttons that
 * level offers. Level wraps a LevelBaseController and its floor in a prefab builder and calls the
 * level method to add traps and figures. Helpers such as Figure, Fire, Fan, Gun and Pieces
 * assemble the recurring parts, so each level method stays a list of placements.
 */
using System;
using System.Linq;
using UnityEngine;
using static Make;

/// <summary>
/// The level prefabs under Resources "Levels/NAME". Together they hold every trap and hazard;
/// each figure wears every skin, one shown at a time.
/// </summary>
public static class Levels
{
    /// <summary>
    /// Range(1, 9) yields the nine values 1 through 9, giving Level1 to Level9. These match the
    /// names passed to Level in Register, and Scenes hands this array to LevelController.
    /// </summary>
    public static readonly string[] Names = Enumerable.Range(1, 9).Select(i => "Level" + i).ToArray();
    /// <summary>
    /// Assigned in Register before any Level call. Gun and Level8 copy these references into their
    /// components.
    /// </summary>
    static GameObject cannonBall, bee;

    public static void Register()
    {
        // This is the projectile template that every GunController built by Gun receives as its
        // cannon.
        cannonBall = EngineHost.Prefab(() => Obj("CannonBall").Add<CannonBallController>().gameObject);
        bee = EngineHost.Prefab(() => Obj("Bee").Add<MeshRenderer>().gameObject);
        // Each tuple pairs a desk ButtonType with its buttonPlace. Level1 offers only FIRE, at
        // place 1, so its button count is 1.
        Level("Level1", Level1, (ButtonType.FIRE, 1));
        Level("Level2", Level2, (ButtonType.OIL, 0), (ButtonType.FAN, 1), (ButtonType.FIRE, 2));
        Level("Level3", Level3, (ButtonType.WATER, 0), (ButtonType.LIGHTNING, 1));
        Level("Level4", Level4, (ButtonType.FENCE, 0), (ButtonType.GUN, 1));
        Level("Level5", Level5, (ButtonType.COIN, 0), (ButtonType.MAGNET, 1));
        Level("Level6", Level6, (ButtonType.GRAVITY, 0), (ButtonType.BLACKHOLE, 1));
        Level("Level7", Level7, (ButtonType.HAMMER, 0), (ButtonType.PUNCH, 1), (ButtonType.ALIGATOR, 2));
        Level("Level8", Level8, (ButtonType.GUN, 1));
        Level("Level9", Level9, (ButtonType.SLOPE, 0), (ButtonType.FAN, 1));
    }

    /// <summary>
    /// The prefab builder gives the level its button list and count, a floor, and Standing as the
    /// default enemy state. It then calls build, so a level method can override those defaults;
    /// Level1 and Level5 switch the state to Walking. The LevelData that holds the prefab is
    /// registered under "Levels/" + name.
    /// </summary>
    static void Level(string name, Action<LevelBaseController> build, params (ButtonType type, int place)[] buttons)
    {
        var data = ScriptableObject.CreateInstance<LevelData>();
        data.levelObject = EngineHost.Prefab(() =>
        {
            var level = Obj(name).Add<LevelBaseController>();
            level.buttons = buttons.Select(b => new LevelBaseController.LevelButtons { type = b.type, buttonPlace = b.place }).ToList();
            // levelButtonRight is simply the number of buttons passed in, for example 3 for Level2
            // and 1 for Level8.
            level.levelButtonRight = buttons.Length;
            level.floor = Obj("Floor", level.transform);
            // The box is 1 high and centered at cy = -0.5, so it spans y = -1 to 0. Its top is at
            // y = 0, where figures and traps stand.
            level.floor.Box(20, 1, 20, cy: -0.5f);
            level.floor.Add<floorController>();
            // This is set before build runs, so a level method's own startEnemyState wins.
            level.startEnemyState = EnemyState.Standing;
            build(level);
            return level.gameObject;
        });
        EngineHost.Register("Levels/" + name, data);
    }

    /// <summary>
    /// Places a figure at (x, 0, z) with a non-kinematic Rigidbody and a 0.6 by 2 by 0.6 box
    /// centered at y = 1, so its base rests on the floor top. A vip figure is marked isShouldntKill
    /// and gets only the Default skin. Any other figure gets one child skin per SkinType value,
    /// each with its own Animator, Hips and a body renderer whose material is named after the type.
    /// </summary>
    static EnemyEvents Figure(LevelBaseController level, string name, float x, float z, bool vip = false)
    {
        var go = Obj(name, level.transform, x, 0, z);
        go.Body(false);
        go.Box(0.6f, 2, 0.6f, cy: 1);
        var figure = go.Add<EnemyEvents>(e => e.isShouldntKill = vip);
        var types = vip ? new[] { SkinType.Default } : (SkinType[])Enum.GetValues(typeof(SkinType));
        figure.skins = types.Select(type =>
        {
            var skin = Obj("Skin " + type, go.transform).Add<CharacterSkin>(c => c.mySkinType = type);
            skin.gameObject.Add<Animator>();
            skin.hips = Obj("Hips", skin.transform);
            skin.clothing = new[] { Obj("Body", skin.transform).Add<SkinnedMeshRenderer>(r => r.material = Material(type.ToString())) };
            // Only the Default skin starts active, so exactly one skin is shown and the others
            // wait to be switched on.
            skin.gameObject.SetActive(type == SkinType.Default);
            return new EnemyEvents.Skin { characterSkin = skin, skinType = type };
        }).ToArray();
        // anim is the Animator of the first entry in skins. For a vip figure that entry is the
        // Default skin.
        figure.anim = figure.skins[0].characterSkin.GetComponent<Animator>();
        return figure;
    }

    /// <summary>
    /// Builds the flame at (0, 0, z), with a hidden platform and a Burn trigger under it. A
    /// separate FireArea particle is placed at the same spot on the level.
    /// </summary>
    static void Fire(LevelBaseController level, float z)
    {
        var flame = Particles("Flame", level.transform, 0, 0, z).gameObject.Add<FlameParticle>();
        Platform(flame.transform);
        flame.collisionObject = Obj("Burn", flame.transform);
        // This is a 2 by 2 by 2 trigger centered 1 up, so it covers y = 0 to 2 around the flame.
        flame.collisionObject.Box(2, 2, 2, true, 1);
        flame.collisionObject.Add<CollisionController>();
        // The burn area starts inactive and touches nothing until something enables it.
        flame.collisionObject.SetActive(false);
        Particles("FireArea", level.transform, 0, 0, z).gameObject.Add<FireAreaParticle>();
    }

    /// <summary>
    /// The rotation of 90 degrees about Y turns local +Z toward world +X. The trigger is width
    /// wide, 2 high and reach deep, centered at reach / 2, so it starts at the fan and extends
    /// forward. In Level2, a fan at x = -8 with reach 4 covers x = -8 to -4.
    /// </summary>
    static void Fan(LevelBaseController level, float x, float z, float power, float reach, float width)
    {
        var fan = Obj("Fan", level.transform, x, 0, z);
        fan.transform.rotation = Quaternion.Euler(0, 90, 0);
        fan.Add<BoxCollider>(b => { b.size = new Vector3(width, 2, reach); b.center = new Vector3(0, 1, reach / 2); b.isTrigger = true; });
        fan.Add<FanController>(f => { f.fanPower = power; f.pivot = Obj("Blades", fan.transform, 0, 1); f.fanParticle = Particles("Wind", fan.transform); });
    }

    static void Gun(LevelBaseController level, float x, float z)
    {
        var gun = Obj("Gun", level.transform, x, 0, z);
        // The muzzle sits 0.5 up and 0.6 forward of the gun. cannon is the shared prefab made in
        // Register.
        gun.Add<GunController>(g => { g.cannon = cannonBall; g.shootPoint = Obj("Muzzle", gun.transform, 0, 0.5f, 0.6f); g.CannonMuzzle = Particles("Smoke", gun.transform); });
    }

    /// <summary>
    /// Adds two children named NAME 0 and NAME 1 at x = i * 0.5 - 0.25, that is -0.25 and 0.25.
    /// Each gets a material named NAME. With withBody, each also gets a kinematic Rigidbody and a
    /// 0.4 box whose collider starts disabled.
    /// </summary>
    static void Pieces(GameObject parent, string name, bool withBody)
    {
        for (int i = 0; i < 2; i++)
        {
            var piece = Obj(name + " " + i, parent.transform, i * 0.5f - 0.25f);
            piece.Add<MeshRenderer>(r => r.material = Material(name));
            if (withBody) { piece.Body(true); piece.Box(0.4f, 0.4f, 0.4f).enabled = false; }
        }
    }

    /// <summary>Fire in a room already oiled: every figure goes down.</summary>
    static void Level1(LevelBaseController level)
    {
        // These overwrite the Standing default set in Level, because Level calls build last.
        level.roomSituation = LevelBaseController.RoomSituation.Oil;
        level.startEnemyState = EnemyState.Walking;
        Fire(level, -6);
        // The oil surface sits 0.01 above the floor top and is scaled to 8 by 8 in x and z.
        Obj("OilSurface", level.transform, 0, 0.01f).Add<OilSurface>().transform.localScale = new Vector3(8, 1, 8);
        Figure(level, "Figure 1", -3, 3);
        Figure(level, "Figure 2", 0, 5);
        Figure(level, "Figure 3", 3, 3);
    }

    /// <summary>Oil, then fire; the fan widens the flame onto two bombs.</summary>
    static void Level2(LevelBaseController level)
    {
        Fire(level, -8);
        // The flame blend and its Blend particle sit at z = -8, the same spot as the flame from
        // Fire.
        var blend = Obj("FlameBlend", level.transform, 0, 0, -8).Add<flameBlendController>();
        Particles("Blend", blend.transform).gameObject.Add<CollisionBlendController>();
        var oil = Particles("Oil", level.transform, 0, 3).gameObject.Add<OilParticle>();
        Platform(oil.transform);
        Obj("OilSurface", level.transform, 0, 0.01f).Add<OilSurface>();
        // Fan at (-8, 0, 6) with power 200, reach 4 and width 4.
        Fan(level, -8, 6, 200, 4, 4);
        // Creates two bombs at x = -5, z = -5 and -2, each kinematic with a sphere collider. Each
        // bomb's own MeshRenderer is listed in CloseRendererList, its radius is 3, and it has a
        // Blast particle child.
        foreach (var (name, z) in new[] { ("Bomb 1", -5f), ("Bomb 2", -2f) })
        {
            var bomb = Obj(name, level.transform, -5, 0.5f, z);
            bomb.Body(true);
            bomb.Add<SphereCollider>();
            var shell = bomb.Add<MeshRenderer>();
            bomb.Add<BombController>(b => { b.radius = 3; b.CloseRendererList.Add(shell); });
            Particles("Blast", bomb.transform);
        }
        Figure(level, "Figure 1", -4, -6);
        Figure(level, "Figure 2", 4, -4);
        Figure(level, "Figure 3", 0, 6);
    }

    /// <summary>Lightning kills all in a dry room; after the water, only what the strike touches.</summary>
    static void Level3(LevelBaseController level)
    {
        var water = Particles("Water", level.transform, 0, 3).gameObject.Add<WaterParticle>();
        Platform(water.transform);
        // The water surface also carries the WaterTrapController.
        Obj("WaterSurface", level.transform, 0, 0.01f).Add<WaterSurface>().gameObject.Add<WaterTrapController>();
        // The bolt sits at (-5, 4, 0). Its Strike child is 4 lower, at world y = 0, and the box
        // centered 1 up covers y = 0 to 2, right where Figure 1 stands.
        var bolt = Particles("Lightning", level.transform, -5, 4).gameObject.Add<LightningParticle>();
        Platform(bolt.transform);
        bolt.collisionObject = Obj("Strike", bolt.transform, 0, -4);
        bolt.collisionObject.Box(2, 2, 2, true, 1);
        bolt.collisionObject.Add<CollisionController>();
        bolt.collisionObject.SetActive(false);
        // The blast particle shares the bolt's x of -5 and sits on the floor.
        Particles("LightningBlast", level.transform, -5).gameObject.Add<LightningExplotion>();
        Figure(level, "Figure 1", -5, 0);
        Figure(level, "Figure 2", 3, 2);
        Figure(level, "Figure 3", 4, -3);
    }

    /// <summary>Patrolling figures behind a fence; raise it, then fire killer balls.</summary>
    static void Level4(LevelBaseController level)
    {
        // Patrolling is set both on the level default and on each figure below.
        level.cannonKiller = true;
        level.startEnemyState = EnemyState.WalkingTwoPoint;
        Gun(level, 0, -8);
        var fence = Obj("Fence", level.transform, 0, 0, -4);
        fence.Box(4, 1.5f, 0.3f, cy: 0.75f);
        // The fence starts open: a 4 wide, 1.5 high box spanning y = 0 to 1.5 at z = -4, between
        // the gun at z = -8 and the figures.
        fence.Add<FenceControl>(f => f.isOpen = true);
        // Figure 1 starts at z = 0 and walks between z = 4 and 0. Figure 2 starts at z = 4 and
        // walks between 0 and 4. Point a is at 4 - i * 4, and point b is the figure's own start, i
        // * 4. The points are parented to the level, not the figure, so they stay put while the
        // figure moves.
        for (int i = 0; i < 2; i++)
        {
            var figure = Figure(level, "Figure " + (i + 1), 0, i * 4);
            figure.enemyState = EnemyState.WalkingTwoPoint;
            figure.walkPoints.Add(Obj("Point " + i + "a", level.transform, 0, 0, 4 - i * 4).transform);
            figure.walkPoints.Add(Obj("Point " + i + "b", level.transform, 0, 0, i * 4).transform);
        }
    }

    /// <summary>Coins gather the walking figures into the path of the magnet's killer metal.</summary>
    static void Level5(LevelBaseController level)
    {
        level.startEnemyState = EnemyState.Walking;
        var gold = Particles("Gold", level.transform, 0, 0, 4).gameObject.Add<GoldController>();
        // This is a 2 by 1 by 2 trigger centered 0.5 up at (0, 0, 4), on the gold particle itself.
        gold.gameObject.Box(2, 1, 2, true, 0.5f);
        Platform(gold.transform);
        // The magnet at x = 7 gets a direct reference to this level controller and a speed of 1.
        Obj("Magnet", level.transform, 7, 0.5f, 4).Add<MagnetController>(m => { m._levelBaseController = level; m.speed = 1; });
        for (int i = 0; i < 2; i++)
        {
            // Two non-kinematic metal blocks at x = -7, z = 3.5 and 4.5, both flagged isKiller.
            // They face the magnet across the coins' row at z = 4.
            var metal = Obj("Metal " + (i + 1), level.transform, -7, 0.5f, 3.5f + i);
            metal.Body(false);
            metal.Box(0.5f, 0.5f, 0.5f);
            metal.Add<MetalMovement>(m => m.isKiller = true);
        }
        Figure(level, "Figure 1", -3, -3);
        Figure(level, "Figure 2", 3, -4);
        Figure(level, "Figure 3", 0, -6);
    }

    /// <summary>A black hole swallows the figures in its circle; the one to protect stands outside.</summary>
    static void Level6(LevelBaseController level)
    {
        var hole = Obj("BlackHole", level.transform, 0, 0, 2);
        // A 6 by 6 trigger centered at (0, 1, 2) covers x = -3 to 3 and z = -1 to 5. Figures 1 to
        // 3 at (-1.5, 1), (1.5, 1) and (0, 3.5) fall inside; the VIP at (7, -5) does not.
        hole.Box(6, 2, 6, true, 1);
        Platform(hole.transform);
        hole.Add<BlackholeController>(b =>
        {
            // The missile and its start point are 8 above the hole. The hole starts at zero scale,
            // and both start inactive until the controller shows them.
            b.startPosition = Obj("MissileStart", hole.transform, 0, 8).transform;
            b.missile = Particles("Missile", hole.transform, 0, 8).gameObject;
            b.hole = Particles("Hole", hole.transform, 0, 0.1f).gameObject;
            b.hole.transform.localScale = Vector3.zero;
            b.hole.Add<spinController>();
            b.missile.SetActive(false);
            b.hole.SetActive(false);
        });
        Figure(level, "Figure 1", -1.5f, 1);
        Figure(level, "Figure 2", 1.5f, 1);
        Figure(level, "Figure 3", 0, 3.5f);
        Figure(level, "VIP", 7, -5, true);
    }

    /// <summary>The punch and the rising jaws each take a figure; the hammer swings by its animation.</summary>
    static void Level7(LevelBaseController level)
    {
        var hammer = Obj("Hammer", level.transform, -6, 0, 6);
        hammer.Add<Animator>();
        hammer.Add<HammerController>();
        // The hammer head is a plain box 4 units above the hammer's base.
        var head = Obj("HammerHead", hammer.transform, 0, 4);
        head.Box(1, 1, 1);
        head.Add<HammerCollision>();
        var machine = Obj("PunchMachine", level.transform, -7, 0, -2).Add<PunchMachineController>();
        machine.punch = Obj("Fist", machine.transform, 0, 1);
        machine.punch.Box(0.6f, 0.6f, 0.6f);
        machine.punch.Add<PunchCollision>();
        // The punch target is 5 units along x from the machine at x = -7, so it lands at world
        // (-2, 1, -2), beside Figure 1 at (-3, -2).
        machine.puchPosition = Obj("PunchTarget", machine.transform, 5, 1);
        var aligator = Obj("Aligator", level.transform, 4, 0, 1).Add<AligatorController>();
        // The jaws start 4 below the alligator at (4, 0, 1), under Figure 2 at (4, 1), as a 2 by 1
        // by 2 trigger with a spike trap.
        aligator.platform = Obj("Jaws", aligator.transform, 0, -4);
        aligator.platform.Box(2, 1, 2, true);
        aligator.platform.Add<SpikeTrapController>();
        Figure(level, "Figure 1", -3, -2);
        Figure(level, "Figure 2", 4, 1);
    }

    /// <summary>Plain cannon balls: one wakes the bee hive, one breaks a crate.</summary>
    static void Level8(LevelBaseController level)
    {
        // Two guns at x = -4 and 4 line up with the hive at x = -4 and the crate at x = 4.
        Gun(level, -4, -8);
        Gun(level, 4, -8);
        var hive = Obj("BeeHive", level.transform, -4, 0.5f, 0);
        hive.Body(true);
        hive.Box(1, 1, 1, true);
        // The hive is a kinematic trigger and spawns from the shared bee prefab. Its comb pieces
        // get bodies; the crate's planks do not.
        hive.Add<BeeController>(b => b.bee = bee);
        Pieces(hive, "Comb", true);
        var crate = Obj("Crate", level.transform, 4, 0.5f, -2);
        crate.Body(true);
        crate.Box(1, 1, 1);
        crate.Add<PropPhysicController>();
        Pieces(crate, "Plank", false);
        Figure(level, "Figure 1", -2, 4);
        Figure(level, "Figure 2", 2, 5);
        Figure(level, "Figure 3", 0, 7);
    }

    /// <summary>The fan blows the figures into a breakable crate and the spikes, and a ball through a layer gate.</summary>
    static void Level9(LevelBaseController level)
    {
        // Both flags are set on the level controller before the fan is placed.
        level.isFearRunAfterTilting = true;
        level.isFanInfinite = true;
        // Power 300, reach 8 and width 8 from (-8, 0) give a trigger over x = -8 to 0 and z = -4
        // to 4. That covers both figures at (-4, ±2) and the ball at (-6, 0).
        Fan(level, -8, 0, 300, 8, 8);
        var crate = Obj("Crate", level.transform, 3, 0, -2);
        crate.Body(true);
        crate.Box(1, 2, 1, cy: 1);
        crate.Add<DestroyeableObjects>();
        Pieces(crate, "Board", true);
        var spikes = Obj("Spikes", level.transform, 6, 0, 2);
        // Code that looks up these objects by tag relies on the Spikes and Player tags.
        spikes.tag = "Spikes";
        spikes.Box(1, 1, 3, true, 0.5f);
        spikes.Add<SpikeTrapController>();
        var ball = Obj("Ball", level.transform, -6, 0.5f);
        ball.tag = "Player";
        ball.Body(false);
        ball.Add<SphereCollider>();
        var gate = Obj("LayerGate", level.transform, 2);
        gate.Box(1, 2, 2, true, 1);
        // The gate at x = 2 sets layer 8 on entry and layer 9 on exit.
        gate.Add<ChangeBallLayer>(c => { c.LayerOnEnter = 8; c.LayerOnExit = 9; });
        Figure(level, "Figure 1", -4, -2);
        Figure(level, "Figure 2", -4, 2);
    }
}
