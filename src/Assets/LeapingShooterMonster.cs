/*
 * Runs a ground monster that wanders with random jumps, follows the player's x position while
 * angry, and attacks in one of two ways when the player is inside the see-point area. The choice
 * rests on horizontal distance against shoot_range and is passed to the animator as atk_type
 * before "msatk" is set. ms18_atk1 launches the monster toward the player with a force scaled by
 * their distance, and ms18_atk2 spawns a tama object facing the monster's direction. move_stop
 * zeroes velocity. Start calls ground_check before ms18_ai starts, and Update calls ground_check
 * and angry_check every frame.
 */
using UnityEngine;
using System.Collections;

public class LeapingShooterMonster : monster
{
    public GameObject tama;
    /// <summary>
    /// Horizontal distance in world units that separates atk_type 1, used beyond it, from atk_type
    /// 2, used at or within it.
    /// </summary>
    public float shoot_range=5f;

    void Start()
    {
        ground_check();
        StartCoroutine(ms18_ai());
    }

    void Update()
    {
        ground_check();
        angry_check();
    }

    IEnumerator ms18_ai()
    {
        while (true)
        {
            // The AI acts only while beatk is false and grounded is true; otherwise the pass
            // yields one frame.
            if (!beatk && grounded)
            {
                mode_check();
                if (mode == 0)
                {
                    //normal
                    int jump_check = Random.Range(0, 5);
                    if (jump_check == 0)
                    {
                        Jump();
                    }
                    int op = Random.Range(-1, 2);
                    if (op != 0)
                    {
                        // move op=-1 left
                        //      op=1  right
                        //      op=0  stop
                        float w_time = think_time;
                        while (w_time > 0)
                        {
                            // At 0.007 per frame the walk lasts think_time / 0.007 frames; for
                            // example, think_time 1.4 gives 200 frames.
                            w_time -= 0.007f;
                            Move(op);
                            yield return null;
                        }
                        Move(0);
                    }
                    else
                    {
                        yield return new WaitForSeconds(think_time);
                    }
                }
                else if (mode == 1)
                {
                    //angry
                    int jump_check = Random.Range(0, 150);
                    // While moving, the angry branch does not yield, so this 1-in-150 jump roll is
                    // made each frame.
                    if (jump_check == 0)
                    {
                        Jump();
                    }
                    float dist = this.transform.position.x - player.transform.position.x;
                    if (dist < -0.1)
                    {
                        Move(1); // right
                    }
                    else if (dist > 0.1)
                    {
                        Move(-1); // left
                    }
                    else
                    {
                        Move(0);
                        yield return new WaitForSeconds(think_time);
                    }
                }
                else
                {
                    //mode 2 atking
                    //> flip
                    if (player.transform.position.x > this.transform.position.x && face_left ||
                        player.transform.position.x < this.transform.position.x && !face_left)
                    {
                        //flip
                        Flip();
                    }
                    //< flip
                    Move(0);
                    if (!IsDead)
                    {
                        //> atk_1 or atk_2 by distance <
                        float dis = Mathf.Abs(player.transform.position.x - this.transform.position.x);
                        // dis is an absolute x gap. With shoot_range 5, a gap of 6 selects
                        // atk_type 1 and a gap of exactly 5 selects 2.
                        if (dis > shoot_range)
                        {
                            anim.SetInteger("atk_type", 1);
                            anim.SetTrigger("msatk");
                        }
                        else
                        {
                            anim.SetInteger("atk_type", 2);
                            anim.SetTrigger("msatk");
                        }
                        //> atk_1 or atk_2 by distance <

                    }
                    // The 2.5 second pause runs whether or not IsDead let an attack start.
                    yield return new WaitForSeconds(2.5f);
                }
            }
            yield return null;
        }
    }
    void ms18_atk1()
    {
        if (grounded)
        {
            // lr is signed, so the push points toward the player and grows with distance: a player
            // 2 units left gives an x force of -154. The y force is half of jump_high.
            float lr = player.transform.position.x - this.transform.position.x;
            // Zeroing velocity first keeps earlier motion from adding to the leap. The whole leap
            // is skipped when the monster is not grounded.
            ms_rigid.velocity = new Vector2(0f, 0f);
            ms_rigid.AddForce(new Vector2(lr*77f, jump_high*0.5f));
        }
    }
    void ms18_atk2()
    {
        // The object spawns at this monster's position. Facing left mirrors its x scale; facing
        // right leaves the prefab unchanged.
        GameObject tmp = Instantiate(tama, this.transform.position, Quaternion.identity) as GameObject;
        if (face_left)
        {
            tmp.transform.localScale = new Vector3(-tmp.transform.localScale.x, tmp.transform.localScale.y, tmp.transform.localScale.z);
        }
        else
        {
        }
    }
    void move_stop()
    {
        // Clears both axes of velocity at once.
        ms_rigid.velocity = new Vector2(0, 0);
    }
    void mode_check()
    {
        // A sighting refreshes angry_time and forces mode 2; otherwise the angry flag picks mode
        // 1.
        if (Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")))
        {
            //atking
            angry_time = add_angry_time;
            mode = 2;
        }
        else if (angry)
        {
            mode = 1; // if angry , always angry
        }
        else
        {
            mode = 0; // normal
        }
    }
}
