/*
 * A monster projectile that moves sideways each frame by lr_x * fly_speed. On contact with the
 * player's body it deals random damage and restarts debuff timer 7, though only while beatking is
 * false. Any body contact destroys it. The first "wall" reverses it and the second destroys it.
 */
using UnityEngine;

public class tama_ms01 : MonoBehaviour
{
    /// <summary>
    /// lr_x is public and starts at 0, so the projectile stays still until a spawner sets it.
    /// </summary>
    public int low_atk, high_atk, lr_x;
    public float fly_speed = 0.01f;
    bool jumped;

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

                btn_uictrl.debuff_ctrl[7] = btn_uictrl.debuff_time;
            }
            // Destroyed on body contact even when beatking blocked the damage.
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D who)
    {
        if (who.tag == "wall")
        {
            // jumped allows a single bounce: lr_x 1 becomes -1 at the first wall.
            if (!jumped)
            {
                lr_x = -lr_x;
                jumped = true;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
