/*
 * Runs a flying monster that drifts at random, homes in on the player on both axes while angry,
 * and fires tama_ms02 projectiles when the player is inside the see-point area. ms10_ai has no
 * grounded gate and moves vertically with transform.Translate; Update only calls angry_check. The
 * attack branch faces the player and sets "msatk", and ms10_atk spawns the projectile and sets its
 * lr_x from the facing.
 */
using UnityEngine;
using System.Collections;

public class HoverShooterMonster : monster
{
    public GameObject tama;

    void Start()
    {
        StartCoroutine(ms10_ai());
    }

    void Update()
    {
        angry_check();
    }

    IEnumerator ms10_ai()
    {
        while (true)
        {
            if (!beatk)
            {
                mode_check();
                if (mode == 0)
                {
                    int op = Random.Range(-1, 2);
                    if (op != 0)
                    {
                        // move op=-1 left
                        //      op=1  right
                        //      op=0  stop
                        float w_time = think_time;
                        // f steps down 0.1 each time w_time passes below it, so op2 is re-rolled
                        // about every ten frames at 0.01 per frame. op2 stays 0 for roughly the
                        // first ten frames, so the first stretch keeps its height.
                        float f = think_time - 0.1f;
                        int op2 = 0;
                        while (w_time > 0)
                        {
                            w_time -= 0.01f;
                            if (w_time < f)
                            {
                                f -= 0.1f;
                                op2 = Random.Range(-1, 2);
                            }
                            Move(op);
                            // Each frame the vertical step is op2 * speed * 0.5, added on top of
                            // the horizontal Move(op).
                            transform.Translate(0, op2 * speed * 0.5f, 0);
                            yield return null;
                        }
                    }
                    else
                    {
                        yield return new WaitForSeconds(think_time);
                    }
                }
                else if (mode == 1)
                {
                    //angry
                    float dist_x = this.transform.position.x - player.transform.position.x;
                    float dist_y = this.transform.position.y - player.transform.position.y;
                    if (dist_x < -0.1)
                    {
                        Move(1); // right
                    }
                    else if (dist_x > 0.1)
                    {
                        Move(-1); // left
                    }
                    // Height uses a 0.05 dead zone, tighter than the 0.1 used for x.
                    if (dist_y < -0.05)
                    {
                        transform.Translate(0, speed * 0.5f, 0);
                    }
                    else if (dist_y > 0.05)
                    {
                        transform.Translate(0, speed * -0.5f, 0);
                    }
                    // The monster waits think_time only when it is within 0.1 on both axes;
                    // otherwise it homes again next frame.
                    if (dist_x > -0.1 && dist_x < 0.1 && dist_y > -0.1 && dist_y < 0.1)
                    {
                        yield return new WaitForSeconds(think_time);
                    }
                }
                else
                {
                    //mode 2 atking
                    if (player.transform.position.x > this.transform.position.x && face_left ||
                        player.transform.position.x < this.transform.position.x && !face_left)
                    {
                        //flip
                        Flip();
                    }
                    Move(0);
                    // If beatk is set or the monster is dead, there is no 3.5 second pause and the
                    // loop retries next frame.
                    if (!beatk && !IsDead)
                    {
                        anim.SetTrigger("msatk");
                        // A tiny upward velocity of 0.001 replaces any motion while the attack
                        // plays.
                        ms_rigid.velocity = new Vector2(0, 0.001f);
                        yield return new WaitForSeconds(3.5f);
                    }
                }
            }
            yield return null;
        }
    }
    void ms10_atk()
    {
        if (!IsDead)
        {
            // Facing left mirrors the projectile's x scale and sets lr_x to -1; facing right
            // leaves the scale and sets 1.
            GameObject tmp = Instantiate(tama, this.transform.position, Quaternion.identity) as GameObject;
            if (face_left)
            {
                tmp.transform.localScale = new Vector3(-tmp.transform.localScale.x, tmp.transform.localScale.y, tmp.transform.localScale.z);
                tmp.GetComponent<tama_ms02>().lr_x = -1;
            }
            else
            {
                tmp.GetComponent<tama_ms02>().lr_x = 1;
            }
        }
    }
    void mode_check()
    {
        // A sighting refreshes angry_time to add_angry_time and wins over the angry flag.
        if (Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")))
        {
            //atking
            angry_time = add_angry_time;
            mode = 2;
        }
        else if (!Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")) && angry)
        {
            mode = 1; // if angry , alway flow
        }
        else
        {
            mode = 0; // normal
        }
    }
}
