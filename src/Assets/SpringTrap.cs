/*
 * Launches the player's parent rigidbody upward when its "body" collider enters, unless the player
 * is dead.
 */
using UnityEngine;

public class SpringTrap : MonoBehaviour {

	Animator trp_anim;
	bool changeing;
	public float high = 1;
	// Use this for initialization
	void Awake () {
		trp_anim = GetComponent<Animator> ();
	}
	
	void OnTriggerEnter2D (Collider2D who) {
		if(who.tag == "body" && !PlayerCtrl.playerdie && !changeing)
		{
			changeing = true;
			jumpfly (who.gameObject.GetComponentInParent<Rigidbody2D>());
		}
	}

	void jumpfly(Rigidbody2D player)
	{
		// Zeroing velocity first means each launch starts from the same speed, however fast the
		// player fell.
		player.velocity = new Vector2 (0,0);
		player.AddForce (new Vector2(0,high));
		trp_anim.SetTrigger ("go_a");
		changeing = false;
	}
}
