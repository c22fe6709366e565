/*
 * Checks level objects in a quiet town: chests, crystals, teleports, doors with levers, plates and
 * timers, colour-ball walls, lasers with mirrors and turrets, spawners, traps, moving platforms
 * and the camera. Most tests build objects through `Make`, move the player next to them with `Put`
 * and press "open". They then check the shared progress flags in `btn_uictrl` along with animator,
 * sprite and particle states. Many checks depend on exact frame counts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    /// <summary>
    /// Builds inside the host's build step, keeps the returned object and runs one frame so its
    /// start-up code has run before the test uses it.
    /// </summary>
    static T Make<T>(System.Func<T> make) { T t = default; Host.Build(() => t = make()); Host.RunFrames(1); return t; }
    /// <summary>
    /// Two frames give the physics engine time to report contact with whatever is at the new spot.
    /// </summary>
    static void Put(float x, float y) { P.position = new Vector3(x, y, 0); Host.RunFrames(2); }

    [Fact]
    public void W1_chest()
    {
        QuietTown();
        var ch = Levels.chest.GetComponent<chest>();
        Put(-3, 0.5f);
        Press("open");
        // Opening sets the chest's flag, plays its sound and lights it. The item picture rises and
        // then hides, and the item ends up in the first bag slot.
        Assert.True(btn_uictrl.chest_get[0] && ch.open_sound.isPlaying && ch.exlight.activeSelf);
        Assert.Equal("chest_on", Levels.chest.GetComponent<SpriteRenderer>().sprite.name);
        Host.RunFrames(20);
        Assert.True(ch.showpic.activeSelf && ch.showpic.transform.localPosition.y > 0.5f);
        Host.RunFrames(60);
        Assert.False(ch.showpic.activeSelf);
        Assert.Same(Levels.items[27], Bag[0]);
        // Fills all 35 bag slots, so the second chest has nowhere to put item 22. Exactly one
        // item22 object is expected in the world instead.
        for (int i = 0; i < 35; i++) Bag[i] ??= Levels.items[1];
        Make(() => Levels.Chest(1, 22, -3));
        Host.RunFrames(1);
        Press("open");
        Host.RunFrames(80);
        Assert.Single(Host.FindAll("item22"));
        Levels.Register();
        Host.LoadLevel(1);
        // After the level reloads, the first chest still shows as opened.
        Assert.Equal("chest_on", Levels.chest.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void W2_crystal()
    {
        QuietTown();
        var c = Make(() => World.Crystal(0, P.position.x));
        Bag[0] = Levels.items[14]; btn_uictrl.mitem_nm1[1] = 2;
        Press("open");
        // The crystal needs 3 of the counted item: with 2 nothing happens. Using it clears the
        // stage, uses up the count and empties the bag slot.
        Assert.False(btn_uictrl.stage_clear[0]);
        btn_uictrl.mitem_nm1[1] = 3;
        Press("open");
        Assert.True(btn_uictrl.stage_clear[0] && c.on_particle.activeSelf && !c.off_particle.activeSelf && c.exlight.activeSelf);
        Assert.Equal((0, null), (btn_uictrl.mitem_nm1[1], Bag[0]));
    }

    [Fact]
    public void W3_teleport()
    {
        QuietTown();
        Host.RegisterLevel(2, Levels.Town);
        // Teleport 0 stays locked while stage 0 is not cleared.
        Assert.False(Make(() => World.Teleport(0, 2, 0, 0, -12)) && btn_uictrl.tp_unclock[0]);
        btn_uictrl.tp_unclock[1] = true;
        Make(() => World.Teleport(1, 2, 0, 1, P.position.x));
        var locked = Make(() => World.Teleport(3, 2, 5, 0, P.position.x));
        Press("open");
        Assert.False(btn_uictrl.tp_unclock[3]);
        Assert.Equal(1, PlayerCtrl.start_point);
        // The unlocked teleport is expected to set spawn point 1 and load level 2 within 100
        // frames, placing the player at x -8.
        for (int i = 0; i < 100 && Application.loadedLevel != 2; i++) Host.RunFrames(1);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(-8f, P.position.x, 3);
        Object.Destroy(Levels.monster);
        Host.RunFrames(60);
        locked = Make(() => World.Teleport(3, 2, 5, 0, P.position.x));
        Bag[0] = Levels.items[13]; btn_uictrl.mitem_nm1[0] = 4;
        Press("open");
        // The locked teleport needs 5 of `mitem_nm1[0]`. With 4 it stays locked; with 5 it
        // unlocks, uses up the count and the bag slot, and shows "tp_on".
        Assert.False(btn_uictrl.tp_unclock[3]);
        btn_uictrl.mitem_nm1[0] = 5;
        Press("open");
        Assert.True(btn_uictrl.tp_unclock[3] && locked.on_particle.activeSelf);
        Assert.Equal((0, null, "tp_on"), (btn_uictrl.mitem_nm1[0], Bag[0], locked.GetComponent<SpriteRenderer>().sprite.name));
        btn_uictrl.stage_clear[0] = true;
        // Once stage 0 is cleared, a newly built teleport 0 unlocks itself.
        Make(() => World.Teleport(0, 2, 0, 0, -12));
        Assert.True(btn_uictrl.tp_unclock[0]);
    }

    [Fact]
    public void W4_doors()
    {
        QuietTown();
        btn_uictrl.stage_clear[1] = true;
        float x = P.position.x;
        var hidden = Make(() => { var h = Levels.Obj("hidden"); h.Add<StageClearHider>(s => s.num = 1); return h; });
        var animated = Make(() => World.Door(0, true, 5));
        var plain = Make(() => World.Door(0, false, 6));
        Make(() => World.Lever(x, animated, plain));
        Host.RunFrames(1);
        // The hider with `num = 1` must turn its object off, because stage 1 is marked cleared.
        Assert.False(hidden.activeSelf);
        Press("open");
        // The lever is expected to mark `treehole_clear[0]`, open the animated door with sound and
        // hide the plain door.
        Assert.True(btn_uictrl.treehole_clear[0] && animated.anim.GetBool("open") && animated.sound.isPlaying);
        Assert.True(animated.gameObject.activeSelf && !plain.gameObject.activeSelf);
        animated.anim.ResetTrigger("open");
        Press("open");
        // A second pull must not trigger the door again.
        Assert.False(animated.anim.GetBool("open"));
        var again = Make(() => World.Door(0, false, 7));
        Host.RunFrames(1);
        // A door built after the flag is set starts hidden.
        Assert.False(again.gameObject.activeSelf);

        btn_uictrl.treehole_clear[1] = false;
        var door = Make(() => World.Door(1, true, 8));
        var plate = Make(() => World.Plate(door.gameObject, x + 3));
        Put(x + 3, 0.5f);
        Press("open");
        Assert.True(door.anim.GetBool("open") && plate.state.sprite == plate.push);
        Host.RunFrames(50);
        // Standing on the plate opens the door and shows the pressed sprite. After 50 frames the
        // door closes and the plate pops up.
        Assert.True(door.anim.GetBool("close") && plate.state.sprite == plate.up);
        door.anim.ResetTrigger("open");
        var beam = Object.Instantiate(World.Beam(), plate.transform.position, Quaternion.identity);
        beam.GetComponent<LaserBeam>().speed = 0;
        Host.RunFrames(3);
        // A stopped laser beam on the plate also opens the door and is destroyed.
        Assert.True(door.anim.GetBool("open") && beam == null);

        var gate = Levels.Obj("gate");
        var timed = Make(() => World.TimedDoor(x - 3, gate));
        Put(x - 3, 0.5f);
        Press("open");
        Assert.True(timed.door_anim.GetBool("onoff"));
        Host.RunFrames(90);
        // The timed door stays on for at least 90 frames and is off by 110, when its sprite shows
        // "off".
        Assert.True(timed.door_anim.GetBool("onoff"));
        Host.RunFrames(20);
        Assert.False(timed.door_anim.GetBool("onoff"));
        Assert.Equal("off", timed.GetComponent<SpriteRenderer>().sprite.name);
        Put(x - 6, 0.5f);
        Press("open");
        // Pressing 6 units left of the switch must not start it.
        Assert.False(timed.door_anim.GetBool("onoff"));
    }

    [Fact]
    public void W5_colour_balls()
    {
        QuietTown();
        float x = P.position.x;
        Make(() => World.Launcher(x));
        var spawner = Make(() => World.WallSpawner(x + 4, 1));
        Host.RunFrames(5);
        // Exactly one wall is expected to appear soon after the spawner is built.
        Assert.Single(Host.FindAll("ball_wall"));
        Bag[0] = Levels.items[42]; btn_uictrl.mitem_nm1[14] = 20;
        bool broke = false;
        for (int shot = 0; shot < 20 && !broke; shot++)
        {
            // The ball held by the launcher is the one with a parent, which sets it apart from any
            // ball in flight.
            var ball = Host.FindAll("ball").Single(b => b.transform.parent != null);
            var wall = Host.FindAll("ball_wall").Single();
            bool same = ball.GetComponent<ColorBall>().b_color == wall.GetComponentInChildren<ColorWall>().w_color;
            Press("open");
            Assert.Equal(19 - shot, btn_uictrl.mitem_nm1[14]);
            Host.RunFrames(60);
            Assert.True(ball == null);
            // Each shot uses one ball item and destroys the ball. The wall breaks only when the
            // colours match; the loop stops there or after 20 shots.
            Assert.Equal(same, wall == null);
            broke = same;
        }
        Assert.True(broke);
        Host.RunFrames(60);
        // A replacement wall is expected to appear after one is broken.
        Assert.Equal(1, spawner.now_wall);
        Assert.True(Host.FindAll("ball_wall").Single() != null);

        float wx = Host.FindAll("ball_wall").Single().transform.position.x;
        Host.SetAxis("Horizontal", 1);
        Host.RunFrames(200);
        // A wall blocks the player, who must stop more than 0.285 left of its centre.
        Assert.True(P.position.x < wx - 0.285f);
    }

    [Fact]
    public void W6_laser()
    {
        QuietTown();
        float x = P.position.x;
        var laser = Make(() => World.Laser(x));
        Make(() => World.Platform("ceiling", x, 6)).tag = "mainfloor";
        Bag[0] = Levels.items[43]; btn_uictrl.mitem_nm1[15] = 2;
        Press("open");
        var beam = laser.ins_laser;
        Assert.True(beam != null);
        Press("open");
        // Pressing again while a beam exists must not add a second one.
        Assert.Single(Host.FindAll("laser"));
        Host.RunFrames(60);
        Assert.True(laser.ins_laser == null);
        Press("open");
        // The last charge is still fired; then the count reaches 0 and the bag slot empties.
        Assert.Equal((0, null), (btn_uictrl.mitem_nm1[15], Bag[0]));
        Object.Destroy(laser.ins_laser);

        Host.Build(() => { var m = Levels.Obj("mirror", x + 3, 3); m.Box(0.5f, 0.5f, true); m.Add<LightReflector>(); });
        var bent = Object.Instantiate(laser.vis_laser, new Vector3(x + 3, 2, 0), Quaternion.identity);
        Host.RunFrames(15);
        // A beam started below the mirror is expected to turn to 320 degrees.
        Assert.Equal(320f, bent.transform.eulerAngles.z, 2);

        var turret = Make(() => World.Turret(laser, x - 3, 3));
        var angles = Enumerable.Range(0, 150).Select(i => { Host.RunFrames(1); return Mathf.RoundToInt(turret.transform.eulerAngles.z); }).Distinct().OrderBy(a => a);
        // The turret's angle takes only the values 0, 45 and 90 over 150 frames.
        Assert.Equal(new[] { 0, 45, 90 }, angles);
        var shot = Object.Instantiate(laser.vis_laser, turret.transform.position, Quaternion.identity);
        Host.RunFrames(3);
        // A beam that reaches the turret is destroyed, and the turret stores it and shows its
        // particle.
        Assert.True(shot == null && turret.have_laser && turret.particle.activeSelf);
        for (int i = 0; i < 100 && Mathf.RoundToInt(turret.transform.eulerAngles.z) != 90; i++) Host.RunFrames(1);
        Press("open");
        var fired = laser.ins_laser;
        Assert.Equal(90f, fired.transform.eulerAngles.z, 2);
        Host.RunFrames(10);
        Assert.False(turret.have_laser || turret.particle.activeSelf);
        // Fired at 90 degrees, the stored beam travels left at the turret's height, y 3, clears
        // the stored flag and is destroyed within 300 frames.
        Assert.True(fired.transform.position.x < x - 4);
        Assert.Equal(3f, fired.transform.position.y, 2);
        for (int i = 0; i < 300 && fired != null; i++) Host.RunFrames(1);
        Assert.True(fired == null);
    }

    [Fact]
    public void W7_spawners()
    {
        QuietTown();
        var turning = Make(() =>
        {
            var thing = Host.Prefab(Levels.Obj("thing"));
            var point = Levels.Obj("point", 3, 2);
            Levels.Obj("spawner").Add<ObjectSpawner>(o => { o.make_obj = thing; o.make_point = point.transform; });
            var r = Levels.Obj("rotating", 5, 3);
            var points = new[] { Levels.Obj("p0", 0.5f, 0, r).transform, Levels.Obj("p1", -0.5f, 0, r).transform };
            return r.Add<RotatingSpawner>(s => { s.make_obj = Levels.MonsterShot<tama_ms02>(); s.make_point = points; s.speed = 2; s.delay_time = 1; s.between_delay = 0.1f; });
        });
        // The first shot appears on the 50th frame, the same frame the rotation reaches 100
        // degrees (2 per frame).
        Host.RunFrames(49);
        Assert.Empty(Host.FindAll("tama_ms02"));
        Assert.Equal(2f * 50, turning.transform.eulerAngles.z, 2);
        Host.RunFrames(1);
        var shot = Host.FindAll("tama_ms02").Single();
        Assert.Equal(turning.make_point[0].position, shot.transform.position);
        // Degrees to radians: `Atan(1)` is π/4, so dividing by 45 gives π/180 per degree.
        var angle = shot.transform.eulerAngles.z * Mathf.Atan(1) / 45;
        Assert.Equal(turning.transform.eulerAngles.z, shot.transform.eulerAngles.z, 2);
        var from = shot.transform.position;
        Host.RunFrames(5);
        var step = (shot.transform.position - from) / 5;
        // The shot moves 0.1 per frame along its heading. At 100 degrees that is about -0.017 in x
        // and 0.098 in y.
        Assert.Equal(0.1f * (float)System.Math.Cos(angle), step.x, 3);
        Assert.Equal(0.1f * (float)System.Math.Sin(angle), step.y, 3);
        // The second spawn point fires within the next 5 frames.
        Assert.Equal(2, Host.FindAll("tama_ms02").Length);
        Host.RunFrames(94);
        Assert.Empty(Host.FindAll("thing"));
        Host.RunFrames(2);
        // The object spawner places its first copy at the point (3, 2) after about 150 frames and
        // a second about 150 frames later.
        Assert.Equal(new Vector3(3, 2, 0), Host.FindAll("thing").Single().transform.position);
        Host.RunFrames(150);
        Assert.Equal(2, Host.FindAll("thing").Length);
    }

    [Fact]
    public void W8_traps()
    {
        QuietTown();
        float x = P.position.x;
        var hurt = Make(() => World.Platform("spikes", x, 0.2f).AddComponent<DamageTrap>());
        hurt.GetComponent<BoxCollider2D>().isTrigger = true;
        hurt.dmg = 10; hurt.debuff = 3;
        Host.RunFrames(2);
        Assert.InRange(HpMpController.nowhp, 89, 91);
        // Touching the spike trigger takes about 10 HP and starts a timer of about 10 in
        // `debuff_ctrl[2]`, for `debuff = 3`.
        Assert.InRange(btn_uictrl.debuff_ctrl[2], 9.9f, 10);
        Object.Destroy(hurt.gameObject);
        var spring = Make(() =>
        {
            var g = Levels.Obj("spring", x + 2, 0.2f);
            g.Box(0.5f, 0.4f, true);
            g.Add<Animator>();
            return g.Add<SpringTrap>(t => t.high = 500);
        });
        Host.SetAxis("Horizontal", 1);
        Host.RunFrames(100);
        // Walking into the spring sets its animator flag and throws the player above y 1.5.
        Assert.True(spring.GetComponent<Animator>().GetBool("go_a") && P.position.y > 1.5f);
        Host.SetAxis("Horizontal", 0);

        GameObject[] traps = null;
        Make(() =>
        {
            traps = Enumerable.Range(0, 4).Select(i => Levels.Obj("trap" + i)).ToArray();
            return Levels.Obj("trap_ctrl").Add<trap_ctrl>(t => { t.traplist = traps; t.delaytime = new[] { 1, 3, 5, 0 }; });
        });
        // Traps switch on in `delaytime` order. Delays 1 and 0 are already on after the frame
        // `Make` runs, delay 3 is on two frames later and delay 5 two frames after that.
        Assert.Equal(new[] { true, false, false, true }, traps.Select(t => t.activeSelf));
        Host.RunFrames(2);
        Assert.Equal(new[] { true, true, false, true }, traps.Select(t => t.activeSelf));
        Host.RunFrames(2);
        Assert.True(traps.All(t => t.activeSelf));
        var box = traps[0].Box(1, 1);
        traps[1].Add<trap_exadd>(t => t.target = traps[0]);
        traps[1].SendMessage("close_coll");
        // `close_coll` on the helper is expected to turn off the collider of its target.
        Assert.False(box.enabled);
    }

    [Fact]
    public void W9_platforms()
    {
        QuietTown();
        float x = P.position.x;
        var crumble = Make(() =>
        {
            var g = Levels.Obj("collapse", x + 3, 1);
            World.Platform("top", 0, 0).transform.SetParent(g.transform, false);
            g.transform.Find("top").gameObject.Add<CollapsingPlatform>();
            return g.Add<Animator>();
        });
        Put(x + 3, 2);
        Host.RunFrames(30);
        // The player must rest on the crumbling top at y 1.6 and set `go_a`, which is cleared
        // again within 100 frames.
        Assert.Equal(1.6f, P.position.y, 2);
        Assert.True(crumble.GetBool("go_a"));
        Host.RunFrames(100);
        Assert.False(crumble.GetBool("go_a"));

        GameObject Points(float y) => Make(() => { var g = World.Platform("route", x - 6, y); return g; });
        var ride = Points(3);
        var way = Points(6);
        Host.Build(() =>
        {
            ride.Add<RidingPlatform>(r => { r.move_ground = ride; r.speed = 0.05f; r.point = new[] { Levels.Obj("a", x - 8, 3), Levels.Obj("b", x - 4, 3) }; });
            way.Add<WaypointPlatform>(r => { r.move_ground = way; r.speed = 0.05f; r.point = new[] { Levels.Obj("c", x - 6, 8), Levels.Obj("d", x - 6, 6) }; });
        });
        Put(x - 6, 3.7f);
        Host.RunFrames(10);
        float px = P.position.x, rx = ride.transform.position.x;
        Host.RunFrames(10);
        // A rider on the moving platform must move by the same x the platform does.
        Assert.Equal(ride.transform.position.x - rx, P.position.x - px, 3);
        Assert.True(ride.transform.position.x < x - 6.5f);
        float top = 0, low = 9;
        for (int i = 0; i < 100; i++) { Host.RunFrames(1); top = System.Math.Max(top, way.transform.position.y); low = System.Math.Min(low, way.transform.position.y); }
        // The waypoint platform is expected to travel between about y 6 and y 8, and the riding
        // platform to have turned back past x - 6.
        Assert.True(ride.transform.position.x > x - 6 && top > 7.95f && low < 6.05f);

        var falling = Make(() =>
        {
            Levels.Obj("itemground", x + 8, -1, layer: "itemground").Box(2, 0.5f, true);
            var g = Levels.Obj("falling", x + 8, 2);
            g.Add<Rigidbody2D>(r => r.isKinematic = true);
            var c = g.Add<CircleCollider2D>(c => { c.radius = 0.3f; c.enabled = false; });
            return g.Add<FallingPlatform>(f => { f.anim = g.Add<Animator>(); f.coll = c; f.speed = -0.02f; f.life_time = 5; });
        });
        Put(x + 8, 3);
        Host.RunFrames(60);
        // The falling platform drops until it reaches the itemground layer, then turns on its
        // collider with the player standing 0.75 to 0.95 above it.
        Assert.True(falling.transform.position.y < 1 && falling.coll.enabled);
        Assert.InRange(P.position.y - falling.transform.position.y, 0.75f, 0.95f);
        Host.RunFrames(60);
        Assert.True(falling.anim.GetBool("go_a"));
        float y = falling.transform.position.y;
        Host.RunFrames(10);
        // After `go_a` it stops falling and is destroyed within 150 more frames.
        Assert.Equal(y, falling.transform.position.y);
        Host.RunFrames(150);
        Assert.True(falling == null);

        Make(() => World.Platform("one_way", x, 2).AddComponent<GroundOpen>());
        Put(x, 0.5f);
        Press("Jump");
        Host.RunFrames(100);
        // Jumping from below must pass through the one-way platform and land on top, at y 2.6.
        Assert.Equal(2.6f, P.position.y, 2);
    }

    [Fact]
    public void W10_camera()
    {
        QuietTown();
        var cam = Levels.cam.transform;
        var follow = Levels.cam.GetComponent<camerafw>();
        Assert.Equal((0f, 0.5f), (cam.position.x, cam.position.y));
        Put(5, 0.5f);
        Assert.Equal(5f, cam.position.x);
        // The camera follows x, while the background moves 5% of the camera's x and the foreground
        // the opposite 5%.
        Assert.Equal((0.25f, -0.25f), (follow.bg[0].transform.position.x, follow.fg[0].transform.position.x));
        Put(15, 5);
        // The camera is capped at x 12 and y 3 at z -10, so the background stays at 0.6. On the
        // left it stops at x -12.
        Assert.Equal((12f, 3f, -10f), (cam.position.x, cam.position.y, cam.position.z));
        Assert.Equal(0.6f, follow.bg[0].transform.position.x, 4);
        Put(-30, 0.5f);
        Assert.Equal(-12f, cam.position.x);
    }
}
