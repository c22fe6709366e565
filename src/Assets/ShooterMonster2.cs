using UnityEngine;
using System.Collections;

/// <summary>
/// Flying shooter. It roams at random, chases when it sees the player or is still angry, and fires
/// tama_ms02 shots when the player is inside the l_spoint/r_spoint area.
/// </summary>
public class ShooterMonster2 : monster
{
    public Transform spoint;
    public GameObject tama;
    public Transform l_spoint;
    public Transform r_spoint;
    // Use this for initialization
    void Start()
    {
        // The whole AI runs in this endless coroutine. Update only refreshes anger.
        StartCoroutine(ms19_ai());
    }

    // Update is called once per frame
    void Update()
    {
        angry_check();
    }

    IEnumerator ms19_ai()
    {
        while (true)
        {
            if (!beatk)
            {
                mode_check();//when the monster is not being attacked
                if (mode == 0)
                {
                    // Integer Random.Range excludes the upper bound, so x is -1, 0 or 1. A value
                    // of 0 idles for think_time seconds.
                    int x = Random.Range(-1, 2);
                    if (x != 0)
                    {
                        // w_time drops by 0.01 per frame, so this loop lasts think_time*100
                        // frames, not seconds. A new vertical direction is rolled every 10 frames.
                        // For example, think_time 1 gives 100 frames and 10 rolls.
                        float w_time = think_time; float f = think_time - 0.1f;
                        int y = 0;
                        while (w_time > 0f)//during the think time, the monster will move in a random direction and a random height
                        {
                            w_time -= 0.01f;
                            if (w_time < f)
                            {
                                f -= 0.1f;
                                y = Random.Range(-1, 2);
                            }
                            Move(x);
                            transform.Translate(0f, y * speed * 0.5f, 0f);
                            yield return null;
                        }
                    }
                    else
                    {
                        yield return new WaitForSeconds(think_time);
                    }
                }
                else if (mode == 1)//after the monster has seen the player, it will follow the player to move
                {
                    float dist_x = transform.position.x - player.transform.position.x;
                    float dist_y = transform.position.y - player.transform.position.y;
                    // Dead zones of 0.1 on x and 0.05 on y stop the monster from jittering once it
                    // is lined up with the player.
                    if (dist_x <= -0.1)
                    {
                        Move(1);
                    }
                    else if (dist_x >= 0.1)
                    {
                        Move(-1);
                    }
                    if (dist_y <= -0.05)
                    {
                        transform.Translate(0f, speed * 0.5f, 0f);
                    }
                    else if (dist_y >= 0.05)
                    {
                        transform.Translate(0f, speed * -0.5f, 0f);
                    }
                    // It pauses only when inside both dead zones. Otherwise it takes one step per
                    // frame.
                    if (dist_x > -0.1 && dist_x < 0.1 && dist_y > -0.05 && dist_y < 0.05)
                    {
                        yield return new WaitForSeconds(think_time);
                    }
                }
                else//the monster has seen the player and the player in the attack range, it will attack
                {
                    if ((player.transform.position.x > transform.position.x && face_left) || (player.transform.position.x < transform.position.x && !face_left))
                    {
                        Flip();
                    }
                    Move(0);
                    if (!beatk && !IsDead)
                    {
                        anim.SetTrigger("msatk");
                        ms_rigid.velocity = new Vector2(0f, 0.001f);// fix the highest point of the monster's attack
                                                                    // when the monster has attacked, the attack must be finished then the monster can do the next behavior;
                        yield return new WaitForSeconds(3.0f);
                    }
                }
            }
            // Every pass yields at least one frame, so the loop never spins within a frame while
            // beatk is true.
            yield return null;
        }
    }

    void ms19_atk()//attack behavior function
    {
        if (!IsDead)
        {
            // The shot spawns at spoint. Its lr_x and mirrored scale follow the current facing.
            GameObject tamavar = Instantiate(tama, spoint.position, Quaternion.identity) as GameObject;
            if (face_left)
            {
                tamavar.transform.localScale = new Vector3(-tamavar.transform.localScale.x, tamavar.transform.localScale.y, tamavar.transform.localScale.z);
                tamavar.GetComponent<tama_ms02>().lr_x = -1;
            }
            else
            {
                tamavar.GetComponent<tama_ms02>().lr_x = 1;
            }
        }
    }
    void mode_check()//mode check function
    {
        // Seeing the player refreshes angry_time. The inner l_spoint/r_spoint area then picks
        // attack (2) or chase (1).
        if (Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")))
        {
            angry_time = add_angry_time;
            if (Physics2D.OverlapArea(l_spoint.position, r_spoint.position, LayerMask.GetMask("player")))
            {
                mode = 2;
            }
            else
            {
                mode = 1;
            }
        }
        else if (!Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")) && angry == true)
        {
            // Out of sight but still angry keeps chasing.
            mode = 1;
        }
        else
        {
            mode = 0;
        }
    }
}
