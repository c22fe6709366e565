/*
 * Runs a ground monster that wanders with random jumps, follows the player's x position while
 * angry, and shoots a tama_ms02 projectile when the player is inside the see-point area. Start
 * calls ground_check before ms12_ai begins, and Update calls ground_check and angry_check every
 * frame. The attack branch only faces the player and sets "msatk"; ms12_atk spawns the projectile,
 * optionally at shoot_p, and gives it a horizontal sign.
 */
using UnityEngine;
using System.Collections;

public class GunnerMonster : monster
{

    public GameObject tama;
    /// <summary>
    /// shoot_p is read only when have_shoot_p is true, so it may stay unassigned otherwise.
    /// </summary>
    public Transform shoot_p;
    public bool have_shoot_p;

    void Start()
    {
        ground_check();
        StartCoroutine(ms12_ai());
    }

    void Update()
    {
        ground_check();
        angry_check();
    }

    IEnumerator ms12_ai()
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
                    // Random.Range(0, 5) gives 0 to 4, so a jump starts on one pass in five before
                    // the move roll.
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
                        // The walk lasts think_time / 0.008 frames; for example, think_time 0.8
                        // gives 100 frames.
                        while (w_time > 0)
                        {
                            w_time -= 0.008f;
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
                    int jump_check = Random.Range(0, 180);
                    // While moving, the angry branch does not yield, so this 1-in-180 jump roll is
                    // made once per frame.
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
                    if (player.transform.position.x > this.transform.position.x && face_left ||
                        player.transform.position.x < this.transform.position.x && !face_left)
                    {
                        //flip
                        Flip();
                    }
                    Move(0);
                    if (!IsDead)
                    {
                        anim.SetTrigger("msatk");
                    }
                    // The 3 second pause runs even when IsDead skipped the trigger.
                    yield return new WaitForSeconds(3f);
                }
            }
            yield return null;
        }
    }
    void ms12_atk()
    {
        if (!IsDead)
        {
            // The projectile spawns at this monster's position and is then moved to shoot_p if
            // have_shoot_p is set. Facing left negates its x scale and sets lr_x to -1; facing
            // right keeps the prefab scale with lr_x 1.
            GameObject tmp = Instantiate(tama, this.transform.position, Quaternion.identity) as GameObject;
            if (have_shoot_p)
            {
                tmp.transform.position = shoot_p.position;
            }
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
        // A sighting refreshes angry_time and forces mode 2; the angry flag only selects mode 1
        // while the player is unseen.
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
