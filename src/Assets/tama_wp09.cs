/*
 * Piercing projectile: it keeps flying through monsters, damaging each one it enters, and is
 * destroyed only by a wall or after 20 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tama_wp09 : MonoBehaviour {
	
	public int w_atk = 1;
	public int w_knockback = 1;
	public float fly_speed = 0.01f;
	float lr_x;
	// Use this for initialization
	void Awake () {
		StartCoroutine (timecount());
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (lr_x * fly_speed, 0 , 0 );
	}
	
	void go_fly(float x)
	{
		// x is a float, so it sets speed as well as side; -2 moves the shot 2 × fly_speed left per
		// frame and mirrors the sprite.
		lr_x = x;
		if (x < 0) {
			transform.localScale = new Vector3 (-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
	}
	
	void OnTriggerEnter2D(Collider2D who)
	{
		if (who.tag == "monster") {
			int dmg = Random.Range((int)(w_atk*0.9*btn_uictrl.attackMultiplier),(int)(w_atk*1.1*btn_uictrl.attackMultiplier) + 1);
			int lr_x = who.gameObject.transform.position.x > transform.position.x ? 1 : -1;
			who.gameObject.SendMessage ("ApplyHitDamage", new object[]{ dmg, lr_x , w_knockback });
			// nowmp rises by 3 for each monster entered.
			HpMpController.nowmp += 3;
		}
		if (who.tag == "wall") {
			Destroy (gameObject);
		}
	}
	
	IEnumerator timecount()
	{
		yield return new WaitForSeconds (20f);
		Destroy (gameObject);
	}
}
