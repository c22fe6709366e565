/*
 * Enemy projectile that is launched toward the player once direction is set, hurts the player's
 * "body" while they overlap, and bursts on impact; it is destroyed after five seconds.
 */
using UnityEngine;

public class tama_ms16 : MonoBehaviour {
	
	
	public float fly_high = 0.1f;
	public float fly_speed = 0.1f;
	public int low_atk , high_atk;
	public int direction;
	float lifetime = 5f;
	bool flyed;
	GameObject player;
	bool boomed;

	void Awake()
	{
		player = GameObject.FindGameObjectWithTag ("Player");
	}

	// Update is called once per frame
	void Update () {
		// The launch happens once, on the first frame that direction is nonzero.
		if (!flyed && direction != 0) {
			flyed = true;
			give_fly ();
		}
		if (lifetime > 0) {
			lifetime -= Time.deltaTime;
		} else {
			Destroy (gameObject);
		}
	}

	void give_fly()
	{
		float dis_x = Mathf.Abs (transform.position.x - player.transform.position.x);
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
		// The horizontal push grows with the distance to the player, while the vertical push stays
		// at fly_high.
		GetComponent<Rigidbody2D> ().AddForce (new Vector2 (direction * dis_x * fly_speed, fly_high));
	}

	void OnTriggerStay2D(Collider2D who)
	{
		if (who.tag == "body" && !PlayerCtrl.beatking) {
			int dmg = Random.Range (low_atk, high_atk + 1);
			if (transform.position.x < player.transform.position.x) {
				player.SendMessage ("be_atk", new object[]{ dmg, 1 });
			} else {
				player.SendMessage ("be_atk", new object[]{ dmg, -1 });
			}
		}
	}

	void OnTriggerEnter2D(Collider2D who)
	{
		// Because && binds tighter than ||, the falling check applies only to msground; wall and
		// body hits burst at any velocity.
		if (who.tag == "wall" || who.tag == "body" || who.tag == "msground" && GetComponent<Rigidbody2D>().velocity.y < 0) {
			if (!boomed) {
				boomed = true;
				GetComponent<Animator> ().SetTrigger ("boom");
				GetComponent<Rigidbody2D> ().isKinematic = true;
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
			}
		}

	}

	void delete()
	{
		Destroy (gameObject);
	}
}
