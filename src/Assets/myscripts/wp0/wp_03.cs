/*
 * Fires one projectile toward the mouse, mirroring the angle to 180 minus it when the player faces
 * left.
 */
using UnityEngine;

public class wp_03 : MonoBehaviour {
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
		Vector3 mou = Input.mousePosition - Camera.main.WorldToScreenPoint(transform.position);
		// Dividing by |x| keeps the angle within -90 to 90, so a cursor offset of (100, 100) gives
		// 45.
		float angle = Mathf.Atan(mou.y/Mathf.Abs(mou.x))/Mathf.Deg2Rad;
		angle = GetComponentInParent<PlayerCtrl>().face_left?180-angle:angle;
		m_tama.SendMessage("go_fly",angle);
	}
}
