/*
 * While the player is inside, pressing "open" first lets the first turret holding a laser fire.
 * Only if no turret holds one and ins_laser is empty does it spend one unit of bag count 15 and
 * spawn a beam at shoot_point. LaserTurret also stores its beams in ins_laser, so a living turret
 * beam blocks new launches as well.
 */
using UnityEngine;

public class LaserLauncher : MonoBehaviour {
	public GameObject bagUI;
	public LaserTurret[] laser_box;
	public GameObject vis_laser;
	public Transform shoot_point;
	public GameObject ins_laser;
	public AudioSource sound;

	private bool player_in=false;
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("open")&&player_in){
			if(shootcheck()){
				sound.Play();
				return;
			}
			if(ins_laser==null){
				if(btn_uictrl.mitem_nm1[15]>0){
					sound.Play();
					useitem();
					shoot();
				}
			}

		}
	}

	void OnTriggerEnter2D(Collider2D who){
		if(who.tag=="body"){
			player_in = true;
		}
	}
	void OnTriggerExit2D(Collider2D who){
		if(who.tag=="body"){
			player_in = false;
		}
	}

	void useitem(){
		btn_uictrl.mitem_nm1[15]--;
		if(btn_uictrl.mitem_nm1[15]<=0)
			for(int i=0;i<btn_uictrl.mybag.Length;i++){
				// At zero, only the first bag entry whose mitemno is 16 is cleared.
				if(btn_uictrl.mybag[i]!=null && btn_uictrl.mybag[i].GetComponent<itemdeta>().mitemno==16){
					btn_uictrl.mybag[i] = null;
					break;
				}
			}
		if(bagUI.activeSelf) bagUI.SendMessage("showmyitem");
	}

	bool shootcheck(){
		foreach(LaserTurret s in laser_box){
			if(s.have_laser){
				s.shoot();
				return true;
			}
		}
		return false;
	}
	void shoot(){

		ins_laser = Instantiate(vis_laser, shoot_point.position, Quaternion.identity) as GameObject;
	}
}
