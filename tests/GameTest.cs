using System;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    // A reset world, and the game's static fields as at a fresh start.
    protected GameTest()
    {
        Host.Reset();
        FreshGame();
    }

    /// <summary>
    /// Game state lives in static fields that outlive a test, so every one of them is reset here. A
    /// static field left out would leak between tests. The bag has 44 cells, 0 to 43.
    /// </summary>
    protected static void FreshGame()
    {
        btn_uictrl.mybag = new GameObject[44];
        btn_uictrl.mitem_nm1 = new int[16];
        btn_uictrl.mswp_block = new bool[12];
        btn_uictrl.tp_unclock = new bool[10];
        btn_uictrl.stage_clear = new bool[2];
        btn_uictrl.treehole_clear = new bool[2];
        btn_uictrl.chest_get = new bool[11];
        btn_uictrl.equipbuff = new bool[15];
        btn_uictrl.debuff_ctrl = new float[10];
        btn_uictrl.nowhppo = 3;
        HpMpController.nowhp = HpMpController.nowmp = 100;
        PlayerCtrl.start_point = 0;
        PlayerCtrl.usefast = new bool[4];
        PlayerCtrl.playerdie = PlayerCtrl.beatking = false;
        PlayerCtrl.nowweapon = null;
        st_ctrl.loadsave = false;
        time_counter.time = 0;
        all_scene_obj.ismake = false;
        boss_ctrl.now_hp = 500;
    }

    // Fails a test on any exception a script threw during its frames.
    public void Dispose() => Assert.Empty(Host.Errors);

    // The town (level 1) as a new game enters it.
    protected static void Town(int frames = 3)
    {
        Levels.Register();
        Host.LoadLevel(1);
        Host.RunFrames(frames);
    }

    protected static Transform P => Levels.player.transform;
    protected static PlayerCtrl Ctrl => Levels.player.GetComponent<PlayerCtrl>();
    protected static GameObject[] Bag => btn_uictrl.mybag;

    // Puts an item (or nothing, for -1) into a bag cell and lets a frame pass for its effects.
    protected static void Equip(int cell, int item) { btn_uictrl.mybag[cell] = item < 0 ? null : Levels.items[item]; Host.RunFrames(1); }

    // The town without its monster, so that nothing but the test touches the player; the first attack cool-down (1 s) is over.
    protected static void QuietTown() { Town(); UnityEngine.Object.Destroy(Levels.monster); Host.RunFrames(50); }

    protected static GameObject Build(Func<GameObject> make)
    {
        GameObject g = null;
        Host.Build(() => g = make());
        return g;
    }

    protected static void Press(string button, int frames = 1) { Host.Press(button); Host.RunFrames(frames); }
}
