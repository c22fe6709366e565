/*
 * Spends mana, or half the mana cost in health when equipbuff[10] is set, then spawns how_tama
 * projectiles one after another in a line along the player's facing direction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class FishShooter : MonoBehaviour {
	public int mana;
	public float w_speed = 0.5f;
	public int how_tama = 1;
	public float wait_time = 0.1f;
	public float fish_range = 0.5f;
	public GameObject tama;
	public Transform shoot_point;
	public AudioSource use_sound;

	private void OnEnable(){
		GetComponentInParent<PlayerCtrl> ().atkcd = w_speed;
	}

	void shoot(){
		if(HpMpController.nowmp >= mana || btn_uictrl.equipbuff[10]){
			use_sound.Play ();
			if (btn_uictrl.equipbuff [10]) {
				// mana/2 is integer division, so odd costs round down before RoundToInt (mana 5
				// costs 2 health).
				HpMpController.nowhp -= Mathf.RoundToInt(mana/2);
			}else{
				HpMpController.nowmp -= mana;
			}
			StartCoroutine (showfish ());
		}
	}

	IEnumerator showfish(){
		// The start point is captured once, so later projectiles keep this origin even if the
		// player moves.
		Vector3 count_point = new Vector3 (shoot_point.position.x, shoot_point.position.y, shoot_point.position.z);
		float lr = GetComponentInParent<PlayerCtrl> ().face_left ? -1 : 1;
		for (int i = 0; i < how_tama; i++) {
			// Offset grows per shot; with fish_range 0.5, facing left, the third lands 1.0 to the
			// left.
			Vector3 add_range = new Vector3 (fish_range * i, 0, 0);
			var s_tama = Instantiate (tama, count_point + add_range * lr, Quaternion.identity) as GameObject;
			s_tama.SendMessage ("go_fly");
			yield return new WaitForSeconds (wait_time);
		}
	}
}
