/*
 * Fires how_tama projectiles, each go_fly value 0.2 above the last, starting from -1 or 1 by
 * facing. Three shots facing right send 1, 1.2 and 1.4.
 */
using UnityEngine;

public class wp_07 : MonoBehaviour {
	public GameObject tama;
	public Transform shoot_point;
	public AudioSource use_sound;
	public float w_speed = 0.5f;//cd
	public int how_tama = 1;
	void OnEnable () {
		GetComponentInParent<PlayerCtrl>().atkcd = w_speed;
	}
	
	void shoot(){
		use_sound.Play();
		float lr_x = GetComponentInParent<PlayerCtrl>().face_left? -1 : 1;
		for(int i=0;i<how_tama;i++){
			GameObject m_tama = Instantiate(tama, shoot_point.position, Quaternion.identity) as GameObject;
			m_tama.SendMessage("go_fly",lr_x);
			lr_x+=0.2f;
		}
	}
}
