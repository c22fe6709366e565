// The host's part for what Unity's animation clips would do: the attack clip of the weapon in hand, a monster's die clip.
using System.Linq;
using UnityEngine;

public static class Clips
{
    // After `atk` was pressed: plays the weapon's atk/jatk state for its frames; a blade's box is on meanwhile,
    // a ranged weapon gets its `shoot` event. Returns false when the player did not start an attack.
    public static bool Attack(int frames = 10)
    {
        var w = Levels.weapons.First(x => x.activeSelf);
        var anim = w.GetComponent<Animator>();
        string state = anim.GetBool("p_atk") ? "atk" : anim.GetBool("p_jatk") ? "jatk" : null;
        if (state == null) return false;
        anim.ResetTrigger("p_atk"); anim.ResetTrigger("p_jatk");
        anim.Play(state);
        var blade = w.GetComponent<BoxCollider2D>();
        if (blade != null) { blade.enabled = true; w.SendMessage("sound_play"); }
        if (blade == null || state == "jatk") w.SendMessage("shoot");
        Host.RunFrames(frames);
        if (blade != null) blade.enabled = false;
        anim.Play("idle");
        return true;
    }

    // After a monster's `msdie`: plays its die clip for its frames; the clip's last frame sends `ms_delete`.
    public static bool MonsterDie(GameObject m, int frames = 30)
    {
        var anim = m.GetComponent<Animator>();
        if (!anim.GetBool("msdie")) return false;
        anim.Play("msdie");
        Host.RunFrames(frames);
        m.SendMessage("ms_delete");
        Host.RunFrames(1);
        return true;
    }
}
