/*
 * A monster projectile that moves by lr_x * fly_speed per frame; ShooterMonster2 sets lr_x to ±1
 * when firing it. Body contact deals damage, may start a debuff and destroys it. A wall or, with
 * ground_del, the "itemground" layer also destroys it, and it ends after 10 seconds regardless.
 */
using UnityEngine;
using System.Collections;

public class tama_ms02 : MonoBehaviour
{
    /// <summary>
    /// debuff 0 means none; any other value n sets debuff slot n - 1, so 3 sets slot 2.
    /// </summary>
    public int low_atk, high_atk, lr_x, debuff;
    int l_time = 10;
    public float fly_speed = 0.01f;

    public bool ground_del = false;

    void Start()
    {
        StartCoroutine(life_time());
    }

    void Update()
    {
        transform.Translate(lr_x * fly_speed, 0f, 0f);
    }

    void OnTriggerStay2D(Collider2D who)
    {
        if (who.tag == "body")
        {
            if (PlayerCtrl.beatking == false)
            {
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                int atk = Random.Range(low_atk, high_atk + 1);
                if (transform.position.x < player.transform.position.x)
                {
                    player.SendMessage("be_atk", new object[2] { atk, 1 });
                }
                else
                {
                    player.SendMessage("be_atk", new object[2] { atk, -1 });
                }

                if (debuff != 0)
                {
                    btn_uictrl.debuff_ctrl[debuff - 1] = btn_uictrl.debuff_time;
                }
            }
            // Destroyed on any body contact, whether or not damage was dealt.
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D who)
    {
        // Ground removes it only when ground_del is set in the Inspector.
        if (who.tag == "wall" || (ground_del && who.gameObject.layer == LayerMask.NameToLayer("itemground")))
        {
            Destroy(gameObject);
        }
    }

    IEnumerator life_time()
    {
        // l_time is in seconds, so a projectile that hits nothing lasts 10 seconds.
        yield return new WaitForSeconds(l_time);
        Destroy(gameObject);
    }
}
