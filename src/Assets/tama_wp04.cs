/*
 * Player projectile thrown in an arc by a single force, destroyed on its first monster, wall or
 * floor contact, or after 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tama_wp04 : MonoBehaviour {

	public int w_atk = 1;
	public int w_knockback = 1;
	public float fly_high = 0.01f;
	// Use this for initialization
	void Awake () {
		StartCoroutine (timecount());
	}

	void go_fly(int lr)
	{
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
		// lr must be nonzero; the integer division keeps only its sign, so lr -4 with fly_high 100
		// gives a force of (-100, 200).
		GetComponent<Rigidbody2D> ().AddForce (new Vector2(lr / Mathf.Abs(lr)* fly_high , Mathf.Abs(lr * 0.5f) * fly_high));
	}

	void OnTriggerEnter2D(Collider2D who)
	{
		if (who.tag == "monster") {
			int dmg = Random.Range((int)(w_atk *0.9),(int)(w_atk*1.1) + 1);
			int lr_x = who.gameObject.transform.position.x > transform.position.x ? 1 : -1;
			who.gameObject.SendMessage ("ApplyHitDamage", new object[]{ dmg, lr_x , w_knockback });
			Destroy (gameObject);
		}
		if (who.tag == "wall" || who.tag == "mainfloor") {
			Destroy (gameObject);
		}
	}

	IEnumerator timecount()
	{
		yield return new WaitForSeconds (20f);
		Destroy (gameObject);
	}
}
