/*
 * Exercises the player controller through the test host: each test resets to a quiet town, drives
 * input axes, button presses, mouse position and frame counts, then checks position, velocity,
 * animator flags, shared HP/MP and bag state. Status effects are set by writing a timer into
 * `btn_uictrl.debuff_ctrl` and later writing 0 to lift them. `PlayerTests` covers movement,
 * jumping, attacking, quick slots and weapons. `PlayerStateTests` fires shot prefabs directly and
 * covers potions, damage, death and the HUD. Most tests depend on static game state, so the order
 * of steps inside each test matters.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// Looked up again on every access, so it follows whichever player object the currently loaded
    /// level holds.
    /// </summary>
    static Rigidbody2D Body => Levels.player.GetComponent<Rigidbody2D>();

    /// <summary>
    /// Holds the axis for `frames` frames and returns the average x change per frame. For example,
    /// a 0.3 unit move over the default 10 frames gives 0.03. The axis is reset to 0 afterwards, so
    /// later steps in a test do not keep walking.
    /// </summary>
    static float Walk(float axis, int frames = 10)
    {
        float x = P.position.x;
        Host.SetAxis("Horizontal", axis);
        Host.RunFrames(frames);
        Host.SetAxis("Horizontal", 0);
        return (P.position.x - x) / frames;
    }

    /// <summary>
    /// Runs one frame after writing the timer so the game picks up the change before the next step.
    /// Writing 0 lifts the effect again.
    /// </summary>
    static void Debuff(int i, float time) { btn_uictrl.debuff_ctrl[i] = time; Host.RunFrames(1); }

    [Fact]
    public void P1_start_point_and_walking()
    {
        // Set before the town loads, because the spawn point is read at load time; with value 2
        // the player is expected to appear at x 8.
        PlayerCtrl.start_point = 2;
        QuietTown();
        Assert.Equal(8f, P.position.x, 3);
        Assert.Equal(0.03f, Walk(1), 4);
        Assert.False(Ctrl.face_left);
        Assert.Equal(-0.03f, Walk(-1), 4);
        Assert.True(Ctrl.face_left && P.localScale.x == -1);
        Equip(35, 4);
        Assert.Equal(0.04f, Walk(1), 4);
        Equip(35, -1);
        Debuff(8, 10);
        // 0.021 is 70% of the normal 0.03 per-frame step.
        Assert.Equal(0.021f, Walk(1), 4);
        Debuff(8, 0);
        Debuff(7, 10);
        // With this effect active, a positive axis moves the player left at normal speed.
        Assert.Equal(-0.03f, Walk(1), 4);
        Debuff(7, 0);
        Debuff(9, 10);
        // The axis is 0 here, yet a full-speed step is still expected. Only the size is checked,
        // not the direction.
        Assert.Equal(0.03f, Mathf.Abs(Walk(0)), 4);
        Debuff(9, 0);
        Debuff(5, 10);
        // With this effect active, the player does not move at all.
        Assert.Equal(0f, Walk(1), 4);
        Debuff(5, 0);

        // A box tagged "wall" is placed 1.5 units ahead and the player pushes into it for 40
        // frames. The expected rigidbody x velocity is 1.2. This reads the body's velocity, not
        // the per-frame step that `Walk` measures.
        Host.Build(() => Levels.Obj("wall", P.position.x + 1.5f, 1, tag: "wall").Box(1, 3));
        Host.SetAxis("Horizontal", 1);
        Host.RunFrames(40);
        Assert.Equal(1.2f, Body.velocity.x, 3);
    }

    [Fact]
    public void P2_jump()
    {
        QuietTown();
        Press("Jump");
        // A single press sets an upward velocity of 7.
        Assert.Equal(7f, Body.velocity.y, 3);
        Host.RunFrames(5);
        // A second press 5 frames into the air must not restore the full 7, so no second jump is
        // expected without extra gear.
        Press("Jump");
        Assert.True(Body.velocity.y < 6f);
        Host.RunFrames(100);
        // After 100 frames the player is expected back on the floor at y 0.5.
        Assert.Equal(0.5f, P.position.y, 3);
        Debuff(3, 10);
        Press("Jump");
        Assert.Equal(0f, Body.velocity.y, 3);
        Debuff(3, 0);
        Equip(35, 35);
        Press("Jump");
        // 8.75 is 7 × 1.25, the jump speed expected with this equipment.
        Assert.Equal(8.75f, Body.velocity.y, 3);
        Host.RunFrames(100);
        Equip(36, 36);
        Press("Jump");
        Host.RunFrames(10);
        // With this equipment a second press 10 frames into the jump gives the full 8.75 again,
        // but a third press must not.
        Press("Jump");
        Assert.Equal(8.75f, Body.velocity.y, 3);
        Host.RunFrames(5);
        Press("Jump");
        Assert.True(Body.velocity.y < 8f);
    }

    [Fact]
    public void P3_attack_and_quick_slots()
    {
        QuietTown();
        var anim = Levels.weapons[0].GetComponent<Animator>();
        // Checked before any weapon change: 0.4 is the attack cooldown of the starting weapon.
        Assert.Equal(0.4f, Ctrl.atkcd);
        Press("atk");
        Assert.True(anim.GetBool("p_atk"));
        // The trigger is cleared so the next assertion only sees a trigger set by the next press.
        // That press comes inside the cooldown and must leave it unset.
        anim.ResetTrigger("p_atk");
        Press("atk");
        Assert.False(anim.GetBool("p_atk"));
        Host.RunFrames(20);
        Press("Jump");
        Host.RunFrames(3);
        Press("atk");
        // An attack in the air must set `p_jatk` and leave `p_atk` unset.
        Assert.True(anim.GetBool("p_jatk") && !anim.GetBool("p_atk"));
        anim.ResetTrigger("p_jatk");
        // Waits out the cooldown, so the window and debuff presses below are blocked for their own
        // reasons.
        Host.RunFrames(80);
        // None of these presses may trigger an attack while a menu window is open. `p_atk` is
        // still clear when the later debuff check runs, so that check also covers this loop.
        foreach (var window in new[] { Levels.bag, Levels.sys, Levels.ms })
        {
            window.SetActive(true);
            Press("atk");
            window.SetActive(false);
        }
        Debuff(4, 10);
        Press("atk");
        Assert.False(anim.GetBool("p_atk"));
        Debuff(4, 0);
        Press("atk");
        Assert.True(anim.GetBool("p_atk"));

        var mpoints = Ctrl.mpoint;
        // Bag slots 39 to 41 act as quick slots. Pressing "two" is expected to select slot 39.
        Press("two");
        Assert.Equal(39, PlayerCtrl.nowwpnum);
        btn_uictrl.mybag[41] = Levels.items[8];
        Press("three");
        Assert.Equal(41, PlayerCtrl.nowwpnum);
        // The selection mark must move to the matching `mpoint`, and the slot's weapon object must
        // replace the starting one.
        Assert.Equal(mpoints[2].transform.position.x, Ctrl.mark.transform.position.x);
        Assert.True(Levels.weapons[2].activeSelf && !Levels.weapons[0].activeSelf);
        // This weapon is expected to have a 0.5 cooldown; switching back to slot one restores 0.4.
        Assert.Equal(0.5f, Ctrl.atkcd);
        Press("one");
        Assert.True(Levels.weapons[0].activeSelf && !Levels.weapons[2].activeSelf);
        Assert.Equal(mpoints[0].transform.position.x, Ctrl.mark.transform.position.x);
        Assert.Equal(0.4f, Ctrl.atkcd);
    }

    [Fact]
    public void P4_melee_weapons()
    {
        QuietTown();
        // The target stands just left of the player with 60 HP. The one-frame walk left only turns
        // the player to face it.
        var ms = Build(() => Levels.Monster<LungeMeleeMonster>("target", -0.9f, 0.3f, 60)).GetComponent<monster>();
        Walk(-1, 1);
        HpMpController.nowmp = 50;
        Press("atk");
        Assert.True(Clips.Attack());
        Assert.InRange(ms.Hp, 60 - 4, 60 - 3);
        // A melee hit that lands is expected to restore 3 MP: 50 becomes 53, and later 56.
        Assert.Equal(53, HpMpController.nowmp);
        // The hit must also push the target further left.
        Assert.True(ms.transform.position.x < -0.95f);

        int hp = ms.Hp;
        Equip(35, 1);
        btn_uictrl.mybag[40] = Levels.items[24];
        Press("two");
        Walk(-1, 5);
        Host.RunFrames(30);
        Press("atk");
        Assert.True(Clips.Attack());
        // After switching to the slot 40 weapon, and with this equipment, the hit is expected to
        // deal 18 to 22 damage.
        Assert.InRange(hp - ms.Hp, 18, 22);
        Assert.Equal(56, HpMpController.nowmp);
    }

    [Theory]
    [InlineData(3, "tama_wp02", 1, 0)]
    [InlineData(4, "tama_wp03", 1, 0)]
    [InlineData(5, "tama_wp04", 2, 10)]
    [InlineData(6, "tama_wp05", 1, 10)]
    [InlineData(7, "tama_wp06", 3, 8)]
    [InlineData(8, "tama_wp07", 2, 0)]
    [InlineData(9, "tama_wp08", 1, 0)]
    [InlineData(10, "tama_wp09", 1, 0)]
    [InlineData(11, "tama_wp10", 1, 12)]
    [InlineData(12, "tama_wp11_1", 1, 12)]
    [InlineData(13, "tama_wp12", 3, 15)]
    public void P5_ranged_weapons(int witemno, string shot, int count, int mana)
    {
        QuietTown();
        btn_uictrl.mybag[39] = Levels.items[Levels.weaponItems[witemno - 1]];
        Host.RunFrames(1);
        Assert.True(Levels.weapons[witemno - 1].activeSelf);
        Assert.Equal(0.5f, Ctrl.atkcd);
        var cam = Camera.main.WorldToScreenPoint(P.position);
        // The mouse is put 100 px up and to the right of the player on screen. Shots must end up
        // right of x 0.6, or above y 1.5 for weapon 13.
        Host.SetMouse(cam + new Vector3(100, 100, 0));
        HpMpController.nowmp = 50;
        // Weapon 10 is fired while airborne, 2 frames after jumping.
        if (witemno == 10) { Press("Jump"); Host.RunFrames(2); }
        Press("atk");
        Assert.True(Clips.Attack());
        Host.RunFrames(10);
        var shots = Host.FindAll(shot);
        Assert.Equal(count, shots.Length);
        Assert.Equal(50 - mana, HpMpController.nowmp);
        Assert.All(shots, s => Assert.True(witemno == 13 ? s.transform.position.y > 1.5f : s.transform.position.x > 0.6f));
        if (witemno == 4 || witemno == 7 || witemno == 11)
            Assert.All(shots, s => Assert.True(s.transform.position.y > 0.7f));

        // The player turns left and old shots are cleared. The new shots must all land left of the
        // player, so the aim follows facing, not the earlier mouse offset.
        Walk(-1, 1);
        Host.RunFrames(60);
        foreach (var s in shots) Object.Destroy(s);
        Press("atk");
        Clips.Attack();
        Host.RunFrames(10);
        Assert.All(Host.FindAll(shot), s => Assert.True(s.transform.position.x < P.position.x));
        if (mana == 0) return;

        Host.RunFrames(60);
        foreach (var s in Host.FindAll(shot)) Object.Destroy(s);
        // With MP one below the cost, the attack must spawn nothing and leave MP unchanged.
        HpMpController.nowmp = mana - 1;
        Press("atk");
        Clips.Attack();
        Assert.Empty(Host.FindAll(shot));
        Assert.Equal(mana - 1, HpMpController.nowmp);
        Equip(35, 37);
        Host.RunFrames(60);
        Press("atk");
        Clips.Attack();
        Host.RunFrames(10);
        Assert.Equal(count, Host.FindAll(shot).Length);
        // With this equipment the same attack still fires. HP drops by half the cost, using
        // integer division (cost 15 takes 7 and leaves 93), and MP stays untouched.
        Assert.Equal(100 - mana / 2, HpMpController.nowhp);
        Assert.Equal(mana - 1, HpMpController.nowmp);
    }
}

public class PlayerStateTests : GameTest
{
    /// <summary>
    /// Spawns the named shot at (0.5, 0.3) and starts it with `go_fly`. The optional first argument
    /// is passed through as the message parameter.
    /// </summary>
    static GameObject Fire(string shot, params object[] dir)
    {
        var s = Object.Instantiate(Levels.shots[shot], new Vector3(0.5f, 0.3f, 0), Quaternion.identity);
        if (dir.Length == 0) s.SendMessage("go_fly"); else s.SendMessage("go_fly", dir[0]);
        return s;
    }

    /// <summary>
    /// Reads the most recent floating number found by name, so each call reflects the latest heal
    /// or hit.
    /// </summary>
    static be_hit_text LastNumber() => Host.FindAll("hit_text").Last().GetComponent<be_hit_text>();

    [Fact]
    public void P6_player_shots()
    {
        QuietTown();
        var ms = Build(() => Levels.Monster<LungeMeleeMonster>("target", 3, 0.3f, 200)).GetComponent<monster>();
        // The target is flipped to face the player. It has 200 HP, so several shots can hit it
        // without killing it.
        ms.transform.localScale = new Vector3(-1, 1, 1);
        HpMpController.nowmp = 50;
        var straight = Fire("tama_wp02", 1);
        Host.RunFrames(30);
        Assert.True(straight == null);
        // The straight shot is gone after hitting. It deals 4 to 5 damage and restores 3 MP, as a
        // melee hit does.
        Assert.InRange(200 - ms.Hp, 4, 5);
        Assert.Equal(53, HpMpController.nowmp);

        int hp = ms.Hp;
        var back = Fire("tama_wp03", 0f);
        Host.RunFrames(20);
        Assert.True(hp > ms.Hp);
        float x = back.transform.position.x;
        Host.RunFrames(5);
        // After the hit this shot must travel back toward smaller x, and it is gone within about
        // 200 more frames.
        Assert.True(back.transform.position.x < x);
        Host.RunFrames(200);
        Assert.True(back == null);

        var thrown = Fire("tama_wp04", -1);
        var last = thrown.transform.position;
        // Records the last position before the shot is destroyed. It is expected to vanish near
        // the ground, at y between 0 and 0.2.
        for (int i = 0; i < 100 && thrown != null; i++) { last = thrown.transform.position; Host.RunFrames(1); }
        Assert.True(thrown == null);
        Assert.InRange(last.y, 0f, 0.2f);

        var boom = Fire("tama_wp05", 1);
        Host.RunFrames(30);
        Assert.True(boom.GetComponent<Animator>().GetBool("boom"));
        x = boom.transform.position.x;
        Host.RunFrames(5);
        // Once `boom` is set, the shot must stop moving until `delete` removes it.
        Assert.Equal(x, boom.transform.position.x);
        boom.SendMessage("delete");
        Host.RunFrames(1);
        Assert.True(boom == null);

        var split = Fire("tama_wp11_1", 0f);
        Host.RunFrames(30);
        Assert.True(split.GetComponent<Animator>().GetBool("boom"));
        split.SendMessage("boom_shoot");
        var parts = Host.FindAll("tama_wp11_2");
        var from = parts.Select(p => p.transform.position).ToArray();
        Host.RunFrames(2);
        var moved = parts.Select((p, i) => p.transform.position - from[i]).ToArray();
        Assert.Equal(4, parts.Length);
        // After `boom_shoot`, the four parts must move up, left, down and right, in the order they
        // are found. Values are rounded to 3 places first, so tiny float drift does not count as a
        // direction.
        Assert.Equal(new[] { 1, 0, -1, 0 }, moved.Select(m => System.Math.Sign(System.Math.Round(m.y, 3))));
        Assert.Equal(new[] { 0, -1, 0, 1 }, moved.Select(m => System.Math.Sign(System.Math.Round(m.x, 3))));

        var spin = Fire("tama_wp07", 1f);
        Host.RunFrames(3);
        Assert.Equal(-1f, spin.transform.localScale.x);
        // Three frames in, the shot must be mirrored and turned to 357 degrees on z.
        Assert.Equal(357f, spin.transform.eulerAngles.z, 2);

        var up = Fire("tama_wp12");
        Host.RunFrames(990);
        // This shot keeps rising: it is still alive above y 100 after 990 frames and gone 20
        // frames later.
        Assert.True(up != null && up.transform.position.y > 100);
        Host.RunFrames(20);
        Assert.True(up == null);
    }

    [Fact]
    public void P7_hp_potion()
    {
        QuietTown();
        HpMpController.nowhp = 50;
        Press("usehppo");
        // One potion heals 25 HP (50 to 75) and uses one of the potions, leaving 2. The number is
        // shown as "25" with a green channel of 1.
        Assert.Equal((75, 2), (HpMpController.nowhp, btn_uictrl.nowhppo));
        Assert.True(Ctrl.hpwater_sound.isPlaying);
        Assert.Equal(("num2", "num5"), (LastNumber().lnum_ten.sprite.name, LastNumber().rnum_one.sprite.name));
        Assert.Equal(1f, LastNumber().rnum_one.color.g);
        Press("usehppo");
        Assert.Equal(100, HpMpController.nowhp);
        // HP is capped at 100, but the number shown is still the full 25.
        Assert.Equal(("num2", "num5"), (LastNumber().lnum_ten.sprite.name, LastNumber().rnum_one.sprite.name));
        Press("usehppo");
        Assert.Equal(0, btn_uictrl.nowhppo);
        // At full HP a potion is still used up. The number shows "0" with the tens digit hidden.
        Assert.False(LastNumber().lnum_ten.gameObject.activeSelf);
        Assert.Equal("num0", LastNumber().rnum_one.sprite.name);
        HpMpController.nowhp = 50;
        Press("usehppo");
        // With no potions left, pressing does nothing.
        Assert.Equal(50, HpMpController.nowhp);
    }

    [Fact]
    public void P8_taking_damage()
    {
        QuietTown();
        var pic = Levels.weapons[0].GetComponent<SpriteRenderer>();
        // The message carries the damage and a direction. A hit of 12 leaves 88 HP, sets
        // `beatking` and shows "12" with a green channel of 0.
        Levels.player.SendMessage("be_atk", new object[] { 12, -1 });
        Assert.Equal(88, HpMpController.nowhp);
        Assert.True(PlayerCtrl.beatking);
        Assert.Equal(("num1", "num2"), (LastNumber().lnum_ten.sprite.name, LastNumber().rnum_one.sprite.name));
        Assert.Equal(0f, LastNumber().rnum_one.color.g);
        Levels.player.SendMessage("be_atk", new object[] { 12, -1 });
        // A second hit during the hurt state is ignored.
        Assert.Equal(88, HpMpController.nowhp);
        float low = 1;
        // Tracks the lowest sprite alpha over 20 frames. The weapon sprite is expected to dip to
        // 0.7 while hurt, and the player is pushed left by the -1 direction.
        for (int i = 0; i < 20; i++) { Host.RunFrames(1); low = Mathf.Clamp(low, 0, pic.color.a); }
        Assert.Equal(0.7f, low, 3);
        Assert.True(Levels.player.transform.position.x < -0.1f);
        Host.RunFrames(10);
        Assert.False(PlayerCtrl.beatking);
        Assert.Equal(1f, pic.color.a);
        Host.RunFrames(50);
        Assert.Equal(0.5f, Levels.player.transform.position.y, 3);

        Equip(35, 41);
        Levels.player.SendMessage("be_atk", new object[] { 10, 1 });
        Assert.Equal(78, HpMpController.nowhp);
        HpMpController.nowhp = 15;
        Host.RunFrames(30);
        // With this equipment, a 10 HP hit first takes the full 10 (88 to 78). At 15 HP the same
        // hit takes only 5.
        Levels.player.SendMessage("be_atk", new object[] { 10, 1 });
        Assert.Equal(10, HpMpController.nowhp);
    }

    static int Seed(bool revive)
    {
        // Returns the first seed whose first `Random.Range(1, 9)` draw equals 1 exactly when
        // `revive` is true. The int overload leaves out 9, so the draw is 1 to 8.
        for (int s = 0; ; s++) { Random.InitState(s); if ((Random.Range(1, 9) == 1) == revive) return s; }
    }

    [Fact]
    public void P9_death()
    {
        // The town is registered as level 3 so the return to level 1 after death can be seen.
        Levels.Register();
        Host.RegisterLevel(3, Levels.Town);
        Host.LoadLevel(3);
        Host.RunFrames(5);
        Ctrl.bgm.Play();
        HpMpController.nowhp = 0;
        Host.RunFrames(1);
        Assert.True(PlayerCtrl.playerdie && Ctrl.p_die.isPlaying && !Ctrl.bgm.isPlaying);
        Assert.True(Levels.weapons[0].GetComponent<Animator>().GetBool("p_die"));
        // The death scene is expected to keep level 3 for at least 146 frames, then load level 1
        // within 40 more, with spawn point 1, x -8, full HP and the death flag cleared.
        Host.RunFrames(145);
        Assert.Equal(3, Application.loadedLevel);
        Host.RunFrames(40);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, PlayerCtrl.start_point);
        Host.RunFrames(2);
        Assert.Equal(-8f, Levels.player.transform.position.x, 3);
        Assert.Equal(100, HpMpController.nowhp);
        Assert.False(PlayerCtrl.playerdie);

        Equip(35, 3);
        HpMpController.nowhp = 0;
        // With this equipment, HP reaching 0 either brings the player back to 100 or ends in
        // death, depending on the seeded draw.
        Random.InitState(Seed(true));
        Host.RunFrames(1);
        Assert.Equal(100, HpMpController.nowhp);
        Assert.False(PlayerCtrl.playerdie);
        HpMpController.nowhp = 0;
        Random.InitState(Seed(false));
        Host.RunFrames(1);
        Assert.True(PlayerCtrl.playerdie);
        Assert.Equal(0, HpMpController.nowhp);
    }

    [Fact]
    public void P10_hp_mp_display()
    {
        QuietTown();
        var hud = Levels.hud.GetComponent<HpMpController>();
        // Out-of-range values are clamped to 0..100 within one frame.
        HpMpController.nowhp = 150; HpMpController.nowmp = -5;
        Host.RunFrames(1);
        Assert.Equal((100, 0), (HpMpController.nowhp, HpMpController.nowmp));
        HpMpController.nowhp = 37; HpMpController.nowmp = 500;
        Host.RunFrames(1);
        Assert.Equal(100, HpMpController.nowmp);
        // Bar width is HP over max: 37/100 gives 0.37. The red warning stays off at 37 and turns
        // on at 15.
        Assert.Equal(0.37f, hud.hpbar.transform.localScale.x, 4);
        Assert.Equal("37/100", hud.hptext.GetComponent<Text>().text);
        Assert.False(hud.red_hp.activeSelf);
        HpMpController.nowhp = 15; HpMpController.nowmp = 30;
        Host.RunFrames(1);
        Assert.True(hud.red_hp.activeSelf);
        Assert.Equal(0.3f, hud.mpbar.transform.localScale.x, 4);
        Equip(35, 6);
        Host.RunFrames(1);
        // With this equipment the MP maximum becomes 120, so 30 MP shows "30/120" and a bar of
        // 0.25.
        Assert.Equal("30/120", hud.mptext.GetComponent<Text>().text);
        Assert.Equal(0.25f, hud.mpbar.transform.localScale.x, 4);
    }
}
