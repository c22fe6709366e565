/*
 * Pays mana MP, or mana/2 HP when equipbuff[10] is set, then fires how_tama projectiles toward the
 * mouse, each aimed 10 degrees higher than the last.
 */
using UnityEngine;

public class wp_10 : MonoBehaviour {
	public int mana;
	public GameObject tama;
	public Transform shoot_point;
	public AudioSource use_sound;
	public float w_speed = 0.5f;//cd
	public int how_tama = 1;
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
			for(int j=0;j<how_tama;j++){
				GameObject m_tama = Instantiate(tama, shoot_point.position, Quaternion.identity) as GameObject;
				Vector3 mou = Input.mousePosition - Camera.main.WorldToScreenPoint(transform.position);
				// Dividing by |x| gives -90 to 90, and facing left mirrors it to 180 minus that.
				float angle = Mathf.Atan(mou.y/Mathf.Abs(mou.x))/Mathf.Deg2Rad;
				angle = GetComponentInParent<PlayerCtrl>().face_left?180-angle:angle;
				// With an aim of 30 and three shots, the angles are 30, 40 and 50.
				angle +=j*10;
				m_tama.SendMessage("go_fly",angle);
			}
		}
	}
}
