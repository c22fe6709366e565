/*
 * A boss projectile hitbox that moves sideways each frame in the direction set_lr gives it. While
 * the "body" collider stays inside it, it deals random damage with a direction sign to the player,
 * as long as beatking is false and the boss has hp left. obj_delete destroys it.
 */
using UnityEngine;

public class boss_sk4 : MonoBehaviour
{
    public int low_atk, high_atk;
    /// <summary>
    /// Stays 0 until set_lr runs, so the object does not move before then.
    /// </summary>
    int lr_x;
    public float fly_speed = 0.01f;


    void Update()
    {
        // A fixed step each frame, not scaled by time; lr_x -1 with fly_speed 0.01 moves 0.01
        // units left per frame.
        transform.Translate(lr_x * fly_speed, 0f, 0f); 
    }

    public void set_lr(int lr)
    {
        // A negative lr keeps the sprite's scale; 0 or positive mirrors it on x, and 0 also leaves
        // it standing still.
        if(lr < 0)
        {
            lr_x = lr;  
        }
        else
        {
            lr_x = lr; 
            Vector3 ls = transform.localScale;
            ls.x = ls.x * -1f;
            transform.localScale = ls;
        }
    }

    void OnTriggerStay2D(Collider2D who)
    {
        if (who.tag == "body" && PlayerCtrl.beatking == false && boss_ctrl.now_hp > 0)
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
    }

    public void obj_delete()
    {
        Destroy(gameObject);
    }
}
