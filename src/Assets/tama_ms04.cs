/*
 * A thrown projectile. It waits until a spawner sets lr_x, then gets one physics kick aimed by its
 * horizontal distance to the player plus random jitter. Body contact deals damage and destroys it,
 * as do walls, "msground" while falling, and 3 seconds of lifetime.
 */
using UnityEngine;

public class tama_ms04 : MonoBehaviour {
    public int low_atk, high_atk, lr_x;
    public float fly_high = 0.01f;
    float lifetime = 3f;
    bool flyed;
    GameObject player;

	// Use this for initialization
	void Awake () {
        player = GameObject.FindGameObjectWithTag("Player");
    }
	
	// Update is called once per frame
	void Update () {
	    // lr_x is set after spawning, so the kick waits for a nonzero value and flyed makes it
	    // happen once.
	    if(!flyed && lr_x != 0)
        {
            flyed = true;
            give_fly();
        }
        if(lifetime > 0f)
        {
            // Counts down with real time, so the projectile is removed about 3 seconds after
            // spawning.
            lifetime -= Time.deltaTime;
        }
        else
        {
            Destroy(gameObject);
        }
	}

    void give_fly()
    {
        // Jitter from -20 to 20 is added to x and twice that to y.
        int spawn_x = Random.Range(-20, 21);

        float pposx = Mathf.Abs(transform.position.x - player.transform.position.x);

        GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
        // With fly_high 50, distance 4, lr_x 1 and jitter 10, the force is (210, 370); zeroing
        // velocity first makes the throw independent of prior motion.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(lr_x * pposx * fly_high + spawn_x, fly_high * 7f + spawn_x * 2f));
    }


    void OnTriggerStay2D(Collider2D who)
    {
        if (who.tag == "body")
        {
            if (PlayerCtrl.beatking == false)
            {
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
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D who)
    {
        // msground counts only while falling, so touching it on the way up does not end the throw.
        if (who.tag == "wall" || (who.tag == "msground" && GetComponent<Rigidbody2D>().velocity.y < 0))
        {
            Destroy(gameObject);
        }
    }
}
