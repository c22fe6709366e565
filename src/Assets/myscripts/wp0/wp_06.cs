/*
 * Pays mana MP, or mana/2 HP when equipbuff[10] is set, and fires three projectiles in a fan
 * around the mouse direction.
 */
using UnityEngine;

public class wp_06 : MonoBehaviour {
	public int mana;
	public GameObject tama;
	public Transform shoot_point;
	public AudioSource use_sound;
	
	public float w_speed = 0.5f;//cd
	
	void OnEnable () {
		GetComponentInParent<PlayerCtrl>().atkcd = w_speed;
	}
	
	void shoot(){
		if(HpMpController.nowmp >= mana || btn_uictrl.equipbuff[10]){
			use_sound.Play();
			if(btn_uictrl.equipbuff[10])
				HpMpController.nowhp -= Mathf.RoundToInt(mana/2);
			else
				HpMpController.nowmp -= mana;
			Vector3 mou = Input.mousePosition - Camera.main.WorldToScreenPoint(transform.position);
			// Dividing by |x| keeps the base angle within -90 to 90, and facing left mirrors it to
			// 180 minus that.
			float angle = Mathf.Atan(mou.y/Mathf.Abs(mou.x))/Mathf.Deg2Rad;
			angle = GetComponentInParent<PlayerCtrl>().face_left?180-angle:angle;
			// Starting 20 below the aim gives aim-20, aim and aim+20, so an aim of 30 sends 10, 30
			// and 50.
			angle -=20;
			for(int i=0;i<3;i++){
				GameObject m_tama = Instantiate(tama, shoot_point.position, Quaternion.identity) as GameObject;
				m_tama.SendMessage("go_fly",angle);
				angle+=20;
			}
		}
	}
}
