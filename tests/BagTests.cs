/*
 * Exercises the bag, equipment, debuffs and the crafting screen through the game's own scripts in
 * a town with no monster. Each test writes btn_uictrl.mybag (Bag) and btn_uictrl.mitem_nm1
 * directly, then drives the scripts with Press, SendMessage and Host.RunFrames and checks the
 * results. Cells are checked by the sprite name on their Image and the text of their child Text,
 * with noitem shown for an empty cell. Across the tests, the counts for items 13, 15 and 16 live
 * at mitem_nm1 indices 0, 2 and 3.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BagTests : GameTest
{
    /// <summary>
    /// The bag stores these same prefab objects, so the asserts compare cell contents by reference.
    /// </summary>
    static GameObject Item(int no) => Levels.items[no];
    static GameObject Cell(int i) => Levels.cells[i];
    static Sprite Pic(int cell) => Cell(cell).GetComponent<Image>().sprite;
    static string Count(int cell) => Cell(cell).GetComponentInChildren<Text>().text;
    /// <summary>
    /// SendMessage runs cellclick synchronously, so the asserts right after a Click see its effect
    /// without a frame passing.
    /// </summary>
    static void Click(int cell) => Cell(cell).SendMessage("cellclick");

    /// <summary>
    /// Drops a copy of the prefab at the player's position so that the pick-up code can find it
    /// within the next frames.
    /// </summary>
    static GameObject Drop(int no) => Object.Instantiate(Item(no), Levels.player.transform.position, Quaternion.identity);
    /// <summary>
    /// Makes every cell from 0 to 34 non-empty: items already there are kept and gaps get item 1. A
    /// pick-up, craft or break that follows then has no free cell, and the frame lets the bag
    /// scripts see the change.
    /// </summary>
    static void Fill() { for (int i = 0; i < 35; i++) Bag[i] ??= Item(1); Host.RunFrames(1); }

    [Fact]
    public void I1_pick_up()
    {
        QuietTown();
        // Two item15 drops and one item8 are expected to take only cells 0 and 1, with item15's
        // count at 2 and cell 2 still empty. Equal items stack into a single cell.
        Drop(15); Drop(15); Drop(8);
        Host.RunFrames(3);
        Assert.Equal(new[] { Item(15), Item(8) }, Bag.Take(2));
        Assert.Equal(2, btn_uictrl.mitem_nm1[2]);
        Assert.Null(Bag[2]);
        Assert.True(GameObject.FindGameObjectWithTag("get_item_sound").GetComponent<AudioSource>().isPlaying);
        // With cells 0 to 34 full, the new item9 drop stays in the world. Another item15 still
        // joins its stack, raising the count to 3. A destroyed drop compares equal to null through
        // Unity's overloaded ==.
        Fill();
        var left = Drop(9);
        var stacked = Drop(15);
        Host.RunFrames(3);
        Assert.True(left != null && stacked == null);
        Assert.Equal(3, btn_uictrl.mitem_nm1[2]);
    }

    [Fact]
    public void I2_bag_window()
    {
        QuietTown();
        Bag[0] = Item(15); btn_uictrl.mitem_nm1[2] = 4;
        Press("bbag");
        Assert.True(Levels.bag.activeSelf);
        Assert.Equal(("item15", "4"), (Pic(0).name, Count(0)));
        // Cell 39 is expected to show item0 with no count even though the test never set Bag[39],
        // while an unset plain cell shows noitem.
        Assert.Equal(("item0", null), (Pic(39).name, Count(39)));
        Assert.Equal(("noitem", null), (Pic(1).name, Count(1)));

        // Holding cell 0's item and moving the mouse, then closing the window, must empty the hand
        // and return the cell to its home position.
        var home = Cell(0).transform.position;
        Click(0);
        Host.SetMouse(new Vector3(10, 20, 0));
        Press("bbag");
        Assert.False(Levels.bag.activeSelf || Levels.bag.GetComponent<showbag>().handitem);
        Assert.Equal(home, Cell(0).transform.position);
        // Starting with the crafting screen open and the bag closed, two presses of bbag end with
        // both windows closed.
        Levels.ms.SetActive(true);
        Press("bbag");
        Press("bbag");
        Assert.False(Levels.ms.activeSelf || Levels.bag.activeSelf);
    }

    [Fact]
    public void I3_item_text()
    {
        QuietTown();
        Bag[0] = Item(15);
        Press("bbag");
        var word = Levels.itemword.GetComponent<Text>();
        // Hovering a filled cell writes the item's two-line description into itemword. Leaving the
        // cell clears the text to null, and hovering an empty cell leaves it null.
        Cell(0).SendMessage("mouse_stay");
        Assert.Equal("麵粉袋\n材料", word.text);
        Cell(0).SendMessage("mouse_leave");
        Assert.Null(word.text);
        Cell(1).SendMessage("mouse_stay");
        Assert.Null(word.text);
    }

    [Fact]
    public void I4_moving_items()
    {
        QuietTown();
        Bag[0] = Item(15); Bag[1] = Item(8); Bag[2] = Item(1);
        btn_uictrl.mitem_nm1[2] = 1;
        var hold = Levels.bag.GetComponent<showbag>();
        // A click on a cell picks nothing up while the bag window is closed, and after the window
        // opens, clicking cell 39 still leaves the hand empty.
        Click(39);
        Assert.False(hold.handitem);
        Press("bbag");
        Click(39);
        Assert.False(hold.handitem);
        // The first click lifts cell 0's item, and after one frame the cell sits at the mouse
        // position.
        Click(0);
        Host.SetMouse(new Vector3(10, 20, 0));
        Host.RunFrames(1);
        Assert.Equal(new Vector3(10, 20, 0), Cell(0).transform.position);
        // The second click drops the held item into cell 5, so cell 0 is emptied and cell 5's
        // picture changes to item15.
        Click(5);
        Assert.Equal((null, Item(15)), (Bag[0], Bag[5]));
        Assert.Equal("item15", Pic(5).name);
        // Each pair tries to move an item into cell 35, 40 or 41. All three items are expected to
        // stay where they were, so these cells turn down those particular items.
        foreach (var (from, to) in new[] { (1, 35), (5, 40), (2, 41) }) { Click(from); Click(to); }
        Assert.Equal(new[] { Item(8), Item(1), Item(15) }, new[] { Bag[1], Bag[2], Bag[5] });
        // Cell 35 accepts item 1, the item it refused from cell 1 being item 8.
        Click(2); Click(35);
        Assert.Same(Item(1), Bag[35]);
        // Clicking cell 5 lifts item15 again, and two atk presses are expected to end with nothing
        // in hand.
        Click(5);
        Press("atk");
        Press("atk");
        Assert.False(hold.handitem);

        // Cell 40 accepts item8. Moving cell 39's content to 41 leaves 39 empty and 41 holding
        // item 0. One frame later, item8 is the player's weapon and weapon model 2 is shown.
        Click(1); Click(40);
        Assert.Same(Item(8), Bag[40]);
        Click(39); Click(41);
        Assert.Equal((null, Item(0)), (Bag[39], Bag[41]));
        Host.RunFrames(1);
        Assert.Same(Item(8), PlayerCtrl.nowweapon);
        Assert.True(Levels.weapons[2].activeSelf);
    }

    [Fact]
    public void I5_throwing_items_away()
    {
        QuietTown();
        Bag[0] = Item(15); btn_uictrl.mitem_nm1[2] = 3; Bag[1] = Item(8);
        Press("bbag");
        // The bag's space_bg child is the click target that throws the held item away, and the
        // dnitem marker is where thrown items are expected to land.
        var ground = Levels.bag.GetComponentInChildren<space_bg>().gameObject;
        var at = GameObject.FindGameObjectWithTag("dnitem").transform.position;
        var home = Cell(0).transform.position;
        Click(0);
        Host.SetMouse(new Vector3(10, 20, 0));
        Host.RunFrames(1);
        // Throwing the held stack empties the hand, puts cell 0 back home and shows noitem there.
        ground.SendMessage("space_click");
        Host.RunFrames(1);
        Assert.False(Levels.bag.GetComponent<showbag>().handitem);
        Assert.Equal((home, "noitem"), (Cell(0).transform.position, Pic(0).name));
        // Item8 is thrown the same way. The later click on cell 35 happens with an empty hand, so
        // cell 35 stays empty, and the item15 count falls from 3 to 0.
        Click(1);
        ground.SendMessage("space_click");
        Click(35);
        Assert.Equal((null, null, null, 0), (Bag[0], Bag[1], Bag[35], btn_uictrl.mitem_nm1[2]));
        // The stack of three item15 comes out as three separate world objects, and the single
        // item8 lands on the dnitem marker.
        Assert.Equal(3, Host.FindAll("item15").Length);
        Assert.Equal(at, Host.FindAll("item8").Single().transform.position);
        // Cell 0 is still empty thirty frames later, so the thrown items are not picked straight
        // back up.
        Host.RunFrames(30);
        Assert.Null(Bag[0]);
    }

    [Fact]
    public void I6_equipment()
    {
        QuietTown();
        // Each of the 15 equipment items goes in turn into one of cells 35 to 38 (35 + e % 4), and
        // each cell is cleared after its check so only one item is ever equipped. After two frames
        // only flag e-1 is set. Item 1 gives attack 1.2, item 4 speed +0.01, item 6 max MP 120 and
        // item 9 jump 1.25, and the other items leave those four stats at their base values.
        for (int e = 1; e <= 15; e++)
        {
            Bag[35 + e % 4] = Item(Levels.equipItems[e - 1]);
            Host.RunFrames(2);
            Assert.True(btn_uictrl.equipbuff[e - 1]);
            Assert.Equal(e == 1 ? 1.2f : 1f, btn_uictrl.attackMultiplier);
            Assert.Equal(e == 4 ? 0.01f : 0f, btn_uictrl.speedBonus);
            Assert.Equal(e == 6 ? 120 : 100, HpMpController.maxmp);
            Assert.Equal(e == 9 ? 1.25f : 1f, btn_uictrl.jumpMultiplier);
            Assert.Equal(1, btn_uictrl.equipbuff.Count(b => b));
            Bag[35 + e % 4] = null;
        }
        // With items in cells 0, 36 and 37, exactly flags 0 and 2 are expected to be set.
        Bag[0] = Item(1);
        Bag[36] = Item(1); Bag[37] = Item(3);
        Host.RunFrames(1);
        Assert.Equal(new[] { 0, 2 }, Enumerable.Range(0, 15).Where(i => btn_uictrl.equipbuff[i]));
    }

    // debuff index -> the accessory (item) that blocks it, or -1
    static readonly int[] blockedBy = { 40, -1, -1, 5, 39, -1, 38, 21, -1, 2 };

    /// <summary>
    /// Gives the sign that debuff i is working. Debuffs 0 and 2 both show as HP below 100, 7 as a
    /// reversed move direction, 8 as slowFactor 0.7, and 9 (like any index above 8) as curseActive.
    /// </summary>
    static bool Effect(int i) => i switch
    {
        0 => HpMpController.nowhp < 100,
        1 => HpMpController.nowmp == 0,
        2 => HpMpController.nowhp < 100,
        3 => btn_uictrl.fractureActive,
        4 => btn_uictrl.paralysisActive,
        5 => btn_uictrl.fearActive,
        6 => Levels.uictrl.GetComponent<btn_uictrl>().darkness.activeSelf,
        7 => btn_uictrl.moveDirection == -1,
        8 => btn_uictrl.slowFactor == 0.7f,
        _ => btn_uictrl.curseActive,
    };

    [Fact]
    public void I7_debuffs()
    {
        QuietTown();
        var ui = Levels.uictrl.GetComponent<btn_uictrl>();
        // Each debuff starts at debuff_time with full HP and MP. Fifty frames make one second
        // (E3), so the effect is checked after 1.2 s, when the first debuff slot shows its sprite
        // with the countdown 8. After a further 9 s the timer has run out and both the icon and
        // the animation are hidden.
        for (int i = 0; i < 10; i++)
        {
            HpMpController.nowhp = HpMpController.nowmp = 100;
            btn_uictrl.debuff_ctrl[i] = btn_uictrl.debuff_time;
            // Only debuff 2 is checked while the player holds right.
            Host.SetAxis("Horizontal", i == 2 ? 1 : 0);
            Host.RunFrames(60);
            Assert.True(Effect(i), "debuff " + i);
            Assert.True(ui.debuff_pic[0].activeSelf && ui.debuff_anim[i].activeSelf);
            Assert.Same(ui.debuff_image[i], ui.debuff_pic[0].GetComponent<Image>().sprite);
            Assert.Equal("8", ui.debuff_pic[0].GetComponentInChildren<Text>().text);
            Host.SetAxis("Horizontal", 0);
            Host.RunFrames(450);
            Assert.False(ui.debuff_pic[0].activeSelf || ui.debuff_anim[i].activeSelf);
            Assert.True(btn_uictrl.debuff_ctrl[i] <= 0);
            // Where blockedBy names an accessory, the debuff is restarted with that item in cell
            // 35, and after 60 frames its effect must be absent.
            if (blockedBy[i] < 0) continue;
            Bag[35] = Item(blockedBy[i]);
            HpMpController.nowhp = 100;
            btn_uictrl.debuff_ctrl[i] = btn_uictrl.debuff_time;
            Host.RunFrames(60);
            Assert.False(Effect(i), "blocked debuff " + i);
            Bag[35] = null;
        }
        // Loading a level resets a running debuff timer (here debuff 5) to zero.
        btn_uictrl.debuff_ctrl[5] = btn_uictrl.debuff_time;
        Levels.Register();
        Host.LoadLevel(1);
        Assert.Equal(0f, btn_uictrl.debuff_ctrl[5]);
    }

    [Fact]
    public void C1_shop()
    {
        QuietTown();
        // Walking left for 190 frames reaches the spot where open works. There, open toggles the
        // crafting screen, the bag and cell 43 together.
        Host.SetAxis("Horizontal", -1);
        Host.RunFrames(190);
        Host.SetAxis("Horizontal", 0);
        Press("open");
        Assert.True(Levels.ms.activeSelf && Levels.bag.activeSelf && Cell(43).activeSelf);
        Press("open");
        Assert.False(Levels.ms.activeSelf || Levels.bag.activeSelf);
        Press("open");
        // btnx closes both windows. After the player walks right for 60 frames, open no longer
        // shows the crafting screen.
        Levels.ms.SendMessage("btnx");
        Assert.False(Levels.ms.activeSelf || Levels.bag.activeSelf);
        Host.SetAxis("Horizontal", 1);
        Host.RunFrames(60);
        Press("open");
        Assert.False(Levels.ms.activeSelf);
    }

    [Fact]
    public void C2_make_a_weapon()
    {
        QuietTown();
        var recipe = Levels.ms.GetComponentInChildren<ms_mbtn>();
        var colour = recipe.GetComponent<Image>();
        Levels.ms.SetActive(true);
        Host.RunFrames(1);
        // With no materials the recipe shows the block colour, and clicking it makes nothing.
        Assert.Equal(recipe.block, colour.color);
        recipe.gameObject.SendMessage("mouse_click");
        Assert.Null(Bag[0]);
        // Two item15 and three item16 turn the recipe to the tmake colour, and its tip lists the
        // product and the two materials with the amounts needed.
        Bag[0] = Item(15); btn_uictrl.mitem_nm1[2] = 2; Bag[1] = Item(16); btn_uictrl.mitem_nm1[3] = 3;
        Host.RunFrames(1);
        Assert.Equal(recipe.tmake, colour.color);
        recipe.gameObject.SendMessage("mouse_stay");
        Assert.True(recipe.tip_bg.GetComponent<Image>().enabled);
        Assert.Equal("巧克力衝鋒槍\n麵粉袋 x2\n巧克力碎片 x1\n", recipe.wpstate_text.GetComponent<Text>().text);
        recipe.gameObject.SendMessage("mouse_exit");
        Assert.False(recipe.tip_bg.GetComponent<Image>().enabled);
        Assert.Null(recipe.wpstate_text.GetComponent<Text>().text);
        // Crafting uses 2 item15 and 1 item16. Item15's count drops to 0, which empties cell 0,
        // and item16's drops from 3 to 2. Item8 goes into the first free cell (2), mswp_block[0]
        // is set and the colour becomes fmake.
        recipe.gameObject.SendMessage("mouse_click");
        Assert.Equal((null, Item(16), Item(8), 0, 2), (Bag[0], Bag[1], Bag[2], btn_uictrl.mitem_nm1[2], btn_uictrl.mitem_nm1[3]));
        Assert.True(btn_uictrl.mswp_block[0]);
        Host.RunFrames(1);
        Assert.Equal(recipe.fmake, colour.color);
        // When the bag is full, the crafted item8 appears as a single object in the world instead.
        btn_uictrl.mitem_nm1[2] = 2;
        Fill();
        recipe.gameObject.SendMessage("mouse_click");
        Assert.Single(Host.FindAll("item8"));
    }

    [Fact]
    public void C3_break_an_item()
    {
        QuietTown();
        Levels.ms.SetActive(true);
        Levels.bag.SetActive(true);
        // Cell 43 is the break slot, and showmyitem refreshes the preview, which shows item8
        // breaking into 5 item13.
        Bag[43] = Item(8);
        Levels.bag.SendMessage("showmyitem");
        Host.RunFrames(1);
        var ms = Levels.ms.GetComponent<make_system>();
        Assert.Equal(("item13", "5"), (ms.breakimg.GetComponent<Image>().sprite.name, ms.bimg_text.GetComponent<Text>().text));
        // Breaking item8 empties cell 43, and the five item13 go into cell 0 with count 5.
        Levels.ms.SendMessage("breakitem");
        Assert.Equal((null, 5, Item(13)), (Bag[43], btn_uictrl.mitem_nm1[0], Bag[0]));
        // A stack of four item15 previews as 4. Breaking it moves item15's count to 0 and item13's
        // to 9, that is 5 + 4, one item13 per item15. After a frame the preview shows noitem.
        Bag[43] = Item(15); btn_uictrl.mitem_nm1[2] = 4;
        Levels.bag.SendMessage("showmyitem");
        Host.RunFrames(1);
        Assert.Equal("4", ms.bimg_text.GetComponent<Text>().text);
        Levels.ms.SendMessage("breakitem");
        Assert.Equal((0, 9), (btn_uictrl.mitem_nm1[2], btn_uictrl.mitem_nm1[0]));
        Host.RunFrames(1);
        Assert.Equal("noitem", ms.breakimg.GetComponent<Image>().sprite.name);
        // With the bag full and no item13 stack to join, breaking item8 drops its five item13 into
        // the world.
        Bag[0] = null; btn_uictrl.mitem_nm1[0] = 0;
        Fill();
        Bag[43] = Item(8);
        Levels.bag.SendMessage("showmyitem");
        Host.RunFrames(1);
        Levels.ms.SendMessage("breakitem");
        Assert.Equal(5, Host.FindAll("item13").Length);
    }
}
