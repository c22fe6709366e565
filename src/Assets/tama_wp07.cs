/*
 * Spinning thrown weapon: go_fly launches it with one force and mirrors it for rightward throws,
 * then it spins one degree per frame until it hits a monster, wall or floor, or 20 seconds pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tama_wp07 : MonoBehaviour {

	public int w_atk = 1;
	public int w_knockback = 1;
	public float fly_high = 0.01f;
	public float fly_speed = 0.01f;
	float fly_rotate;
	// Use this for initialization
	void Awake () {
		StartCoroutine (timecount());
	}
	void Update()
	{
		transform.Rotate (0, 0, fly_rotate);
	}

	void go_fly(float lr)
	{
		if (lr > 0) {
			transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
			// Rightward throws spin with negative z rotation, and leftward throws spin with
			// positive z rotation.
			fly_rotate = -1;
		} else {
			fly_rotate = 1;
		}
		GetComponent<Rigidbody2D> ().velocity = new Vector2 (0, 0);
		GetComponent<Rigidbody2D> ().AddForce (new Vector2(lr * fly_speed , fly_high));
	}

	void OnTriggerEnter2D(Collider2D who)
	{
		if (who.tag == "monster") {
			int dmg = Random.Range((int)(w_atk *0.9*btn_uictrl.attackMultiplier),(int)(w_atk*1.1*btn_uictrl.attackMultiplier) + 1);
			int lr_x = who.gameObject.transform.position.x > transform.position.x ? 1 : -1;
			who.gameObject.SendMessage ("ApplyHitDamage", new object[]{ dmg, lr_x , w_knockback });
			// Each monster hit also adds 3 to HpMpController.nowmp before the weapon is destroyed.
			HpMpController.nowmp += 3;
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
