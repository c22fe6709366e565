/*
 * On enable, sets the owner's attack cooldown. shoot plays the sound and sends go_fly with -1 or 1
 * to a new projectile, depending on facing.
 */
using UnityEngine;

public class wp_02 : MonoBehaviour {
	public GameObject tama;
	public Transform shoot_point;
	public AudioSource use_sound;

	public float w_speed = 0.5f;//cd

	void OnEnable () {
		GetComponentInParent<PlayerCtrl>().atkcd = w_speed;
	}

	void shoot(){
		use_sound.Play();
		GameObject m_tama = Instantiate(tama, shoot_point.position, Quaternion.identity) as GameObject;
		int lr_x = GetComponentInParent<PlayerCtrl>().face_left? -1 : 1;
		m_tama.SendMessage("go_fly",lr_x);
	}
}
