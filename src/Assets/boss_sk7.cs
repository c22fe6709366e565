/*
 * A boss projectile that hits the player's body once and is then destroyed. Each time it enters an
 * "sp_tamawall" trigger it gets a random sideways push, up to max_jump times. It is destroyed on
 * the next such entry.
 */
using UnityEngine;

public class boss_sk7 : MonoBehaviour
{
    public int low_atk, high_atk;

    private int jump;
    public int max_jump = 5;

    void OnTriggerStay2D(Collider2D who)
    {
        if (who.tag == "body")
        {
            if (PlayerCtrl.beatking == false && boss_ctrl.now_hp > 0)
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
            }

            // Destroyed on any body contact, even when no damage was dealt because beatking is set
            // or the boss has no hp left.
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D who)
    {
        if(who.tag == "sp_tamawall")
        {
            // With max_jump 5, entries one to five each add a push and the sixth destroys it.
            if(jump < max_jump)
            {
                jump++;
                // Gives a force from -100 to 100 on x with none on y, so a bounce can go either
                // way or barely move.
                int x = Random.Range(-100, 101);
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, 0f));
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
