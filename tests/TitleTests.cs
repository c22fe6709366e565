/*
 * Drives the title scene and the in-game system menu. It covers starting a new game, saving and
 * continuing through `PlayerPrefs`, quitting, the opening movie and title animation, the system
 * menu buttons and the debug key shortcuts. Buttons are triggered by sending their handler names
 * as messages to the scene objects, and level changes are awaited frame by frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Registers levels again before loading the title, so a test can restart from a fresh title
    /// after changing state.
    /// </summary>
    static void Title(int frames = 2)
    {
        Levels.Register();
        Host.LoadLevel(0);
        Host.RunFrames(frames);
    }

    static void RunUntilLevel(int level)
    {
        // Gives up after 300 frames and then fails on the assertion, so a level that never loads
        // does not hang the test.
        for (int i = 0; i < 300 && Application.loadedLevel != level; i++) Host.RunFrames(1);
        Assert.Equal(level, Application.loadedLevel);
    }

    [Fact]
    public void T1_new_game()
    {
        Title();
        // Stale values are set first, so the assertions below show that a new game resets them.
        HpMpController.nowhp = 10; HpMpController.nowmp = 5; btn_uictrl.nowhppo = 0;
        Levels.title.SendMessage("stbtn1");
        var fade = Levels.loadCtrl.GetComponent<loading_scene>().FadeBackground;
        Host.RunFrames(5);
        Assert.True(fade.activeSelf);
        // Five frames after the button, the fade overlay must be part way in (alpha 0.2 to 0.99)
        // while the title is still loaded.
        Assert.InRange(fade.GetComponent<Image>().color.a, 0.2f, 0.99f);
        Assert.Equal(0, Application.loadedLevel);
        RunUntilLevel(1);
        Assert.True(btn_uictrl.tp_unclock[1] && btn_uictrl.tp_unclock[2]);
        Host.RunFrames(2);
        // A new game starts at 100 HP, 100 MP and 3 potions, with the starting item in slot 39 and
        // teleports 1 and 2 unlocked.
        Assert.Equal((100, 100, 3), (HpMpController.nowhp, HpMpController.nowmp, btn_uictrl.nowhppo));
        Assert.Same(Levels.items[0], btn_uictrl.mybag[39]);
        Assert.True(Levels.weapons[0].activeSelf);
    }

    [Fact]
    public void T2_save_and_continue()
    {
        Town();
        btn_uictrl.mybag[0] = Levels.items[15]; btn_uictrl.mitem_nm1[2] = 4;
        btn_uictrl.mybag[40] = Levels.items[8];
        btn_uictrl.mswp_block[1] = btn_uictrl.tp_unclock[3] = btn_uictrl.stage_clear[1] = true;
        btn_uictrl.chest_get[2] = btn_uictrl.treehole_clear[0] = true;
        time_counter.time = 123.5f;
        Levels.sys.SetActive(true);
        // `systembtn2` saves the values set just above.
        Levels.sys.SendMessage("systembtn2");

        // as after a restart: the game's state is empty, the title loads again
        FreshGame();
        Title();
        Levels.title.SendMessage("stbtn2");
        RunUntilLevel(1);
        Assert.Equal(15, btn_uictrl.mybag[0].GetComponent<itemdeta>().itemno);
        Assert.Same(Levels.items[8], btn_uictrl.mybag[40]);
        Assert.Same(Levels.items[0], btn_uictrl.mybag[39]);
        Assert.Equal(4, btn_uictrl.mitem_nm1[2]);
        Assert.True(btn_uictrl.mswp_block[1] && btn_uictrl.tp_unclock[3] && btn_uictrl.stage_clear[1]);
        Assert.True(btn_uictrl.chest_get[2] && btn_uictrl.treehole_clear[0]);
        // Flags that were never saved must come back false, and the load flag must be clear once
        // the level has loaded.
        Assert.False(btn_uictrl.tp_unclock[1] || st_ctrl.loadsave);
        // Time is compared within one second, because frames run after loading.
        Assert.InRange(time_counter.time, 123.5f, 124.5f);

        PlayerPrefs.DeleteAll();
        Title();
        Levels.title.SendMessage("stbtn2");
        // With every stored pref removed there is no save, so "continue" must keep the title
        // loaded.
        Host.RunFrames(100);
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void T3_quit()
    {
        Title();
        Levels.title.SendMessage("stbtn3");
        Assert.True(Host.QuitRequested);
        // The quit request is cleared so the in-game quit button can be checked on its own.
        Host.Reset();
        Town();
        Assert.False(Host.QuitRequested);
        Levels.sys.SetActive(true);
        Levels.sys.SendMessage("systembtn3");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void T4_opening_movie_and_title()
    {
        Title(1);
        var play = Levels.movie.GetComponent<vedio_play>();
        var sound = Levels.movie.GetComponent<AudioSource>();
        Assert.True(play.movTexture.isPlaying && sound.isPlaying);
        Assert.Same(play.movTexture.audioClip, sound.clip);
        Assert.Same(play.movTexture, Levels.movie.GetComponent<RawImage>().texture);
        var bgm = Levels.title.GetComponent<st_ctrl>().bgm;
        Assert.False(bgm.isPlaying);
        Levels.movie.SendMessage("be_click");
        // Clicking the movie stops its video and sound, hides it and starts the title music.
        Assert.False(play.movTexture.isPlaying || sound.isPlaying || Levels.movie.activeSelf);
        Assert.True(bgm.isPlaying);

        Title(1);
        // Stopping the video is also expected to hide the movie within one frame.
        Levels.movie.GetComponent<vedio_play>().movTexture.Stop();
        Host.RunFrames(1);
        Assert.False(Levels.movie.activeSelf);
        var move = GameObject.Find("title_move").transform;
        float low = 0, high = 0;
        // Records the lowest and highest x of the moving title over 700 frames. Clamp against the
        // running value works as a min and a max, with ±9 as a floor. The swing is expected to be
        // about ±1.72.
        for (int i = 0; i < 700; i++) { Host.RunFrames(1); low = Mathf.Clamp(low, -9, move.position.x); high = -Mathf.Clamp(-high, -9, -move.position.x); }
        Assert.InRange(high, 1.71f, 1.73f);
        Assert.InRange(low, -1.73f, -1.71f);
    }

    [Fact]
    public void T5_system_menu()
    {
        Town();
        var how = Levels.sys.GetComponent<system_btn>().how_to_play;
        Press("bsystem");
        Assert.True(Levels.sys.activeSelf);
        Levels.sys.SendMessage("systembtn1");
        Assert.True(how.activeSelf);
        Levels.sys.SendMessage("howtoplayx");
        Assert.False(how.activeSelf);
        Levels.sys.SendMessage("systembtn1");
        Levels.sys.SendMessage("systembtnx");
        Assert.False(how.activeSelf || Levels.sys.activeSelf);
        Press("bsystem");
        // A second press of the system key closes the menu again.
        Press("bsystem");
        Assert.False(Levels.sys.activeSelf);
    }

    [Fact]
    public void E4_test_keys()
    {
        Town();
        Press("test");
        var given = btn_uictrl.mybag.Take(35).Where(g => g != null).Select(g => g.GetComponent<itemdeta>().itemno).ToArray();
        // The "test" key is expected to fill the first 35 bag slots with items 1–6, 13–21 and
        // 28–43 (31 items), in bag order, and to set every count to 501 and potions to 99.
        Assert.Equal(Enumerable.Range(1, 6).Concat(Enumerable.Range(13, 9)).Concat(Enumerable.Range(28, 16)), given);
        Assert.All(btn_uictrl.mitem_nm1, n => Assert.Equal(501, n));
        Assert.Equal(99, btn_uictrl.nowhppo);
        Press("test2");
        Assert.Equal(85, HpMpController.nowhp);
        Assert.True(btn_uictrl.stage_clear.All(s => s) && btn_uictrl.treehole_clear.All(s => s));
    }
}
