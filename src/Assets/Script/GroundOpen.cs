/*
 * Makes a platform solid from above only: its collider turns on once the player's highcheck point
 * is at or above the platform, and off when that point is over fix_distance below and the player
 * is not falling.
 */
using UnityEngine;

public class GroundOpen : MonoBehaviour {
    public float fix_distance = 0.095f;
    private Transform checkpoint;
    private Collider2D gOnOff;
    private GameObject player;
    private Rigidbody2D p_rigid;
    void Awake () {
        player = GameObject.FindGameObjectWithTag("Player");
        p_rigid = player.GetComponent<Rigidbody2D>();
        checkpoint = player.transform.Find("highcheck");
        gOnOff = GetComponent<Collider2D>();
    }
	void FixedUpdate () {
        if (checkpoint.position.y >= this.transform.position.y)
        {
            gOnOff.enabled = true;
        }else if (checkpoint.position.y < this.transform.position.y - fix_distance)
        {
            if (p_rigid.velocity.y >= 0)
            {
                gOnOff.enabled = false;
            }
        }
    }
}
