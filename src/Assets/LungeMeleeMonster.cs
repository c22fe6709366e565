/*
 * Runs a ground monster that stands still until the player is inside its see-point area, then
 * turns to face the player and sets "msatk" every half second. Update only calls ground_check, and
 * mode_check ignores the angry flag, so only a direct sighting starts the attack.
 */
using UnityEngine;
using System.Collections;

public class LungeMeleeMonster : monster
{
    void Start()
    {
        ground_check();
        StartCoroutine(ms07_ai());
    }

    void Update()
    {
        ground_check();
    }

    IEnumerator ms07_ai()
    {
        while (true)
        {
            if (!beatk && grounded)
            {
                mode_check();
                if (mode == 0)
                {
                    //normal
                    yield return new WaitForSeconds(think_time);
                }
                else
                {
                    //angry
                    if (player.transform.position.x > this.transform.position.x && face_left ||
                        player.transform.position.x < this.transform.position.x && !face_left)
                    {
                        //flip
                        Flip();
                    }
                    anim.SetTrigger("msatk");
                    // Velocity (0, 0.5) clears horizontal motion and adds a small lift each time
                    // the attack fires.
                    ms_rigid.velocity = new Vector2(0, 0.5f);
                    yield return new WaitForSeconds(0.5f);
                }
            }
            yield return null;
        }
    }
    void mode_check()
    {
        if (Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")))
        {
            mode = 1;
        }
        else
        {
            mode = 0;
        }
    }
}
