/*
 * Runs a flying monster with no attack. mode_check returns 1 both when the player is seen and when
 * the monster is angry, so ms13_ai only switches between random drifting and homing on the player
 * on both axes. Vertical motion uses transform.Translate, and there is no grounded gate.
 */
using UnityEngine;
using System.Collections;

public class HoveringMonster : monster
{
    void Start()
    {
        StartCoroutine(ms13_ai());
    }
    void Update()
    {
        angry_check();
    }

    IEnumerator ms13_ai()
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
                        // f is the next threshold. When w_time falls below it, f drops 0.1 and op2
                        // is re-rolled, about every ten frames. op2 starts at 0, so roughly the
                        // first ten frames move only horizontally.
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
                            // The vertical drift is op2 * speed * 0.5 per frame; op2 of -1, 0 or 1
                            // picks down, level or up.
                            transform.Translate(0, op2*speed*0.5f, 0);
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
                    // The vertical dead zone of 0.05 is half the horizontal one.
                    if(dist_y < -0.05)
                    {
                        transform.Translate(0, speed * 0.5f, 0);
                    }
                    else if(dist_y > 0.05)
                    {
                        transform.Translate(0, speed * -0.5f, 0);
                    }
                    // The wait happens only inside 0.1 on both axes; otherwise the pass ends with
                    // a one-frame yield and homing continues.
                    if(dist_x > -0.1 && dist_x < 0.1 && dist_y > -0.1 && dist_y < 0.1)
                    {
                        yield return new WaitForSeconds(think_time);
                    }
                }
            }
            yield return null;
        }
    }
    void mode_check()
    {
        // A sighting refreshes angry_time but produces mode 1, the same mode as the angry flag.
        if (Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")))
        {
            //atking
            angry_time = add_angry_time;
            mode = 1;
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
