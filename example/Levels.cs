// The host's part: builds the title (level 0), the town (level 1) and the boss stage (level 5) in code, as the Unity scenes
// and prefabs would, with every field set as the inspector would before Awake. Art and sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each level's objects in code. Every build overwrites the static fields below, so they
/// point at the level last built. Later builders read what earlier ones stored: Stage's items,
/// hittext and effect, and Player's player.
/// </summary>
public static class Levels
{
    // The objects of the level last built, for the play and the tests.
    public static GameObject loadCtrl, title, movie, player, uictrl, bag, sys, ms, shop, chest, cam, canvas, hud, itemword;
    // The town's monster, made by the town's spawner (copies keep their prefab's name).
    public static GameObject monster => GameObject.Find("ms00");
    /// <summary>
    /// items holds the 44 item prefabs by itemno. weapons holds the 13 weapons under the player by
    /// witemno - 1. cells holds the 44 UI cells: 0 to 42 are in the bag and 43 is in the make
    /// system.
    /// </summary>
    public static GameObject[] items, weapons, cells;
    public static GameObject hittext, effect;
    /// <summary>
    /// Player shot prefabs keyed by name and filled by Shot. It is never cleared, so a later build
    /// of a level replaces each entry under the same name.
    /// </summary>
    public static Dictionary<string, GameObject> shots = new Dictionary<string, GameObject>();

    // ---- building blocks
    public static GameObject Obj(string name, float x = 0, float y = 0, GameObject parent = null, string tag = null, string layer = null)
    {
        var g = new GameObject(name);
        // SetParent is called with false, so the x and y set next are local to the parent.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        if (tag != null) g.tag = tag;
        if (layer != null) g.layer = LayerMask.NameToLayer(layer);
        return g;
    }
    public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component
    {
        // Reuses a component of type T already on the object, so a second Add or Box reconfigures
        // that component instead of adding another. set runs at once, before this returns.
        var c = g.GetComponent<T>() ?? g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }
    public static BoxCollider2D Box(this GameObject g, float w, float h, bool trigger = false)
        => g.Add<BoxCollider2D>(b => { b.size = new Vector2(w, h); b.isTrigger = trigger; });
    /// <summary>
    /// A null text gives an Image; any other string, even an empty one, gives a Text. active is
    /// applied last, and an inactive element still takes children, as bar does under
    /// FadeBackground.
    /// </summary>
    public static GameObject Ui(string name, GameObject parent, string text = null, bool active = true)
    {
        var g = Obj(name, 0, 0, parent);
        g.AddComponent<RectTransform>();
        if (text != null) g.Add<Text>(t => t.text = text); else g.Add<Image>();
        g.SetActive(active);
        return g;
    }
    /// <summary>
    /// The sprite carries only a name, and later code tells sprites apart by it, as Program does
    /// with noitem.
    /// </summary>
    public static Sprite Art(string name) => new Sprite { name = name };
    /// <summary>
    /// Each sound gets its own child object named after it. The AudioSource is returned, not the
    /// object.
    /// </summary>
    public static AudioSource Sound(this GameObject g, string name) => Obj(name, 0, 0, g).Add<AudioSource>();
    public static GameObject Inactive(this GameObject g) { g.SetActive(false); return g; }

    /// <summary>
    /// Binds level numbers 0, 1 and 5 to their builders; no other number is bound here.
    /// </summary>
    public static void Register()
    {
        Host.RegisterLevel(0, Title);
        Host.RegisterLevel(1, Town);
        Host.RegisterLevel(5, Boss);
    }

    // ---- level 0: the opening movie, the title and the loading screen
    public static void Title()
    {
        canvas = Obj("Canvas", tag: "canvas");
        canvas.AddComponent<RectTransform>();
        // LoadCtrl parents the fade screen to canvas, so canvas must be set first. st_ctrl below
        // needs the loadCtrl this creates.
        LoadCtrl();
        // Not under the canvas; Program reads this object's x to show where the title is.
        var move = Obj("title_move", 0, 1);
        foreach (var b in new[] { "stbtn1", "stbtn2", "stbtn3" }) Ui(b, canvas); // their clicks: SendMessage(b) to st_ctrl
        movie = Obj("op", 0, 0, canvas);
        movie.Add<RawImage>();
        title = Obj("st_ctrl");
        var bgm = title.Sound("title_bgm");
        title.Add<st_ctrl>(s => { s.loadsc_ctrl = loadCtrl; s.move = move; s.bgm = bgm; s.op = movie; });
        movie.Add<vedio_play>(v =>
        {
            v.sc_ctrl = title; v.finish_do = "op_end";
            v.movTexture = new MovieTexture { name = "opening", audioClip = new AudioClip { name = "opening_sound" } };
        });
    }

    static void LoadCtrl()
    {
        // The fade screen starts inactive, and the bar is its child, so both stay hidden until the
        // fade object is switched on.
        var fade = Ui("FadeBackground", canvas, active: false);
        var bar = Ui("bar", fade);
        loadCtrl = Obj("load_ctrl");
        loadCtrl.Add<loading_scene>(l => { l.FadeBackground = fade; l.bar = bar; });
    }

    // ---- the item prefabs, itemno = index in btn_uictrl.itemlist (../shared/JOBS.md's item table)
    public static readonly int[] weaponItems = { 0, 7, 8, 9, 10, 11, 12, 22, 23, 24, 25, 26, 27 };
    /// <summary>
    /// The three lists split 0 to 43 with each number in exactly one list: 13 weapons, 15 equipment
    /// and 16 stack items, 44 in all, as Items expects.
    /// </summary>
    public static readonly int[] equipItems = { 1, 2, 3, 4, 5, 6, 21, 34, 35, 36, 37, 38, 39, 40, 41 };
    public static readonly int[] stackItems = { 13, 14, 15, 16, 17, 18, 19, 20, 28, 29, 30, 31, 32, 33, 42, 43 };

    public static GameObject[] Items()
    {
        var list = new GameObject[44];
        for (int no = 0; no < 44; no++)
        {
            // Each IndexOf + 1 is a 1-based place in its list, or 0 when absent, so exactly one of
            // w, e and m is nonzero. For example, no 8 is at index 2 of weaponItems, giving w = 3,
            // tag weapon, howmuch 5 and weapons[2] as its weapon. No 15 gives m = 3, tag item and
            // howmuch 1.
            int w = Array.IndexOf(weaponItems, no) + 1, e = Array.IndexOf(equipItems, no) + 1, m = Array.IndexOf(stackItems, no) + 1;
            var g = Obj("item" + no, tag: w > 0 ? "weapon" : e > 0 ? "equip" : "item");
            g.Add<SpriteRenderer>(s => s.sprite = Art("item" + no));
            g.Add<Rigidbody2D>();
            g.Box(0.3f, 0.3f);
            int n = no;
            g.Add<itemdeta>(d => { d.itemno = n; d.witemno = w; d.eitemno = e; d.mitemno = m; d.howmuch = w > 0 ? 5 : e > 0 ? 3 : 1; });
            list[no] = Host.Prefab(g);
        }
        return list;
    }

    public static GameObject HitText()
    {
        var t = Obj("hit_text");
        // ten and one are the two digit renderers, 0.1 left and right of the centre.
        var ten = Obj("ten", -0.1f, 0, t).Add<SpriteRenderer>();
        var one = Obj("one", 0.1f, 0, t).Add<SpriteRenderer>();
        t.Add<be_hit_text>(b =>
        {
            b.num_list = Enumerable.Range(0, 10).Select(i => Art("num" + i)).ToArray();
            b.color_list = new[] { new Color(1, 0, 0, 1), new Color(1, 1, 1, 1), new Color(0, 1, 0, 1) };
            b.lnum_ten = ten; b.rnum_one = one;
        });
        return Host.Prefab(t);
    }

    static GameObject Effect()
    {
        var e = Obj("hit_effect");
        e.Add<delay_delete>(d => d.time = 0.3f);
        return Host.Prefab(e);
    }

    // ---- what every playing level has: the loading screen, sounds, ground and walls, the player, the HUD and UI, the camera
    static void Stage()
    {
        // Items, the hit text and the effect are built first, because Monster, Chest and Boss read
        // items, hittext and effect from the statics.
        items = Items();
        hittext = HitText();
        effect = Effect();
        canvas = Obj("Canvas", tag: "canvas");
        canvas.AddComponent<RectTransform>();
        LoadCtrl();
        // No field keeps these two sound objects; only their tags and names identify them.
        Obj("get_item_sound", tag: "get_item_sound").Add<AudioSource>();
        Obj("sound_m_beatk", tag: "sound_m_beatk").Add<AudioSource>();

        // ground: the player stands on "ground", monsters on "msground"; walls at both ends
        var floor = Obj("floor", 0, -0.5f, tag: "mainfloor", layer: "ground");
        floor.Box(40, 1);
        var msfloor = Obj("msfloor", 0, -0.5f, tag: "msground", layer: "msground");
        msfloor.Box(40, 1);
        // At x = ±20 the solid wall is 1 wide (19.5 to 20.5 on the right), and the monsters'
        // trigger wall is 1.5 wide (19.25 to 20.75). A monster therefore meets its trigger 0.25
        // before the wall.
        foreach (var x in new[] { -20f, 20f }) { var wall = Obj("wall", x, 2, tag: "wall"); wall.Box(1, 5); Obj("mswall", x, 2, tag: "mswall").Box(1.5f, 5, true); }

        // Player must come before Ui, which reads the player's PlayerCtrl and parents the debuff
        // objects to the player. The three menus exist only after Ui, so the assignments below
        // follow it.
        Player();
        Ui();
        player.GetComponent<PlayerCtrl>().bagui = bag;
        player.GetComponent<PlayerCtrl>().sysui = sys;
        player.GetComponent<PlayerCtrl>().msui = ms;

        cam = Obj("Main Camera", 0, 0, tag: "MainCamera");
        // Places the camera 10 units back from the z = 0 plane that every object here uses.
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.Add<Camera>();
        var back = Obj("bg0", 0, 0);
        var front = Obj("fg0", 0, 0);
        // camerafw gets one background, one foreground and six equal limits of (12, 3).
        cam.Add<camerafw>(c => { c.bg = new[] { back }; c.fg = new[] { front }; c.cameraxy_max = Enumerable.Repeat(new Vector2(12, 3), 6).ToArray(); });
    }

    // ---- level 1: the town
    public static void Town()
    {
        Stage();
        // The monster prefab is named ms00, the name Levels.monster looks up. The spawner gets one
        // kind and one point at x 10, with x_range 0.5, make_type "0" and max_m 1; each of these
        // arrays has length one.
        var kinds = new[] { Host.Prefab(Monster<WalkingMonster>("ms00", 0, 0)) };
        Obj("make_monster_ctrl").Add<make_monster_ctrl>(m =>
        {
            m.monster_list = kinds; m.make_point = new[] { Obj("make_point0", 10, 0.5f).transform };
            m.x_range = new[] { 0.5f }; m.make_type = new[] { "0" }; m.max_m = new[] { 1 };
        });
        // Chest 0 at x -3 holds item 27, which is weaponItems[12]: witemno 13, the FishShooter
        // weapon wp13.
        chest = Chest(0, 27, -3);

        var keep = Obj("all_scene");
        keep.Add<time_counter>();
        var keeper = Host.Prefab(keep);
        Obj("all_scene_obj").Add<all_scene_obj>(a => a.target = keeper);
        Obj("justtest").Add<justtest>(j => j.uictrl = uictrl);
    }

    // ---- level 5: the boss stage
    public static GameObject boss, stageCtrl, clearBg;
    public static readonly string[] skillEvents = { "skill_kaminali", "skill_mahotama", "skill_sword", "skill_kemuri", "skill_beam", "skill_mahoboru" };

    public static void Boss()
    {
        Stage();
        // A trigger strip 40 wide and 0.4 high around y 0.2, tagged sp_tamawall.
        Obj("sp_tamawall", 0, 0.2f, tag: "sp_tamawall").Box(40, 0.4f, true);
        var point = Obj("battle_point", 2, 0);
        var hpUi = Ui("boss_hp", canvas, active: false);
        var hpBar = Ui("boss_hp_bar", hpUi);
        clearBg = Ui("clear_bg", canvas);
        // The clear screen's Image is not a raycast target, so clicks pass through it.
        clearBg.GetComponent<Image>().raycastTarget = false;
        clearBg.Add<Animator>();
        clearBg.Add<anim_script>();
        var text = Ui("clear_text", clearBg, "");
        var tip = Ui("tip", clearBg, active: false);
        // Deactivated after its children are added, so the clear screen, its text and its tip all
        // start hidden.
        clearBg.SetActive(false);
        stageCtrl = Obj("boss_stage_ctrl");
        boss = Obj("boss", 12, 1, tag: "monster");
        stageCtrl.Add<boss_stage_ctrl>(b =>
        {
            b.load_ctrl = loadCtrl; b.player = player; b.boss = boss; b.battle_point = point.transform; b.clear_bg = clearBg;
            b.clear_text = text.GetComponent<Text>(); b.all_ctext = new[] { "恭喜通關", "夢境恢復了平靜\\n謝謝遊玩", "製作人員" }; b.tip = tip;
            b.bgm = stageCtrl.Sound("boss_bgm"); b.clear = stageCtrl.Sound("clear");
        });
        boss.Add<Animator>();
        // With no gravity and a trigger box, the boss stays at (12, 1) and has no solid
        // collisions.
        boss.Add<Rigidbody2D>(r => r.gravityScale = 0);
        boss.Box(1, 1.5f, true);
        Obj("sp8", -0.5f, 0, boss, "sp8");
        var shoot = Obj("boss_shoot_point", -0.6f, 0, boss).transform;
        // tama receives the skill prefabs in this order: tama[0] is boss_sk3, up to tama[5] for
        // boss_sk8.
        var kinds = new[] { typeof(boss_sk3), typeof(boss_sk4), typeof(boss_sk5), typeof(boss_sk6), typeof(boss_sk7), typeof(boss_sk8) };
        boss.Add<boss_ctrl>(b =>
        {
            b.stage_mng = stageCtrl.GetComponent<boss_stage_ctrl>(); b.anim = boss.GetComponent<Animator>(); b.body_rigid = boss.GetComponent<Rigidbody2D>();
            b.hp_ui = hpUi; b.hp_bar = hpBar; b.player = player; b.low_atk = 3; b.high_atk = 5;
            b.particle_beatk = effect; b.hittext = hittext; b.beatk_sound = boss.Sound("boss_beatk");
            b.tama = kinds.Select(k => Skill(k)).ToArray();
            // Five points at y 3 with x = -4 + 4i: -4, 0, 4, 8 and 12.
            b.act3_tpoint = Enumerable.Range(0, 5).Select(i => Obj("act3_" + i, -4 + 4 * i, 3).transform).ToArray();
            // The chained assignment gives all five act points the same shoot transform.
            b.act4_tpoint = b.act5_tpoint = b.act6_tpoint = b.act7_tpoint = b.act8_tpoint = shoot;
        });
    }

    // A boss skill prefab: a trigger on a Rigidbody2D (kinematic), but for the ball sk7: a solid bouncy collider that falls.
    static GameObject Skill(Type kind)
    {
        var s = Obj(kind.Name);
        // Only boss_sk7 is solid, non-kinematic and bouncy (bounciness 1); every other skill is a
        // kinematic trigger.
        var box = s.Box(0.5f, 0.5f, kind != typeof(boss_sk7));
        if (kind == typeof(boss_sk7)) box.sharedMaterial = new PhysicsMaterial2D { name = "bouncy", bounciness = 1 };
        s.Add<Animator>();
        s.Add<Rigidbody2D>(r => r.isKinematic = kind != typeof(boss_sk7));
        var c = (MonoBehaviour)s.AddComponent(kind);
        // Every skill type must have public low_atk and high_atk fields, which are set to 3 and 5.
        // GetField gives null for a missing field and SetValue on it then throws. fly_speed is
        // optional through ?.
        foreach (var f in new[] { "low_atk", "high_atk" }) kind.GetField(f).SetValue(c, f == "low_atk" ? 3 : 5);
        kind.GetField("fly_speed")?.SetValue(c, 0.1f);
        return Host.Prefab(s);
    }

    static void Player()
    {
        player = Obj("player", 0, 0.5f, tag: "Player", layer: "player");
        player.Add<Rigidbody2D>();
        // The box is 1 high and centred on the player, so its bottom is at -0.5. The ground checks
        // below sit 0.05 under it, at x -0.2 and 0.2, and highcheck sits at the top edge.
        player.Box(0.5f, 1);
        var body = Obj("body", 0, 0, player, "body", "player");
        body.Add<SpriteRenderer>();
        body.Box(0.5f, 1, true);
        // pick is a trigger slightly wider (0.6) than the body (0.5).
        Obj("pick", 0, 0, player, "pick", "player").Box(0.6f, 1, true);
        Obj("Lgroundcheck", -0.2f, -0.55f, player);
        Obj("Rgroundcheck", 0.2f, -0.55f, player);
        Obj("highcheck", 0, 0.5f, player);
        Obj("dnitem", 0.8f, 0.2f, player, "dnitem");
        // Start points in list order: x 0, -8 and 8, all at y 0.5, and not parented to the player.
        var starts = new[] { Obj("start0", 0, 0.5f), Obj("start1", -8, 0.5f), Obj("start2", 8, 0.5f) };
        // Weapons parents each weapon to player, so player must be set before this call.
        weapons = Weapons();
        var sounds = Obj("player_sounds", 0, 0, player);
        player.Add<PlayerCtrl>(p =>
        {
            p.start_point_list = starts.Select(s => s.transform).ToArray();
            p.wplist = weapons;
            p.hittext = hittext;
            p.loadscene_ctrl = loadCtrl;
            p.jumphigh = 350;
            p.hpwater_sound = sounds.Sound("hpwater");
            p.p_die = sounds.Sound("die");
            p.bgm = sounds.Sound("bgm");
        });
    }

    // The weapons, wplist[witemno - 1]: each with its Animator, picture, script and shot.
    static GameObject[] Weapons()
    {
        var list = new GameObject[13];
        for (int i = 0; i < 13; i++)
        {
            // Weapon i + 1 is named wp(i+1) and starts inactive. Clips.Attack uses the first
            // active one.
            var w = Obj("wp" + (i + 1), 0, 0, player).Inactive();
            w.Add<Animator>();
            w.Add<SpriteRenderer>();
            var point = Obj("shoot_point", 0.4f, 0.1f, w).transform;
            var use = w.Sound("use");
            list[i] = w;
            switch (i + 1)
            {
                // w_atk is 4 for wp1 and 9 for wp2. set runs inside Add, so i is still the current
                // index.
                case 1: case 2: Blade(w); w.Add<wp_00>(s => { s.use_sound = use; s.w_atk = i == 0 ? 4 : 9; s.w_speed = 0.4f; }); break;
                case 3: w.Add<wp_02>(s => { s.use_sound = use; s.shoot_point = point; s.tama = Shot<tama_wp02>("tama_wp02", 5); }); break;
                case 4: w.Add<wp_03>(s => { s.use_sound = use; s.shoot_point = point; s.tama = Shot<tama_wp03>("tama_wp03", 9); }); break;
                // A fly_high of 300 makes this shot thrown: it is not kinematic, and it gets
                // fly_speed 300 where the script has that field. The same holds for wp8's
                // tama_wp07.
                case 5: w.Add<wp_04>(s => { s.use_sound = use; s.shoot_point = point; s.mana = 10; s.tama = Shot<tama_wp04>("tama_wp04", 10, 300); }); break;
                case 6: w.Add<wp_05>(s => { s.use_sound = use; s.shoot_point = point; s.mana = 10; s.tama = Shot<tama_wp05>("tama_wp05", 17); }); break;
                case 7: w.Add<wp_06>(s => { s.use_sound = use; s.shoot_point = point; s.mana = 8; s.tama = Shot<tama_wp06>("tama_wp06", 8); }); break;
                case 8: w.Add<wp_07>(s => { s.use_sound = use; s.shoot_point = point; s.how_tama = 2; s.tama = Shot<tama_wp07>("tama_wp07", 5, 300); }); break;
                // wp9 reuses the wp_02 script with a different shot.
                case 9: w.Add<wp_02>(s => { s.use_sound = use; s.shoot_point = point; s.tama = Shot<tama_wp08>("tama_wp08", 20); }); break;
                case 10:
                    // wp10 has both a blade and a shot; Clips.Attack sends it shoot only in the
                    // jatk state.
                    Blade(w);
                    w.Add<wp_09>(s => { s.use_sound = use; s.shoot_point = point; s.w_atk = 17; s.tama = Shot<tama_wp09>("tama_wp09", 8); }); break;
                case 11: w.Add<wp_10>(s => { s.use_sound = use; s.shoot_point = point; s.mana = 12; s.tama = Shot<tama_wp10>("tama_wp10", 14); }); break;
                case 12:
                    // The split shot is built first so the tama_wp11_1 prefab can hold it. It runs
                    // the tama_wp10 script and is stored in shots as tama_wp11_2.
                    var split = Shot<tama_wp10>("tama_wp11_2", 6);
                    w.Add<wp_10>(s => { s.use_sound = use; s.shoot_point = point; s.mana = 12; s.tama = Shot<tama_wp11_1>("tama_wp11_1", 12, 0, t => t.tama = split); }); break;
                case 13: w.Add<FishShooter>(s => { s.use_sound = use; s.shoot_point = point; s.mana = 15; s.how_tama = 3; s.tama = Shot<tama_wp12>("tama_wp12", 21); }); break;
            }
        }
        return list;
    }

    // A blade's hit box, in front of the player, on only while the attack clip plays.
    static void Blade(GameObject w)
    {
        // A 0.8 square shifted 0.4 forward, off until Clips.Attack switches it on for the clip's
        // frames.
        var box = w.Box(0.8f, 0.8f, true);
        box.offset = new Vector2(0.4f, 0);
        box.enabled = false;
    }

    // A player shot prefab: a trigger on a Rigidbody2D (kinematic unless it is thrown) that hurts what is tagged "monster".
    static GameObject Shot<T>(string name, int atk, float high = 0, Action<T> set = null) where T : MonoBehaviour
    {
        var s = Obj(name);
        s.Box(0.2f, 0.2f, true);
        s.Add<Animator>();
        s.Add<Rigidbody2D>(r => r.isKinematic = high == 0);
        // set runs before the loop below, so any w_atk, fly_speed or fly_high it sets is
        // overwritten wherever the field exists.
        var t = s.Add<T>(set);
        foreach (var f in new[] { "w_atk", "fly_speed", "fly_high" })
        {
            var field = typeof(T).GetField(f);
            if (field == null) continue;
            // Fields the script lacks are skipped. The (object) cast keeps atk boxed as an int
            // rather than widened to float. For example, Shot("tama_wp04", 10, 300) gives w_atk
            // 10, fly_speed 300 and fly_high 300; a high of 0 gives fly_speed 0.15 and fly_high 0.
            field.SetValue(t, f == "w_atk" ? atk : f == "fly_speed" ? (high > 0 ? 300f : 0.15f) : (object)high);
        }
        // Registers and returns the prefab in one step. The same name from a later build replaces
        // the entry.
        return shots[name] = Host.Prefab(s);
    }

    static void Ui()
    {
        hud = Ui("hud", canvas);
        var hp = Ui("hpbar", hud); var hpt = Ui("hptext", hud, ""); var mp = Ui("mpbar", hud); var mpt = Ui("mptext", hud, "");
        var red = Ui("red_hp", hud, active: false);
        hud.Add<HpMpController>(h => { h.hpbar = hp; h.hptext = hpt; h.mpbar = mp; h.mptext = mpt; h.red_hp = red; });
        itemword = Ui("itemword", canvas, "");
        var qtext = Ui("qtext", hud, "");
        var mark = Ui("mark", hud);
        // Four markers at screen x 100, 150, 200 and 250, all at y 50.
        var mpoint = Enumerable.Range(0, 4).Select(i => { var p = Ui("mpoint" + i, hud); p.transform.position = new Vector3(100 + 50 * i, 50, 0); return p; }).ToArray();
        // Reads the PlayerCtrl added by Player, which must already have run.
        var pc = player.GetComponent<PlayerCtrl>();
        pc.mark = mark; pc.mpoint = mpoint;

        var noitem = Art("noitem");
        bag = Ui("bag", canvas);
        uictrl = Obj("btn_uictrl", tag: "mybag");
        ms = Ui("make_system", canvas);
        cells = new GameObject[44];
        for (int i = 0; i < 44; i++)
        {
            // Cells 0 to 42 go in the bag and cell 43 in the make system. Positions run nine to a
            // row, 40 apart: cell 10 is column 1, row 1, at (340, 360), and cell 43 is at (580,
            // 240).
            var c = Ui("cell" + i, i == 43 ? ms : bag);
            c.transform.position = new Vector3(300 + 40 * (i % 9), 400 - 40 * (i / 9), 0);
            c.GetComponent<Image>().sprite = noitem;
            // This count Text is the cell's only Text child; Program reads it with
            // GetComponentInChildren.
            Ui("count", c, "");
            int n = i;
            c.Add<bagcell>(b => { b.showhere = itemword; b.btnuict = uictrl; b.bag = bag; b.cellnum = n; });
            cells[i] = c;
        }
        var bg = Ui("bag_bg", bag);
        bg.Add<space_bg>(s => { s.bagui = bag; s.drop_sound = bg.Sound("drop"); });
        bag.Add<showbag>(s => { s.uictrl = uictrl; s.msui = ms; s.icell = cells; s.noitem = noitem; });
        // The bag is hidden only after all its children and scripts are in place.
        bag.SetActive(false);

        sys = Ui("system", canvas);
        var how = Ui("how_to_play", sys, active: false);
        sys.Add<system_btn>(s => s.how_to_play = how);
        sys.SetActive(false);

        var breakimg = Ui("breakimg", ms); var btext = Ui("breaktext", ms, ""); var tip = Ui("tip_text", ms, ""); var tipbg = Ui("tip_bg", ms);
        ms.Add<make_system>(m =>
        {
            // The make system's slot is cell 43, the one cell not under the bag.
            m.ItemSlotPanel = cells[43]; m.bagui = bag; m.breakimg = breakimg; m.bimg_text = btext; m.ButtonUiController = uictrl;
            m.nitem = noitem; m.tip_text = tip; m.TipBackground = tipbg; m.ui_sound = ms.Sound("ui"); m.break_sound = ms.Sound("break");
        });
        // the recipe of the chocolate gun (item 8): 2 flour bags (mitemno 3) and 1 chocolate piece (mitemno 4)
        Ui("recipe_gun", ms).Add<ms_mbtn>(b =>
        {
            b.btnuictrl = uictrl; b.bagui = bag; b.tmake = new Color(1, 1, 1, 1); b.fmake = new Color(0.5f, 0.5f, 0.5f, 1); b.block = new Color(0, 0, 0, 1);
            b.mswp_no = 1; b.item_num = 8; b.need_item = new[] { 302, 401 }; b.make_tip = "巧克力衝鋒槍\\n麵粉袋 x2\\n巧克力碎片 x1";
            b.wpstate_text = tip; b.tip_bg = tipbg; b.make_sound = ms.Sound("make");
        });
        ms.SetActive(false);

        shop = Obj("shop_icon", -6, 0.5f);
        shop.Box(1, 1, true);
        // cel44 is cells[43], the 44th cell.
        shop.Add<icon>(i => { i.ms_ui = ms; i.bagui = bag; i.cel44 = cells[43]; });

        // Ten inactive debuff icons on the HUD, each with a time text. debuff_image and
        // debuff_anim below also have ten entries each.
        var debuffIcons = Enumerable.Range(0, 10).Select(i => { var d = Ui("debuff_pic" + i, hud); Ui("time", d, ""); return d.Inactive(); }).ToArray();
        var darkness = Ui("darkness", hud, active: false);
        uictrl.Add<btn_uictrl>(u =>
        {
            u.systemUI = sys; u.bagUI = bag; u.msui = ms; u.qtext = qtext; u.player = player; u.itemlist = items; u.itemword = itemword;
            u.debuff_pic = debuffIcons; u.debuff_image = Enumerable.Range(0, 10).Select(i => Art("debuff" + i)).ToArray();
            // The debuff animations are inactive children of the player, 0.8 above it.
            u.debuff_anim = Enumerable.Range(0, 10).Select(i => Obj("debuff_anim" + i, 0, 0.8f, player).Inactive()).ToArray();
            u.darkness = darkness; u.ui_sound = uictrl.Sound("ui");
        });
    }

    // A monster as its prefab would be: Animator, Rigidbody2D (no gravity for the flying kinds), a solid box tagged "monster",
    // the sight and ground points, the HP bar, and its shot and shoot points where the kind has them.
    public static readonly Type[] flyers = { typeof(FlyingShooterMonster), typeof(ContactFlyerMonster), typeof(FlyingPatrolMonster),
        typeof(HoverShooterMonster), typeof(HoveringMonster), typeof(ShooterMonster2) };

    /// <summary>
    /// Passes through to the Type version, casting the monster back to T before set runs.
    /// </summary>
    public static GameObject Monster<T>(string name, float x, float y, int hp = 10, Action<T> set = null) where T : monster
        => Monster(typeof(T), name, x, y, hp, m => set?.Invoke((T)m));

    public static GameObject Monster(Type kind, string name, float x, float y, int hp = 10, Action<monster> set = null)
    {
        var m = Obj(name, x, y, tag: "monster");
        m.Add<Animator>();
        // Contains matches the exact type, so only the six listed kinds have no gravity. Any other
        // kind gets gravity 1, including a subclass of a listed one.
        m.Add<Rigidbody2D>(r => r.gravityScale = flyers.Contains(kind) ? 0 : 1);
        m.Box(0.6f, 0.6f);
        Obj("l_point", -0.25f, -0.35f, m); Obj("r_point", 0.25f, -0.35f, m);
        Obj("l_see", -2.5f, -0.5f, m); Obj("r_see", 0.5f, 0.5f, m);
        var hppic = Obj("hppic", 0, 0.5f, m);
        // The HP bar renderer starts disabled.
        hppic.Add<SpriteRenderer>(s => s.enabled = false);
        var point = Obj("shoot_point", -0.3f, 0, m);
        var ms = (monster)m.AddComponent(kind);
        // Every kind starts with these values; set runs last and can change them.
        ms.Hp = hp; ms.LowAttack = 2; ms.high_atk = 4; ms.speed = 0.02f; ms.jump_high = 200; ms.think_time = 0.5f; ms.face_left = true;
        // Drops are items 15, 16 and 17, the stack items with mitemno 3, 4 and 5, so Items must
        // have run first.
        ms.hittext = hittext; ms.hppic = hppic; ms.particle_beatk = effect; ms.drop_item = new[] { items[15], items[16], items[17] };
        var tama = kind.GetField("tama");
        // Only kinds with a public field named tama get a shot, and each call builds a new shot
        // prefab. ShooterMonster gets tama_ms01, MeleeMonster tama_ms04, ArcherMonster tama_ms16
        // and LeapingShooterMonster tama_ms18; any other kind gets tama_ms02.
        tama?.SetValue(ms, kind == typeof(ShooterMonster) ? MonsterShot<tama_ms01>() : kind == typeof(MeleeMonster) ? MonsterShot<tama_ms04>()
            : kind == typeof(ArcherMonster) ? MonsterShot<tama_ms16>() : kind == typeof(LeapingShooterMonster) ? MonsterShot<tama_ms18>() : MonsterShot<tama_ms02>());
        // The shoot_point object goes to whichever field the kind uses; ShooterMonster2 also gets
        // its own left and right points.
        if (ms is FlyingShooterMonster f) f.shoot_point = point;
        if (ms is GunnerMonster g) { g.shoot_p = point.transform; g.have_shoot_p = true; }
        if (ms is ShooterMonster2 s2) { s2.spoint = point.transform; s2.l_spoint = Obj("l_spoint", -1.5f, -0.5f, m).transform; s2.r_spoint = Obj("r_spoint", 0.5f, 0.5f, m).transform; }
        set?.Invoke(ms);
        return m;
    }

    // A monster shot prefab: a trigger on a Rigidbody2D (the arcing ones fall) that hurts the player's body and may set a debuff.
    public static GameObject MonsterShot<T>(Action<T> set = null) where T : MonoBehaviour
    {
        var s = Obj(typeof(T).Name);
        s.Box(0.3f, 0.3f, true);
        s.Add<Animator>();
        // Only tama_ms04 and tama_ms16 arc: their bodies are not kinematic, so they fall.
        bool arc = typeof(T) == typeof(tama_ms04) || typeof(T) == typeof(tama_ms16);
        s.Add<Rigidbody2D>(r => r.isKinematic = !arc);
        var t = s.Add<T>();
        // Matched by type. A shot of any other type keeps its script's defaults, and set runs
        // afterwards, so it can override these values.
        switch (t)
        {
            case tama_ms01 a: a.low_atk = 3; a.high_atk = 5; a.fly_speed = 0.1f; break;
            case tama_ms02 b: b.low_atk = 3; b.high_atk = 5; b.fly_speed = 0.1f; b.debuff = 9; break;
            case tama_ms04 c: c.low_atk = 3; c.high_atk = 5; c.fly_high = 60; break;
            case tama_ms16 d: d.low_atk = 3; d.high_atk = 5; d.fly_speed = 40; d.fly_high = 250; break;
            case tama_ms18 e: e.debuff = 6; break;
        }
        set?.Invoke(t);
        return Host.Prefab(s);
    }

    public static GameObject Chest(int num, int item, float x)
    {
        var c = Obj("chest" + num, x, 0.5f);
        c.Add<SpriteRenderer>();
        c.Box(1, 1, true);
        var pic = Obj("showpic", 0, 0.3f, c).Inactive();
        // The preview sprite is copied from the item prefab, so items must be built before Chest
        // is called.
        pic.Add<SpriteRenderer>(s => s.sprite = items[item].GetComponent<SpriteRenderer>().sprite);
        var light = Obj("exlight", 0, 0, c).Inactive();
        c.Add<chest>(ch => { ch.uictrl = uictrl; ch.showpic = pic; ch.num = num; ch.item_num = item; ch.on_pic = Art("chest_on"); ch.off_pic = Art("chest_off"); ch.exlight = light; ch.open_sound = c.Sound("open"); });
        return c;
    }
}
