/*
 * Tests the monster scripts in the town: damage and knock-back, contact damage with its debuffs,
 * despawning far from the player, each kind's wander, chase and attack behaviour, their shots, and
 * the spawner make_monster_ctrl. Place builds a monster of the given class through Levels.Monster
 * (30 HP by default), flipped when it should face right. Hit sends ApplyHitDamage with damage,
 * direction and 1. make_monster_ctrl.now_m is a static count per area, which the tests compare
 * before and after a monster dies or despawns. Fifty frames make one second.
 */
using Type = System.Type;
using System.Linq;
using UnityEngine;
using Xunit;

public class MonsterTests : GameTest
{
    static monster Place(Type kind, float x, bool faceLeft = true, float y = 0.3f, int hp = 30)
    {
        var m = Build(() => Levels.Monster(kind, kind.Name, x, y, hp)).GetComponent<monster>();
        if (!faceLeft) m.Flip();
        return m;
    }

    static void Hit(monster m, int dmg, int dir = 1) => m.gameObject.SendMessage("ApplyHitDamage", new object[] { dmg, dir, 1 });

    /// <summary>
    /// Finds the first seed whose first Random.Range(0, 2) returns draw, so the next roll after
    /// InitState is known in advance. draw must be 0 or 1, or the loop never ends.
    /// </summary>
    static int Seed(int draw)
    {
        for (int s = 0; ; s++) { Random.InitState(s); if (Random.Range(0, 2) == draw) return s; }
    }

    [Fact]
    public void M1_being_hit()
    {
        Town();
        var m = Place(typeof(LungeMeleeMonster), 6);
        var sound = GameObject.FindGameObjectWithTag("sound_m_beatk").GetComponent<AudioSource>();
        var bar = m.hppic.GetComponent<SpriteRenderer>();
        Assert.False(bar.enabled);
        // 5 damage takes HP from 30 to 25. It shows the bar at 25/30, the hit text num5, the behit
        // flag and one hit effect.
        Hit(m, 5);
        Assert.Equal(25, m.Hp);
        Assert.True(sound.isPlaying && bar.enabled && Host.FindAll("hit_effect").Length == 1);
        Assert.Equal(25f / 30, m.hppic.transform.localScale.x, 4);
        Assert.Equal("num5", Host.FindAll("hit_text")[0].GetComponent<be_hit_text>().rnum_one.sprite.name);
        Assert.True(m.GetComponent<Animator>().GetBool("behit"));
        // The hit knocks the monster right, past x 6.05 within 10 frames. By 50 frames it has
        // landed back at y 0.3 and behit is cleared.
        Host.RunFrames(10);
        Assert.True(m.transform.position.x > 6.05f);
        Host.RunFrames(40);
        Assert.False(m.GetComponent<Animator>().GetBool("behit"));
        Assert.Equal(0.3f, m.transform.position.y, 3);

        // A hovering monster hit leftward is pushed to between x -6.39 and -6.34 and keeps y 2.
        var fly = Place(typeof(HoveringMonster), -6, y: 2);
        fly.speed = 0;
        Host.RunFrames(2);
        Hit(fly, 1, -1);
        Host.RunFrames(12);
        Assert.InRange(fly.transform.position.x, -6.39f, -6.34f);
        Assert.Equal(2f, fly.transform.position.y, 3);

        var shooter = (ShooterMonster)Place(typeof(ShooterMonster), 2);
        shooter.speed = 0;
        Host.RunFrames(100);
        Assert.False(shooter.GetComponent<Animator>().GetBool("msatk"));
        // With item 34 in cell 35, each hit on a monster gives 2 MP, so 50 becomes 52. The shooter
        // does not attack while calm but does once it has been hit.
        btn_uictrl.mybag[35] = Levels.items[34];
        Host.RunFrames(1);
        HpMpController.nowmp = 50;
        Hit(shooter, 1);
        Assert.Equal(52, HpMpController.nowmp);
        Host.RunFrames(100);
        Assert.True(shooter.GetComponent<Animator>().GetBool("msatk"));

        // the town's own monster, made by its spawner: its die clip ends it and the spawner's count for its area goes down
        var own = Levels.monster.GetComponent<monster>();
        Assert.Equal(1, make_monster_ctrl.now_m[own.area]);
        // Seeds Random so that the next Range(0, 2) draws 0. The test pairs that draw with exactly
        // one item15 dropping when the monster dies.
        Random.InitState(Seed(0));
        Hit(own, 10);
        Assert.Equal(0, own.Hp);
        Assert.False(own.hppic.activeSelf);
        var drop = Host.FindAll("item15").Single();
        // Hitting a monster at 0 HP keeps its HP at 0. The drop falls to y 0.15, and after the die
        // clip the monster is gone and its area's count is 0.
        Hit(own, 5);
        Assert.Equal(0, own.Hp);
        Assert.True(Clips.MonsterDie(own.gameObject));
        Host.RunFrames(30);
        Assert.Equal(0.15f, drop.transform.position.y, 3);
        Assert.True(own == null);
        Assert.Equal(0, make_monster_ctrl.now_m[own.area]);
    }

    [Fact]
    public void M2_contact_damage()
    {
        QuietTown();
        // Each kind is placed 0.4 right of the player. Within 2 frames the contact takes 2 to 4 HP
        // and pushes the player left. The debuff table is reset for each kind so that only that
        // kind's debuff (3, 9, 4, or none for the lunger) is found at full time.
        foreach (var (kind, debuff) in new[] { (typeof(LungeMeleeMonster), -1), (typeof(JumpingMonster), 3), (typeof(ChargingMonster), 9), (typeof(ContactFlyerMonster), 4) })
        {
            btn_uictrl.debuff_ctrl = new float[10];
            HpMpController.nowhp = 100;
            Host.RunFrames(40);
            var m = Place(kind, P.position.x + 0.4f, false, kind == typeof(ContactFlyerMonster) ? 0.5f : 0.3f);
            Host.RunFrames(2);
            Assert.InRange(HpMpController.nowhp, 96, 98);
            Assert.True(Levels.player.GetComponent<Rigidbody2D>().velocity.x < 0);
            for (int i = 0; i < 10; i++) Assert.Equal(i == debuff ? btn_uictrl.debuff_time : 0, btn_uictrl.debuff_ctrl[i], 1);
            Object.Destroy(m.gameObject);
        }
        Host.RunFrames(40);
        // A monster on the player's left pushes the player right.
        Place(typeof(LungeMeleeMonster), P.position.x - 0.4f);
        Host.RunFrames(2);
        Assert.True(Levels.player.GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    [Fact]
    public void M3_despawn()
    {
        Town();
        var m = Levels.monster.GetComponent<monster>();
        Host.SetAxis("Horizontal", -1);
        // Walks left until the monster is more than 10 units away. It still exists 3590 frames
        // (71.8 s) later and is gone 20 frames after that, with its area's count lowered.
        for (int i = 0; i < 1000 && Vector2.Distance(m.transform.position, P.position) <= 10; i++) Host.RunFrames(1);
        Host.RunFrames(3590);
        Assert.True(m != null);
        Assert.Equal(1, make_monster_ctrl.now_m[m.area]);
        Host.RunFrames(20);
        Assert.True(m == null);
        Assert.Equal(0, make_monster_ctrl.now_m[m.area]);
    }

    // kind, wanders when calm, chases when angry, what it does with the player in its sight
    [Theory]
    [InlineData(typeof(WalkingMonster), true, true, "approach")]
    [InlineData(typeof(ShooterMonster), true, true, "nothing until angry")]
    [InlineData(typeof(FlyingShooterMonster), true, true, "attack")]
    [InlineData(typeof(JumpingMonster), false, false, "attack")]
    [InlineData(typeof(MeleeMonster), true, true, "attack")]
    [InlineData(typeof(ChargingMonster), false, true, "attack")]
    [InlineData(typeof(PatrolWalkerMonster), true, false, "nothing")]
    [InlineData(typeof(LungeMeleeMonster), false, false, "attack")]
    [InlineData(typeof(ArcherMonster), true, true, "attack")]
    [InlineData(typeof(ChargingMonster2), true, true, "attack")]
    [InlineData(typeof(ContactFlyerMonster), true, true, "attack")]
    [InlineData(typeof(FlyingPatrolMonster), true, true, "approach")]
    [InlineData(typeof(GunnerMonster), true, true, "attack")]
    [InlineData(typeof(HoverShooterMonster), true, true, "attack")]
    [InlineData(typeof(HoveringMonster), true, true, "approach")]
    [InlineData(typeof(JumpingMeleeMonster), true, true, "attack")]
    [InlineData(typeof(LeapingShooterMonster), true, true, "attack")]
    [InlineData(typeof(ShooterMonster2), true, true, "attack")]
    [InlineData(typeof(ShootingJumperMonster), true, true, "attack")]
    public void M4_ai_of_each_kind(Type kind, bool wanders, bool chases, string inSight)
    {
        QuietTown();
        // The ground-level monster starts at x 6. A copy hangs at y 3 with no gravity, and it
        // should move only for kinds that fly and wander.
        bool fly = Levels.flyers.Contains(kind);
        var m = Place(kind, 6, y: fly ? 0.5f : 0.3f);
        var air = Place(kind, -6, y: 3);
        air.GetComponent<Rigidbody2D>().gravityScale = 0;
        float moved = 0, airMoved = 0;
        for (int i = 0; i < 300; i++)
        {
            Host.RunFrames(1);
            moved = System.Math.Max(moved, Mathf.Abs(m.transform.position.x - 6));
            airMoved = System.Math.Max(airMoved, Mathf.Abs(air.transform.position.x + 6));
        }
        Assert.Equal(wanders, moved > 0.05f);
        Assert.Equal(fly && wanders, airMoved > 0.05f);
        Object.Destroy(air.gameObject);

        // Moving the monster to x 8 and hitting it once makes it angry. A chaser then gets more
        // than 0.5 closer to the player over the next 300 frames.
        m.transform.position = new Vector3(8, m.transform.position.y, 0);
        Hit(m, 1);
        Host.RunFrames(40);
        float far = Vector2.Distance(m.transform.position, P.position);
        Host.RunFrames(300);
        Assert.Equal(chases, Vector2.Distance(m.transform.position, P.position) < far - 0.5f);
        Object.Destroy(m.gameObject);
        Host.RunFrames(1);

        // The patrol walker placed at 18 first goes right past 18.7, then turns back below 18.5.
        if (kind == typeof(PatrolWalkerMonster))
        {
            var walker = Place(kind, 18);
            Host.RunFrames(40);
            Assert.True(walker.transform.position.x > 18.7f);
            Host.RunFrames(100);
            Assert.True(walker.transform.position.x < 18.5f);
            return;
        }
        // A ShooterMonster2 2.3 from the player does not attack but closes in to within 2.1.
        if (kind == typeof(ShooterMonster2))
        {
            var outside = Place(kind, P.position.x + 2.3f, y: 0.5f);
            Host.RunFrames(20);
            Assert.False(outside.GetComponent<Animator>().GetBool("msatk"));
            Assert.True(outside.transform.position.x < P.position.x + 2.1f);
            Object.Destroy(outside.gameObject);
        }
        // A monster placed 0.6 right of the player faces away from it. Kinds that attack set msatk
        // within 250 frames, and attacking or approaching kinds turn to face left, toward the
        // player.
        var near = Place(kind, P.position.x + 0.6f, false, fly ? 0.5f : 0.3f);
        var anim = near.GetComponent<Animator>();
        float x0 = near.transform.position.x;
        for (int i = 0; i < 250 && !anim.GetBool("msatk"); i++) Host.RunFrames(1);
        Assert.Equal(inSight == "attack", anim.GetBool("msatk"));
        if (inSight != "nothing until angry") Assert.Equal(inSight == "attack" || inSight == "approach", near.face_left); // a calm wanderer turns at random
        // When the player is close, the leaping shooter uses attack type 2. After shoot_range
        // shrinks to 0.1, its next attack is type 1; ResetTrigger clears msatk so that the wait
        // can see the new attack.
        if (near is LeapingShooterMonster leap)
        {
            Assert.Equal(2, anim.GetInteger("atk_type"));
            leap.shoot_range = 0.1f;
            anim.ResetTrigger("msatk");
            for (int i = 0; i < 250 && !anim.GetBool("msatk"); i++) Host.RunFrames(1);
            Assert.Equal(1, anim.GetInteger("atk_type"));
        }
    }

    [Fact]
    public void M5_monster_shots()
    {
        QuietTown();
        var gunner = Place(typeof(GunnerMonster), 3);
        // The gunner's shot flies left, with lr_x -1 and its scale mirrored. Within 40 frames it
        // hits the player, taking 3 to 5 HP and starting debuff 8.
        gunner.gameObject.SendMessage("ms12_atk");
        var shot = Host.FindAll("tama_ms02").Single();
        Assert.Equal((-1, -1f), (shot.GetComponent<tama_ms02>().lr_x, shot.transform.localScale.x));
        Host.RunFrames(40);
        Assert.True(shot == null);
        Assert.InRange(HpMpController.nowhp, 95, 97);
        Assert.InRange(btn_uictrl.debuff_ctrl[8], 9, 10);
        // A shot that hits nothing lasts between 495 and 505 frames, about 10 s.
        var still = Object.Instantiate(((GunnerMonster)gunner).tama, new Vector3(-10, 1, 0), Quaternion.identity);
        Host.RunFrames(495);
        Assert.True(still != null);
        Host.RunFrames(10);
        Assert.True(still == null);
        // A shot with ground_del set is destroyed within 20 frames once it meets the itemground
        // layer.
        Host.Build(() => Levels.Obj("itemground", -10, 1, layer: "itemground").Box(1, 1));
        var grounded = Object.Instantiate(((GunnerMonster)gunner).tama, new Vector3(-8, 1, 0), Quaternion.identity).GetComponent<tama_ms02>();
        grounded.lr_x = -1;
        grounded.ground_del = true;
        Host.RunFrames(20);
        Assert.True(grounded == null);

        btn_uictrl.debuff_ctrl = new float[10];
        // A shooter shot heading right from x 15 turns back (lr_x -1) within 100 frames, then ends
        // by hitting the player and starting debuff 7.
        var bounce = Object.Instantiate(((ShooterMonster)Place(typeof(ShooterMonster), -15)).tama, new Vector3(15, 0.5f, 0), Quaternion.identity);
        bounce.GetComponent<tama_ms01>().lr_x = 1;
        Host.RunFrames(100);
        Assert.Equal(-1, bounce.GetComponent<tama_ms01>().lr_x);
        Host.RunFrames(160);
        Assert.True(bounce == null);
        Assert.InRange(btn_uictrl.debuff_ctrl[7], 9, 10);

        // The melee monster throws its shot up and to the left, and the shot is gone within 155
        // frames.
        Place(typeof(MeleeMonster), 3).gameObject.SendMessage("ms04_atk");
        var arc = Host.FindAll("tama_ms04").Single();
        Host.RunFrames(5);
        Assert.True(arc.GetComponent<Rigidbody2D>().velocity.y > 0 && arc.transform.position.x < 2.9f);
        Host.RunFrames(150);
        Assert.True(arc == null);

        // After 60 frames the archer's shot is exploding and kinematic, and delete removes it.
        Place(typeof(ArcherMonster), 3).gameObject.SendMessage("ms16_atk");
        var boom = Host.FindAll("tama_ms16").Single();
        Host.RunFrames(60);
        Assert.True(boom.GetComponent<Animator>().GetBool("boom") && boom.GetComponent<Rigidbody2D>().isKinematic);
        boom.SendMessage("delete");
        Host.RunFrames(1);
        Assert.True(boom == null);

        // The leap attack's zone placed on the player starts debuff 5 and is gone 150 frames
        // later. ms18_atk1 launches the monster left and up, and move_stop zeroes its x speed.
        var leap = Place(typeof(LeapingShooterMonster), 3);
        Host.RunFrames(40);
        leap.gameObject.SendMessage("ms18_atk2");
        var zone = Host.FindAll("tama_ms18").Single();
        zone.transform.position = P.position;
        Host.RunFrames(2);
        Assert.InRange(btn_uictrl.debuff_ctrl[5], 9, 10);
        Host.RunFrames(150);
        Assert.True(zone == null);
        leap.gameObject.SendMessage("ms18_atk1");
        Assert.True(leap.GetComponent<Rigidbody2D>().velocity.x < 0 && leap.GetComponent<Rigidbody2D>().velocity.y > 0);
        leap.gameObject.SendMessage("move_stop");
        Assert.Equal(0f, leap.GetComponent<Rigidbody2D>().velocity.x);

        // A left-facing jumper's atkfly sets its x speed to -0.4.
        var jumper = Place(typeof(JumpingMonster), 8);
        jumper.gameObject.SendMessage("atkfly");
        Assert.Equal(-0.4f, jumper.GetComponent<Rigidbody2D>().velocity.x, 3);
    }

    [Fact]
    public void M6_spawner()
    {
        QuietTown();
        make_monster_ctrl spawner = null;
        Host.Build(() =>
        {
            var kinds = new[] { Host.Prefab(Levels.Monster<JumpingMonster>("jumper", 0, 0)), Host.Prefab(Levels.Monster<LungeMeleeMonster>("lunger", 0, 0)) };
            spawner = Levels.Obj("spawner").Add<make_monster_ctrl>(s =>
            {
                // Builds a spawner with two monster kinds and two spawn points: far at x 9 and
                // near at x 3, each with an x_range of 0.5. make_type and max_m are given per
                // point.
                s.monster_list = kinds; s.root_time = 1;
                s.make_point = new[] { Levels.Obj("far", 9, 0.3f).transform, Levels.Obj("near", 3, 0.3f).transform };
                s.x_range = new[] { 0.5f, 0.5f }; s.make_type = new[] { "0\\n1", "1" }; s.max_m = new[] { 2, 1 };
            });
        });
        // The count stays at 1 for 49 frames (0.98 s), so nothing spawns before root_time (1 s)
        // has passed.
        Assert.Equal(1, make_monster_ctrl.now_m[0]);
        Host.RunFrames(49);
        Assert.Equal(1, make_monster_ctrl.now_m[0]);
        // By 249 frames two monsters exist, both within 0.5 of the far point and in area 0. Area
        // 1, whose point is at x 3, gets none.
        Host.RunFrames(200);
        var made = Host.FindAll("jumper").Concat(Host.FindAll("lunger")).ToArray();
        Assert.Equal(2, made.Length);
        Assert.Equal(new[] { 2, 0 }, make_monster_ctrl.now_m);
        Assert.All(made, m => Assert.InRange(m.transform.position.x, 8.5f, 9.5f));
        Assert.All(made, m => Assert.Equal(0, m.GetComponent<monster>().area));
    }
}
