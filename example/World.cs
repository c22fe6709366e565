// The host's part for the stages' world objects (chests are in Levels): each built as its prefab in the scene would be,
// its fields set as the inspector would. Call them while a level is built (Host.Build or a registered level).
using System.Linq;
using UnityEngine;
using static Levels;

public static class World
{
    /// <summary>
    /// Most objects below start here: an object at (x, y) with a SpriteRenderer and a w by h box (1
    /// by 1 unless given), built with the same true flag as Flyer's trigger box.
    /// </summary>
    static GameObject Trigger(string name, float x, float y, float w = 1, float h = 1)
    {
        var g = Obj(name, x, y);
        g.Add<SpriteRenderer>();
        g.Box(w, h, true);
        return g;
    }
    /// <summary>
    /// A child at g's local origin, passed through Inactive before a script field takes it; the
    /// particle and light children of crystals, teleports and turrets come from here.
    /// </summary>
    static GameObject Child(GameObject g, string name) => Obj(name, 0, 0, g).Inactive();

    public static crystal Crystal(int num, float x)
    {
        // The number goes into the name, so crystal 3 is "crystal3" for Host.FindAll or
        // GameObject.Find; crystals stand at y 0.5.
        var g = Trigger("crystal" + num, x, 0.5f);
        return g.Add<crystal>(c =>
        {
            c.num = num; c.on_color = Art("crystal_on"); c.off_color = Art("crystal_off"); c.bagui = bag;
            c.on_particle = Child(g, "on"); c.off_particle = Child(g, "off"); c.exlight = Child(g, "light"); c.open_sound = g.Sound("open");
        });
    }

    public static tp_ctrl Teleport(int num, int to, int need, int start, float x)
    {
        var g = Trigger("tp" + num, x, 0.5f);
        return g.Add<tp_ctrl>(t =>
        {
            t.num = num; t.tp_to = to; t.need = need; t.go_start_point = start; t.on_color = Art("tp_on"); t.off_color = Art("tp_off");
            // load_ctrl and bagui get what Levels.loadCtrl and Levels.bag hold right now; a later
            // change to those statics does not reach a teleport already built.
            t.load_ctrl = loadCtrl; t.bagui = bag; t.on_particle = Child(g, "on"); t.off_particle = Child(g, "off"); t.exlight = Child(g, "light");
            t.in_sound = g.Sound("in"); t.open_sound = g.Sound("open");
        });
    }

    public static DoorController Door(int num, bool anim, float x)
    {
        var g = Obj("door" + num, x, 1, tag: "wall");
        g.Box(0.5f, 2);
        // An Animator is added even when anim is false; anim itself only goes into have_anim.
        return g.Add<DoorController>(d => { d.num = num; d.have_anim = anim; d.anim = g.Add<Animator>(); d.sound = g.Sound("door"); });
    }

    /// <summary>
    /// The lever stores the doors' GameObjects in the order given; with no doors its array is
    /// empty.
    /// </summary>
    public static DoorLever Lever(float x, params DoorController[] doors)
        => Trigger("lever", x, 0.5f).Add<DoorLever>(l => l.door = doors.Select(d => d.gameObject).ToArray());

    public static PressurePlate Plate(GameObject door, float x, float y = 0.5f)
    {
        var g = Trigger("plate", x, y);
        var up = Art("plate_up");
        return g.Add<PressurePlate>(p => { p.door = door; p.state = g.GetComponent<SpriteRenderer>(); p.push = Art("plate_push"); p.up = up; p.state.sprite = up; p.wait_time = 1; });
    }

    public static TimedDoor TimedDoor(float x, GameObject door)
        => Trigger("timed_door", x, 0.5f).Add<TimedDoor>(t => { t.on_pic = Art("on"); t.off_pic = Art("off"); t.door_anim = door.Add<Animator>(); t.time = 2; });

    // A flying thing as the puzzles use: a trigger on a kinematic Rigidbody2D.
    static GameObject Flyer(string name, string tag = null)
    {
        var g = Obj(name, tag: tag);
        g.Add<SpriteRenderer>();
        g.Box(0.3f, 0.3f, true);
        g.Add<Rigidbody2D>(r => r.isKinematic = true);
        return g;
    }

    public static BallLauncher Launcher(float x)
    {
        var g = Trigger("ball_launcher", x, 0.5f);
        // The ball is built in the scene, then taken out by Host.Prefab below, so only
        // Instantiate's copies act. Inside Host.Build its ColorBall waits for Awake and is then
        // skipped, as Wake runs only on objects still in the scene; outside a build its Awake, if
        // any, would already have run on this template.
        var ball = Flyer("ball");
        ball.Add<ColorBall>();
        var point = Obj("shoot_point", 0.5f, 0.2f, g);
        return g.Add<BallLauncher>(b =>
        {
            b.bagUI = bag; b.shoot_point = point.transform; b.ball_parent = g.transform; b.vis_ball = Host.Prefab(ball);
            // Range(0, 4) yields 0 to 3, so four sprites, "ball0" to "ball3".
            b.ball_color = Enumerable.Range(0, 4).Select(i => Art("ball" + i)).ToArray(); b.sound = g.Sound("shoot");
        });
    }

    public static WallSpawner WallSpawner(float x, int max)
    {
        Obj("wallbreak_sound", tag: "wallbreak_sound").Add<AudioSource>();
        var wall = Obj("ball_wall", tag: "ball_wall");
        wall.Add<SpriteRenderer>();
        wall.Box(0.6f, 2, true);
        var inner = Obj("color_wall", 0, 0, wall);
        inner.Box(0.5f, 2);
        // p_point is the inner child's own transform, so each Instantiate copy points at its own
        // child, while break_particle, from outside the tree, stays the same shared reference.
        inner.Add<ColorWall>(c => { c.color_list = Enumerable.Range(0, 4).Select(i => Art("wall" + i)).ToArray(); c.fix_power = new Vector2(100, 0); c.break_particle = effect; c.p_point = inner.transform; });
        var g = Obj("wall_spawner", x, 1);
        // Host.Prefab takes the wall and its color_wall child out of the scene together.
        return g.Add<WallSpawner>(w => { w.shoot_point = g.transform; w.vis_wall = Host.Prefab(wall); w.max_wall = max; w.wait_time = 1; });
    }

    public static GameObject Beam()
    {
        var b = Flyer("laser", "s5_light");
        b.Add<LaserBeam>();
        return Host.Prefab(b);
    }

    public static LaserLauncher Laser(float x)
    {
        var g = Trigger("laser_launcher", x, 0.5f);
        // laser_box starts empty and each Turret call appends one, so its order is the order of
        // those calls; every launcher gets a fresh beam template from Beam.
        return g.Add<LaserLauncher>(l => { l.bagUI = bag; l.vis_laser = Beam(); l.shoot_point = Obj("shoot_point", 0, 1, g).transform; l.sound = g.Sound("laser_sound"); l.laser_box = new LaserTurret[0]; });
    }

    public static LaserTurret Turret(LaserLauncher mng, float x, float y)
    {
        var g = Trigger("turret", x, y);
        var tip = Obj("shoot_point", 0, 1, g).transform; // at the turret's tip, outside its own trigger, turning with it
        var t = g.Add<LaserTurret>(t => { t.laser_mng = mng; t.rotate_min = 0; t.rotate_max = 90; t.rotate_range = 45; t.rotate_wait = 0.5f; t.shoot_point = tip; t.particle = Child(g, "loaded"); });
        mng.laser_box = mng.laser_box.Append(t).ToArray();
        return t;
    }

    public static GameObject Platform(string name, float x, float y, float w = 2)
    {
        var g = Obj(name, x, y);
        g.Box(w, 0.2f);
        return g;
    }
}
