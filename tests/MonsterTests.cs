using Type = System.Type;
using System.Linq;
using UnityEngine;
using Xunit;

public class MonsterTests : GameTest
{
    static Transform P => Levels.player.transform;

    static void QuietTown() { Town(); Object.Destroy(Levels.monster); Host.RunFrames(50); }

    static monster Place(Type kind, float x, bool faceLeft = true, float y = 0.3f, int hp = 30)
    {
        var m = Build(() => Levels.Monster(kind, kind.Name, x, y, hp)).GetComponent<monster>();
        if (!faceLeft) m.Flip();
        return m;
    }

    static void Hit(monster m, int dmg, int dir = 1) => m.gameObject.SendMessage("ApplyHitDamage", new object[] { dmg, dir, 1 });

    static int Seed(int draw)
    {
        for (int s = 0; ; s++) { Random.InitState(s); if (Random.Range(0, 2) == draw) return s; }
    }

    [Fact]
    public void M1_being_hit()
    {
        QuietTown();
        var m = Place(typeof(LungeMeleeMonster), 6);
        var sound = GameObject.FindGameObjectWithTag("sound_m_beatk").GetComponent<AudioSource>();
        var bar = m.hppic.GetComponent<SpriteRenderer>();
        Assert.False(bar.enabled);
        Hit(m, 5);
        Assert.Equal(25, m.Hp);
        Assert.True(sound.isPlaying && bar.enabled && Host.FindAll("hit_effect").Length == 1);
        Assert.Equal(25f / 30, m.hppic.transform.localScale.x, 4);
        Assert.Equal("num5", Host.FindAll("hit_text")[0].GetComponent<be_hit_text>().rnum_one.sprite.name);
        Assert.True(m.GetComponent<Animator>().GetBool("behit"));
        Host.RunFrames(10);
        Assert.True(m.transform.position.x > 6.05f);
        Host.RunFrames(40);
        Assert.False(m.GetComponent<Animator>().GetBool("behit"));
        Assert.Equal(0.3f, m.transform.position.y, 3);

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
        btn_uictrl.mybag[35] = Levels.items[34];
        Host.RunFrames(1);
        HpMpController.nowmp = 50;
        Hit(shooter, 1);
        Assert.Equal(52, HpMpController.nowmp);
        Host.RunFrames(100);
        Assert.True(shooter.GetComponent<Animator>().GetBool("msatk"));

        Random.InitState(Seed(0));
        Hit(m, 25);
        Assert.Equal(0, m.Hp);
        Assert.False(m.hppic.activeSelf);
        Assert.True(m.GetComponent<Animator>().GetBool("msdie"));
        var drop = Host.FindAll("item15").Single();
        Host.RunFrames(60);
        Assert.Equal(0.15f, drop.transform.position.y, 3);
        Hit(m, 5);
        Assert.Equal(0, m.Hp);
    }

    [Fact]
    public void M2_contact_damage()
    {
        QuietTown();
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
        Place(typeof(LungeMeleeMonster), P.position.x - 0.4f);
        Host.RunFrames(2);
        Assert.True(Levels.player.GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    [Fact]
    public void M3_despawn()
    {
        QuietTown();
        make_monster_ctrl.now_m = new[] { 3 };
        var far = Place(typeof(JumpingMonster), 15);
        var near = Place(typeof(JumpingMonster), -8);
        Host.RunFrames(3590);
        Assert.True(far != null);
        Host.RunFrames(20);
        Assert.True(far == null && near != null);
        Assert.Equal(2, make_monster_ctrl.now_m[0]);
    }
}
