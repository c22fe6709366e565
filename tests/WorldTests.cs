using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    static Transform P => Levels.player.transform;
    static GameObject[] Bag => btn_uictrl.mybag;

    static void QuietTown() { Town(); Object.Destroy(Levels.monster); Host.RunFrames(50); }
    static T Make<T>(System.Func<T> make) { T t = default; Host.Build(() => t = make()); Host.RunFrames(1); return t; }
    static void Put(float x, float y) { P.position = new Vector3(x, y, 0); Host.RunFrames(2); }

    [Fact]
    public void W1_chest()
    {
        QuietTown();
        var ch = Levels.chest.GetComponent<chest>();
        Put(-3, 0.5f);
        Press("open");
        Assert.True(btn_uictrl.chest_get[0] && ch.open_sound.isPlaying && ch.exlight.activeSelf);
        Assert.Equal("chest_on", Levels.chest.GetComponent<SpriteRenderer>().sprite.name);
        Host.RunFrames(20);
        Assert.True(ch.showpic.activeSelf && ch.showpic.transform.localPosition.y > 0.5f);
        Host.RunFrames(60);
        Assert.False(ch.showpic.activeSelf);
        Assert.Same(Levels.items[27], Bag[0]);
        for (int i = 0; i < 35; i++) Bag[i] ??= Levels.items[1];
        Make(() => Levels.Chest(1, 22, -3));
        Host.RunFrames(1);
        Press("open");
        Host.RunFrames(80);
        Assert.Single(Host.FindAll("item22"));
        Levels.Register();
        Host.LoadLevel(1);
        Assert.Equal("chest_on", Levels.chest.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void W2_crystal()
    {
        QuietTown();
        var c = Make(() => World.Crystal(0, P.position.x));
        Bag[0] = Levels.items[14]; btn_uictrl.mitem_nm1[1] = 2;
        Press("open");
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
        Assert.False(Make(() => World.Teleport(0, 2, 0, 0, -12)) && btn_uictrl.tp_unclock[0]);
        btn_uictrl.tp_unclock[1] = true;
        Make(() => World.Teleport(1, 2, 0, 1, P.position.x));
        var locked = Make(() => World.Teleport(3, 2, 5, 0, P.position.x));
        Press("open");
        Assert.False(btn_uictrl.tp_unclock[3]);
        Assert.Equal(1, PlayerCtrl.start_point);
        for (int i = 0; i < 100 && Application.loadedLevel != 2; i++) Host.RunFrames(1);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(-8f, P.position.x, 3);
        Object.Destroy(Levels.monster);
        Host.RunFrames(60);
        locked = Make(() => World.Teleport(3, 2, 5, 0, P.position.x));
        Bag[0] = Levels.items[13]; btn_uictrl.mitem_nm1[0] = 4;
        Press("open");
        Assert.False(btn_uictrl.tp_unclock[3]);
        btn_uictrl.mitem_nm1[0] = 5;
        Press("open");
        Assert.True(btn_uictrl.tp_unclock[3] && locked.on_particle.activeSelf);
        Assert.Equal((0, null, "tp_on"), (btn_uictrl.mitem_nm1[0], Bag[0], locked.GetComponent<SpriteRenderer>().sprite.name));
        btn_uictrl.stage_clear[0] = true;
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
        Assert.False(hidden.activeSelf);
        Press("open");
        Assert.True(btn_uictrl.treehole_clear[0] && animated.anim.GetBool("open") && animated.sound.isPlaying);
        Assert.True(animated.gameObject.activeSelf && !plain.gameObject.activeSelf);
        animated.anim.ResetTrigger("open");
        Press("open");
        Assert.False(animated.anim.GetBool("open"));
        var again = Make(() => World.Door(0, false, 7));
        Host.RunFrames(1);
        Assert.False(again.gameObject.activeSelf);

        btn_uictrl.treehole_clear[1] = false;
        var door = Make(() => World.Door(1, true, 8));
        var plate = Make(() => World.Plate(door.gameObject, x + 3));
        Put(x + 3, 0.5f);
        Press("open");
        Assert.True(door.anim.GetBool("open") && plate.state.sprite == plate.push);
        Host.RunFrames(50);
        Assert.True(door.anim.GetBool("close") && plate.state.sprite == plate.up);
        door.anim.ResetTrigger("open");
        var beam = Object.Instantiate(World.Beam(), plate.transform.position, Quaternion.identity);
        beam.GetComponent<LaserBeam>().speed = 0;
        Host.RunFrames(3);
        Assert.True(door.anim.GetBool("open") && beam == null);

        var gate = Levels.Obj("gate");
        var timed = Make(() => World.TimedDoor(x - 3, gate));
        Put(x - 3, 0.5f);
        Press("open");
        Assert.True(timed.door_anim.GetBool("onoff"));
        Host.RunFrames(90);
        Assert.True(timed.door_anim.GetBool("onoff"));
        Host.RunFrames(20);
        Assert.False(timed.door_anim.GetBool("onoff"));
        Assert.Equal("off", timed.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void W5_colour_balls()
    {
        QuietTown();
        float x = P.position.x;
        Make(() => World.Launcher(x));
        var spawner = Make(() => World.WallSpawner(x + 4, 1));
        Host.RunFrames(5);
        Assert.Single(Host.FindAll("ball_wall"));
        Bag[0] = Levels.items[42]; btn_uictrl.mitem_nm1[14] = 20;
        bool broke = false;
        for (int shot = 0; shot < 20 && !broke; shot++)
        {
            var ball = Host.FindAll("ball").Single(b => b.transform.parent != null);
            var wall = Host.FindAll("ball_wall").Single();
            bool same = ball.GetComponent<ColorBall>().b_color == wall.GetComponentInChildren<ColorWall>().w_color;
            Press("open");
            Assert.Equal(19 - shot, btn_uictrl.mitem_nm1[14]);
            Host.RunFrames(60);
            Assert.True(ball == null);
            Assert.Equal(same, wall == null);
            broke = same;
        }
        Assert.True(broke);
        Host.RunFrames(60);
        Assert.Equal(1, spawner.now_wall);
        Assert.True(Host.FindAll("ball_wall").Single() != null);

        Object.Instantiate(spawner.vis_wall, P.position + new Vector3(0.4f, 0.5f, 0), Quaternion.identity);
        float px = P.position.x;
        Host.RunFrames(10);
        Assert.True(P.position.x < px - 0.1f);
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
        Assert.Single(Host.FindAll("laser"));
        Host.RunFrames(60);
        Assert.True(laser.ins_laser == null);
        Press("open");
        Assert.Equal((0, null), (btn_uictrl.mitem_nm1[15], Bag[0]));
        Object.Destroy(laser.ins_laser);

        Host.Build(() => { var m = Levels.Obj("mirror", x + 3, 3); m.Box(0.5f, 0.5f, true); m.Add<LightReflector>(); });
        var bent = Object.Instantiate(laser.vis_laser, new Vector3(x + 3, 2, 0), Quaternion.identity);
        Host.RunFrames(15);
        Assert.Equal(320f, bent.transform.eulerAngles.z, 2);

        var turret = Make(() => World.Turret(laser, x - 3, 3));
        var angles = Enumerable.Range(0, 150).Select(i => { Host.RunFrames(1); return Mathf.RoundToInt(turret.transform.eulerAngles.z); }).Distinct().OrderBy(a => a);
        Assert.Equal(new[] { 0, 45, 90 }, angles);
        var shot = Object.Instantiate(laser.vis_laser, turret.transform.position, Quaternion.identity);
        Host.RunFrames(3);
        Assert.True(shot == null && turret.have_laser && turret.particle.activeSelf);
        Press("open");
        Assert.False(turret.have_laser);
        Assert.Equal(turret.transform.eulerAngles.z, laser.ins_laser.transform.eulerAngles.z);
    }
}
