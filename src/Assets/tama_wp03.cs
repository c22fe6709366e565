/*
 * Player projectile aimed by an angle that bounces back once off the first monster, wall or floor
 * it meets; a later wall or floor contact destroys it, with a 20-second fallback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tama_wp03 : MonoBehaviour {

	public int w_atk = 1;
	public int w_knockback = 1;
	public float fly_speed = 0.01f;
	int lr_x;
	bool jump;
	void Awake () {
		StartCoroutine (timecount());
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (lr_x * fly_speed, 0 , 0 );
	}



	void go_fly(float angle)
	{
		lr_x = 1;
		transform.eulerAngles = new Vector3(0f, 0f, angle);
	}

	void OnTriggerEnter2D(Collider2D who)
	{
		if (who.tag == "monster") {
			int dmg = Random.Range((int)(w_atk*0.9*btn_uictrl.attackMultiplier),(int)(w_atk*1.1*btn_uictrl.attackMultiplier) + 1);
			// This local shadows the field; only this.lr_x below changes the flight.
			int lr_x = who.gameObject.transform.position.x > transform.position.x ? 1 : -1;
			who.gameObject.SendMessage ("ApplyHitDamage", new object[]{ dmg, lr_x , w_knockback });
			HpMpController.nowmp += 3;
			if (!jump) {
				jump = true;
				this.lr_x = -this.lr_x;
			}
		}
		if (who.tag == "wall" || who.tag == "mainfloor") {
			// After the reversal, monster contacts still deal damage but no longer change
			// direction or end the flight.
			if (!jump) {
				jump = true;
				this.lr_x = -this.lr_x;
			} else {
				Destroy (gameObject);
			}
		}
	}
	IEnumerator timecount()
	{
		yield return new WaitForSeconds (20f);
		Destroy (gameObject);
	}
}
