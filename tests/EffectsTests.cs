/*
 * Checks small effect scripts on objects built by hand: hit number pop-ups (be_hit_text and
 * hit_text_set), timed deletion, removal once particles stop, stopping an animation, sprite
 * pulsing, spinning, an object kept across level loads (all_scene_obj) and the play clock with its
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : GameTest
{
    [Fact]
    public void E1_hit_numbers()
    {
        var prefab = Build(Levels.HitText);
        var two = Object.Instantiate(prefab, new Vector3(1, 1, 0), Quaternion.identity).GetComponent<be_hit_text>();
        // 23 is split into a tens digit of 2 and a ones digit of 3, tinted by colour 2. The single
        // digit 7 hides the tens digit and centres the ones digit at x 0.
        two.set_text_info(23, 2);
        var one = Object.Instantiate(prefab).GetComponent<be_hit_text>();
        one.set_text_info(7, 0);
        Assert.Equal("num2", two.lnum_ten.sprite.name);
        Assert.Equal("num3", two.rnum_one.sprite.name);
        Assert.Equal(two.color_list[2].g, two.rnum_one.color.g);
        Assert.False(one.lnum_ten.gameObject.activeSelf);
        Assert.Equal(0f, one.rnum_one.transform.localPosition.x);
        // The number rises and fades, and both pop-ups are gone within 210 frames.
        Host.RunFrames(10);
        Assert.True(two.transform.position.y > 1.05f);
        Assert.True(two.rnum_one.color.a < 1f);
        Host.RunFrames(200);
        Assert.True(two == null && one == null);

        GameObject target = null, text = null;
        Host.Build(() =>
        {
            var canvas = Levels.Obj("Canvas", tag: "canvas");
            Levels.Obj("cam", 0, 0, tag: "MainCamera").Add<Camera>();
            target = Levels.Obj("target", 1, 2);
            text = Levels.Ui("hit", null, "5");
            text.Add<hit_text_set>(h => h.hitcolor = new[] { new Color(1, 0, 0, 1), new Color(0, 0, 1, 1) });
        });
        // set_position moves the text under Canvas. With the camera at the origin, target (1, 2)
        // raised by 0.5 lands on screen at (460, 450). change_color 1 picks the blue entry.
        text.SendMessage("set_position", new object[] { target, 0.5f });
        text.SendMessage("change_color", 1);
        Assert.Equal("Canvas", text.transform.parent.name);
        Assert.Equal(460f, text.transform.position.x, 3);
        Assert.Equal(450f, text.transform.position.y, 3);
        Host.RunFrames(10);
        Assert.True(text.transform.position.y > 450f);
        Assert.True(text.GetComponent<Text>().color.a < 1f && text.GetComponent<Text>().color.b == 1f);
        Host.RunFrames(45);
        Assert.True(text == null);
    }

    [Fact]
    public void E2_effects()
    {
        GameObject gone = null, fx = null, clip = null, glow = null, kunai = null;
        Host.Build(() =>
        {
            // delay_delete with 0.5 s is still there at 20 frames (0.4 s) and gone by 30 (0.6 s).
            gone = Levels.Obj("gone"); gone.Add<delay_delete>(d => d.time = 0.5f);
            fx = Levels.Obj("fx"); fx.Add<particle_stop_close>(p => p.target = fx.Add<ParticleSystem>());
            clip = Levels.Obj("clip"); clip.Add<Animator>(); clip.Add<anim_script>();
            glow = Levels.Obj("glow"); glow.Add<pic_light>(p => { p.pic = glow.Add<SpriteRenderer>(); p.min_light = 0.5f; p.range = 0.1f; });
            kunai = Levels.Obj("kunai"); kunai.Add<KunaiRotation>(k => k.zSpeed = 90);
        });
        Host.RunFrames(20);
        Assert.True(gone != null && fx != null);
        Host.RunFrames(10);
        Assert.True(gone == null);
        // Once its particle system stops, the object is removed within one frame.
        fx.GetComponent<ParticleSystem>().Stop();
        Host.RunFrames(1);
        Assert.True(fx == null);
        clip.SendMessage("close_anim");
        Assert.False(clip.GetComponent<Animator>().enabled);
        // The kunai has spun for all 31 frames since it was built: 31 × 90 °/s × 0.02 s = 55.8°.
        Assert.Equal(31 * 90 * 0.02f, kunai.transform.eulerAngles.z, 2);
        float low = 1, high = 0;
        // Tracks the lowest and highest alpha over 30 frames. The pulse dips to about min_light
        // (0.5) and climbs to full.
        for (int i = 0; i < 30; i++) { Host.RunFrames(1); var a = glow.GetComponent<SpriteRenderer>().color.a; low = Mathf.Clamp(low, 0, a); high = a > high ? a : high; }
        Assert.InRange(low, 0.4f, 0.55f);
        Assert.True(high >= 0.99f);

        GameObject keeper = null;
        // Level 2 builds a keeper prefab and a maker that places it through all_scene_obj.
        Host.RegisterLevel(2, () =>
        {
            keeper = Host.Prefab(Levels.Obj("keeper"));
            Levels.Obj("maker").Add<all_scene_obj>(a => a.target = keeper);
        });
        Host.LoadLevel(2);
        Host.RunFrames(1);
        var kept = GameObject.Find("keeper");
        Assert.True(kept != null);
        // After level 2 is reloaded, the same keeper object is still found next to a new maker.
        Application.LoadLevelAsync(2);
        Host.RunFrames(3);
        Assert.True(kept != null && GameObject.Find("maker") != null);
        Assert.Same(kept, GameObject.Find("keeper"));
    }

    [Fact]
    public void E3_play_time()
    {
        // 50 frames make 1.0 s on the clock.
        Host.Build(() => Levels.Obj("clock").Add<time_counter>());
        Host.RunFrames(50);
        Assert.Equal(1.0f, time_counter.time, 3);
        // 90061.5 s = 86400 + 3600 + 60 + 1 + 0.5, which reads as 1 day, 1 hour, 1 minute and 1
        // second, with the half second dropped.
        time_counter.time = 90061.5f;
        Assert.Equal("1天1小時1分1秒", time_counter.time_change());
    }
}
