/*
 * On enable, sets the owner's attack cooldown. Each "monster" it touches gets ApplyHitDamage with
 * a random attack near w_atk times attackMultiplier, a side-based direction and w_knockback, and
 * the player gains 3 MP.
 */
using UnityEngine;

public class wp_00 : MonoBehaviour {
	public AudioSource use_sound;
	public float w_speed = 0.5f;//cd
	public int w_atk = 1;
	public int w_knockback = 1;

	void OnEnable () {
		GetComponentInParent<PlayerCtrl>().atkcd = w_speed;
	}

	void OnTriggerEnter2D(Collider2D who){
		if(who.tag=="monster"){
			// With w_atk 10 and multiplier 1, the call is Range(9, 12), giving 9 to 11.
			int atk = Random.Range((int)(w_atk*0.9*btn_uictrl.attackMultiplier), (int)(w_atk*1.1*btn_uictrl.attackMultiplier)+1);
			int adj = who.gameObject.transform.position.x > transform.position.x ? 1 :-1;
			who.gameObject.SendMessage("ApplyHitDamage", new object[]{atk, adj, w_knockback});
			HpMpController.nowmp+=3;
		}
	}
	void sound_play(){
		use_sound.Play();
	}
}
