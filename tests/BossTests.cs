/*
 * Plays the boss stage (level 5) through boss_ctrl: the start of the battle, the AI's choice of
 * skills, the objects each skill makes, damage to the boss and the clear sequence that leads back
 * to the town. Tests send the same messages a clip would, such as readyed, change_state and the
 * skill and die events, and read the boss state from the Animator integer act. The value of act is
 * 1 while the boss waits, 2 once it is ready, 3 or more while it uses a skill, and 9 at 0 HP.
 * boss_ctrl.now_hp is static and starts at 500 in every test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BossTests : GameTest
{
    static boss_ctrl Boss => Levels.boss.GetComponent<boss_ctrl>();
    static Animator Anim => Levels.boss.GetComponent<Animator>();

    // The boss stage; from start point 2 the player is past the battle point at once.
    static void Stage(int start)
    {
        // start_point has to be set before the level is registered and loaded. The 50 frames (1 s)
        // let the stage settle and the player's first attack cool-down run out.
        PlayerCtrl.start_point = start;
        Levels.Register();
        Host.LoadLevel(5);
        Host.RunFrames(50);
    }

    static void Attack()
    {
        // Waits 25 frames (0.5 s) before each attack, then checks Clips.Attack(2) one frame after
        // the press.
        Host.RunFrames(25);
        Host.Press("atk");
        Host.RunFrames(1);
        Assert.True(Clips.Attack(2));
    }

    [Fact]
    public void B1_battle_start()
    {
        Stage(0);
        Assert.False(Boss.hp_ui.activeSelf);
        // Walking right from start point 0 stops the player at an x between 2 and 2.1 and keeps it
        // there. It also locks the controls and shows the boss HP bar with act 1.
        Host.SetAxis("Horizontal", 1);
        Host.RunFrames(80);
        float x = Levels.player.transform.position.x;
        Assert.InRange(x, 2f, 2.1f);
        Host.RunFrames(10);
        Assert.Equal(x, Levels.player.transform.position.x);
        Assert.True(Ctrl.act_lock && Boss.hp_ui.activeSelf);
        Assert.Equal(1, Anim.GetInteger("act"));
        Host.SetAxis("Horizontal", 0);
        // readyed unlocks the player and sets act 2. The boss then moves on its own, to below x
        // 11.5 within 100 frames.
        Levels.boss.SendMessage("readyed");
        Assert.False(Ctrl.act_lock);
        Assert.Equal(2, Anim.GetInteger("act"));
        Host.RunFrames(100);
        Assert.True(Levels.boss.transform.position.x < 11.5f);
    }

    // Runs the boss's AI (the player kept alive), playing each skill it picks as its clip would, until `done`.
    static HashSet<int> Skills(System.Func<HashSet<int>, bool> done)
    {
        // Runs at most 20000 frames. HP is reset to 100 every frame so that skills cannot end the
        // run. When act is below 3 no skill was picked; otherwise its event from skillEvents[act -
        // 3] is sent, the state goes back to 2 and the skill's objects are removed, so one pick
        // does not affect the next.
        var seen = new HashSet<int>();
        for (int i = 0; i < 20000 && !done(seen); i++)
        {
            HpMpController.nowhp = 100;
            Host.RunFrames(1);
            int act = Anim.GetInteger("act");
            if (act < 3) continue;
            seen.Add(act);
            Levels.boss.SendMessage(Levels.skillEvents[act - 3]);
            Levels.boss.SendMessage("change_state", 2);
            ClearSkills();
        }
        return seen;
    }

    static void ClearSkills()
    {
        // Range(3, 6) yields 3 to 8, so every boss_sk3 to boss_sk8 object is destroyed.
        foreach (var s in Enumerable.Range(3, 6).SelectMany(k => Host.FindAll("boss_sk" + k))) Object.Destroy(s);
    }

    [Fact]
    public void B2_boss_ai_and_skills()
    {
        Stage(2);
        Levels.boss.SendMessage("readyed");
        // At full HP the AI picks only acts 3 to 6. Four hits of 99 take it to 500 - 396 = 104 HP,
        // after which an act of 7 or more shows up.
        var calm = Skills(seen => seen.Count == 4);
        Assert.Equal(new[] { 3, 4, 5, 6 }, calm.OrderBy(a => a));
        for (int i = 0; i < 4; i++) Levels.boss.SendMessage("ApplyHitDamage", new object[] { 99, 1, 1 });
        Assert.Contains(Skills(seen => seen.Any(a => a > 6)), a => a >= 7);

        Levels.boss.SendMessage("skill_kaminali");
        Assert.InRange(Host.FindAll("boss_sk3").Length, 2, 3);
        // mahotama fires three balls at 320, 0 and 40 degrees. The middle ball moves 0.5 in 5
        // frames toward the side the boss faces.
        Levels.boss.SendMessage("skill_mahotama");
        var fire = Host.FindAll("boss_sk4");
        Assert.Equal(new[] { 320f, 0f, 40f }, fire.Select(f => Mathf.RoundToInt(f.transform.eulerAngles.z) * 1f));
        float x = fire[1].transform.position.x;
        Host.RunFrames(5);
        Assert.Equal(Boss.face_left ? -0.5f : 0.5f, fire[1].transform.position.x - x, 3);

        // State 9 is the state the boss enters at 0 HP (B3). Each skill object is moved onto the
        // player and must take HP within 2 frames. The sword sets debuff 2 and kemuri sets debuff
        // 1 to their full time.
        Levels.boss.SendMessage("change_state", 9);
        foreach (var (skill, sk, debuff) in new[] { ("skill_kaminali", 3, -1), ("skill_sword", 5, 2), ("skill_kemuri", 6, 1) })
        {
            ClearSkills();
            Host.RunFrames(30);
            Levels.boss.SendMessage(skill);
            var s = Host.FindAll("boss_sk" + sk).Last();
            s.transform.position = Levels.player.transform.position;
            int hp = HpMpController.nowhp;
            Host.RunFrames(2);
            Assert.True(HpMpController.nowhp < hp);
            if (debuff >= 0) Assert.Equal(btn_uictrl.debuff_time, btn_uictrl.debuff_ctrl[debuff], 0);
        }
        // The beam stays on the sp8 marker even after the boss is moved.
        Levels.boss.SendMessage("skill_beam");
        Levels.boss.transform.position += new Vector3(-1, 0, 0);
        Host.RunFrames(1);
        Assert.Equal(GameObject.FindGameObjectWithTag("sp8").transform.position, Host.FindAll("boss_sk8")[0].transform.position);

        // the ball bounces on the stage's floor through sp_tamawall: a push each pass (the first as it leaves the low boss),
        // and it goes at the pass after max_jump (5)
        Levels.boss.SendMessage("skill_mahoboru");
        // The ball's upward speed is 7 right after it is made.
        var ball = Host.FindAll("boss_sk7")[0];
        var body = ball.GetComponent<Rigidbody2D>();
        Assert.Equal(7f, body.velocity.y, 3);
        int pushes = 0, bounces = 0;
        float low = 9;
        // The velocity is read before and after each frame, so a change within that frame counts
        // once. The loop ends as soon as the ball is destroyed.
        for (int i = 0; i < 1000 && ball != null; i++)
        {
            var v = body.velocity;
            Host.RunFrames(1);
            if (ball == null) break;
            if (body.velocity.x != v.x) pushes++;
            if (v.y < 0 && body.velocity.y > 0) bounces++;
            low = System.Math.Min(low, ball.transform.position.y);
        }
        Assert.True(ball == null);
        Assert.Equal((5, 4), (pushes, bounces));
        Assert.Equal(0.25f, low, 2);
    }

    [Fact]
    public void B3_boss_hit()
    {
        Stage(2);
        // Places the boss within reach of the player's attack.
        Levels.boss.transform.position = new Vector3(8.9f, 0.5f, 0);
        Levels.boss.SendMessage("readyed");
        // One attack costs the boss 3 or 4 HP. The HP bar scales to now_hp / 500, and the hit
        // text's ones digit shows that damage.
        Attack();
        Assert.InRange(boss_ctrl.now_hp, 496, 497);
        Assert.True(Boss.beatk_sound.isPlaying && Host.FindAll("hit_effect").Length == 1);
        Assert.Equal(boss_ctrl.now_hp / 500f, Boss.hp_bar.transform.localScale.x, 4);
        Assert.Equal("num" + (500 - boss_ctrl.now_hp), Host.FindAll("hit_text")[0].GetComponent<be_hit_text>().rnum_one.sprite.name);
        Assert.Equal(1f, Boss.cd_time);
        // At 128 HP the boss's cd_time falls from 1 to 0.5 and its speed becomes 0.042.
        boss_ctrl.now_hp = 128;
        Attack();
        Assert.Equal(0.5f, Boss.cd_time);
        Assert.Equal(0.042f, Boss.speed, 5);
        // A 2 HP boss drops to 0 rather than below it and goes to act 9, where it stays. A later
        // attack makes no hit effect, and by then the earlier effects are gone as well.
        boss_ctrl.now_hp = 2;
        Attack();
        Assert.Equal((0, 9), (boss_ctrl.now_hp, Anim.GetInteger("act")));
        Host.RunFrames(100);
        Assert.Equal(9, Anim.GetInteger("act"));
        Attack();
        Assert.Equal((9, 0), (Anim.GetInteger("act"), Host.FindAll("hit_effect").Length));
    }

    [Fact]
    public void B4_stage_clear()
    {
        Stage(2);
        // 45 minutes is given as 2700 s.
        time_counter.time = 45 * 60;
        var stage = Levels.stageCtrl.GetComponent<boss_stage_ctrl>();
        stage.bgm.Play();
        Levels.boss.SendMessage("dieing");
        Assert.True(Anim.GetBool("is_die"));
        // The clear music starts between 95 and 105 frames after died, at which point the stage
        // music has stopped and clearBg is shown.
        Levels.boss.SendMessage("died");
        Host.RunFrames(95);
        Assert.True(stage.bgm.isPlaying);
        Host.RunFrames(10);
        Assert.True(stage.clear.isPlaying && !stage.bgm.isPlaying && Levels.clearBg.activeSelf);
        Host.RunFrames(100);
        Assert.False(stage.tip.activeSelf);
        // After close_anim and 55 frames, the tip appears, clearBg blocks clicks and the player
        // stays locked. The text shows 0 days, 0 hours, 45 minutes and 0 seconds from those 2700
        // s.
        Levels.clearBg.SendMessage("close_anim");
        Host.RunFrames(55);
        Assert.True(stage.tip.activeSelf && Levels.clearBg.GetComponent<Image>().raycastTarget && Ctrl.act_lock);
        Assert.Equal("恭喜通關\n總花費時間是:0天0小時45分0秒\n你是嗑了什麼?!", stage.clear_text.text);
        // Each press of btn_clear_read advances the sequence. The second press still leaves level
        // 5 loaded after 5 frames. The third press loads the town within 100 frames, where start
        // point 2 places the player at x 8.
        Levels.stageCtrl.SendMessage("btn_clear_read");
        Assert.Equal("夢境恢復了平靜\n謝謝遊玩", stage.clear_text.text);
        Levels.stageCtrl.SendMessage("btn_clear_read");
        Host.RunFrames(5);
        Assert.Equal(5, Application.loadedLevel);
        Levels.stageCtrl.SendMessage("btn_clear_read");
        for (int i = 0; i < 100 && Application.loadedLevel != 1; i++) Host.RunFrames(1);
        Assert.Equal(1, Application.loadedLevel);
        Host.RunFrames(1);
        Assert.Equal((2, 8f), (PlayerCtrl.start_point, Levels.player.transform.position.x));
    }
}
