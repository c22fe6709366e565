// The start: plays the title and the town as a player would, one line a step with the game's own state.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Prefixes each line with Time.time, six wide with two decimals; 1.5 seconds prints as [
    /// 1.50s].
    /// </summary>
    static void Say(string what) => Console.WriteLine($"[{Time.time,6:0.00}s] {what}");

    /// <summary>
    /// Steps one frame at a time until done holds or most frames have run, then checks done once
    /// more. False therefore means the limit ran out. No frame runs when done already holds.
    /// </summary>
    static bool RunUntil(Func<bool> done, int most)
    {
        for (int i = 0; i < most && !done(); i++) Host.RunFrames(1);
        return done();
    }

    public static int Main()
    {
        Levels.Register();
        Host.LoadLevel(0);
        Host.RunFrames(30);
        var mv = Levels.movie.GetComponent<vedio_play>().movTexture;
        Say($"title: movie playing={mv.isPlaying}, title object at x={GameObject.Find("title_move").transform.position.x:0.00}");
        Levels.movie.SendMessage("be_click");
        Host.RunFrames(1);
        Say($"opening skipped: movie shown={Levels.movie.activeSelf}, title music playing={Levels.title.GetComponent<st_ctrl>().bgm.isPlaying}");

        Levels.title.SendMessage("stbtn1");
        // Allows up to 200 frames to reach level 1. The result is not checked; the next line
        // prints the level actually reached.
        RunUntil(() => Application.loadedLevel == 1, 200);
        Say($"new game: level {Application.loadedLevel}, teleports 1 and 2 open={btn_uictrl.tp_unclock[1] && btn_uictrl.tp_unclock[2]}");
        Host.RunFrames(5);
        var player = Levels.player;
        Say($"town: HP {HpMpController.nowhp}/{HpMpController.maxhp}, MP {HpMpController.nowmp}/{HpMpController.maxmp}, potions {btn_uictrl.nowhppo}, weapon item {PlayerCtrl.nowweapon.GetComponent<itemdeta>().itemno}, player at {player.transform.position}");

        var ms = Levels.monster.GetComponent<WalkingMonster>();
        Host.SetAxis("Horizontal", 1);
        // Walks right until the monster is less than 0.9 to the player's right, for at most 400
        // frames.
        RunUntil(() => Levels.monster.transform.position.x - player.transform.position.x < 0.9f, 400);
        Host.SetAxis("Horizontal", 0);
        Say($"walked to the monster: player at {player.transform.position}, monster at {Levels.monster.transform.position}, HP {HpMpController.nowhp}");

        // Up to 400 steps while the monster lives. Each step walks one frame toward the monster
        // when it is more than 0.7 away. It attacks only when the monster is within 0.7 and the
        // player faces it: face_left counts as -1, so dx -0.5 attacks only if face_left is set.
        for (int step = 0; step < 400 && ms.Hp > 0; step++)
        {
            float dx = Levels.monster.transform.position.x - player.transform.position.x;
            Host.SetAxis("Horizontal", Math.Abs(dx) > 0.7f ? Math.Sign(dx) : 0);
            Host.RunFrames(1);
            Host.SetAxis("Horizontal", 0);
            if (Math.Abs(dx) > 0.7f || Math.Sign(dx) != (player.GetComponent<PlayerCtrl>().face_left ? -1 : 1)) continue;
            int before = ms.Hp;
            Host.Press("atk");
            Host.RunFrames(1);
            // atk was pressed one frame earlier. Attack returns false when neither attack state
            // was set, and the step is then skipped.
            if (!Clips.Attack()) continue;
            Host.RunFrames(12);
            if (ms.Hp != before) Say($"hit: monster HP {before} -> {ms.Hp}, player MP {HpMpController.nowmp}, player HP {HpMpController.nowhp}");
        }
        var body = Levels.monster;
        // The area and its count are read before the die clip, so the line below can show the
        // count before and after.
        int area = ms.area, count = make_monster_ctrl.now_m[area];
        Clips.MonsterDie(body);
        Say($"die clip ended: monster gone={Levels.monster == null}, spawner's count for area {area}: {count} -> {make_monster_ctrl.now_m[area]}");
        Host.RunFrames(70);
        // Looks drops up by prefab name. Find returns one object per name, so two drops of the
        // same item are listed once.
        var drops = ms.drop_item.Select(p => GameObject.Find(p.name)).Where(g => g != null).ToList();
        Say($"monster down: HP {ms.Hp}, items on the ground: {string.Join(", ", drops.Select(d => d.name))}");

        foreach (var d in drops)
        {
            // A drop picked up on the way to an earlier one is already destroyed, and Unity's bool
            // test on it is then false.
            if (!d) continue;
            float dx = d.transform.position.x - player.transform.position.x;
            Host.SetAxis("Horizontal", Math.Sign(dx));
            // Walks toward the drop until within 0.1 of it or until it is gone, for at most 300
            // frames.
            RunUntil(() => !d || Math.Abs(d.transform.position.x - player.transform.position.x) < 0.1f, 300);
            Host.SetAxis("Horizontal", 0);
            Host.RunFrames(3);
        }
        Say($"picked up: bag {Bag()}");

        Host.Press("bbag");
        Host.RunFrames(1);
        // Lists only the 43 bag cells whose sprite is not noitem, each with its count text.
        Say($"bag open={Levels.bag.activeSelf}: cells {string.Join(", ", Levels.cells.Take(43).Where(c => c.GetComponent<UnityEngine.UI.Image>().sprite.name != "noitem").Select(c => c.name + "=" + c.GetComponent<UnityEngine.UI.Image>().sprite.name + " x" + c.GetComponentInChildren<UnityEngine.UI.Text>().text))}");

        Host.Press("bsystem");
        Host.RunFrames(1);
        Levels.sys.SendMessage("systembtn2");
        Say($"saved from the system menu (open={Levels.sys.activeSelf}): cell_deta39={PlayerPrefs.GetInt("cell_deta39")}, play_time={PlayerPrefs.GetFloat("play_time"):0.00}s");

        Levels.sys.SendMessage("systembtn3");
        Host.RunFrames(1);
        Say($"quit: {Host.QuitRequested}");
        // Any recorded script error exits with 1; otherwise the exit code is 0 only if quit was
        // requested.
        if (Host.Errors.Count > 0) { Console.Error.WriteLine($"{Host.Errors.Count} script errors"); return 1; }
        return Host.QuitRequested ? 0 : 1;
    }

    static string Bag() => string.Join(", ", btn_uictrl.mybag.Select((g, i) => (g, i)).Where(p => p.g != null)
        .Select(p => $"[{p.i}] item{p.g.GetComponent<itemdeta>().itemno}" + (p.g.GetComponent<itemdeta>().mitemno > 0 ? $" x{btn_uictrl.mitem_nm1[p.g.GetComponent<itemdeta>().mitemno - 1]}" : "")));
}
