/*
 * A boss attack hitbox that locks onto the object tagged "sp8" every frame. set_lr mirrors it for
 * a positive direction. While the player's body stays inside it, it deals random damage with a
 * direction sign.
 */
using UnityEngine;

public class boss_sk8 : MonoBehaviour
{
    public int low_atk, high_atk;
    Transform boss_sp;

    void Awake()
    {
        // An "sp8"-tagged object must exist at Awake; FindGameObjectWithTag returns null
        // otherwise, and reading .transform then throws.
        boss_sp = GameObject.FindGameObjectWithTag("sp8").transform; 
    }
    void Update()
    {
        // Copies the anchor's position every frame, so it follows that object instead of moving by
        // itself.
        transform.position = boss_sp.position;
    }

    public void set_lr(int lr)
    {
        if (lr > 0)
        {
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
