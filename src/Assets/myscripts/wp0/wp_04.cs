/*
 * Fires only with at least mana MP or with equipbuff[10] set, which charges HP instead of MP. It
 * launches two projectiles with go_fly values 1 then 2, negated when the player faces left.
 */
using UnityEngine;

public class wp_04 : MonoBehaviour {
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
			int lr_x = GetComponentInParent<PlayerCtrl>().face_left? -1 : 1;
			for(int i=0;i<2;i++){
				GameObject m_tama = Instantiate(tama, shoot_point.position, Quaternion.identity) as GameObject;
				m_tama.SendMessage("go_fly",lr_x);
				lr_x*=2;
			}
		}
	}
}
