/*
 * A crystal that unlocks stage num when the player stands in its trigger, presses open and holds
 * at least need of the stack counted in mitem_nm1[1]. Unlocking spends those items, sets
 * btn_uictrl.stage_clear[num] and switches sprite and particles; Awake shows the saved state.
 */
using UnityEngine;

public class crystal : MonoBehaviour {

	public int num;
	public int need = 3;
	public Sprite on_color;
	public Sprite off_color;
	public GameObject bagui;
	public GameObject on_particle;
	public GameObject off_particle;
	public GameObject exlight;
	public AudioSource open_sound;
	private bool player_in = false;

	void Awake(){
		if (btn_uictrl.stage_clear[num]) {
			GetComponent<SpriteRenderer>().sprite = on_color;
		}else{
			GetComponent<SpriteRenderer>().sprite = off_color;
		}
		change_particle ();
	}

	void Update(){
		if (player_in && Input.GetButtonDown ("open") && !btn_uictrl.stage_clear[num]) {
			check_unclock ();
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

	void check_unclock(){
		if (btn_uictrl.mitem_nm1 [1] >= need) {
			btn_uictrl.mitem_nm1 [1] -= need;
			// At zero, the first bag cell holding mitemno 2 is emptied: with 5 held and need 3, 2
			// remain and the cell stays; with exactly 3 the cell is cleared.
			if(btn_uictrl.mitem_nm1 [1] <= 0){
				for(int i = 0 ; i < btn_uictrl.mybag.Length ; i++){
					if(btn_uictrl.mybag[i] != null){
						if(btn_uictrl.mybag[i].GetComponent<itemdeta>().mitemno == 2){
							btn_uictrl.mybag[i] = null;
							break;
						}
					}
				}
			}
			unlock();
		}
		if (bagui.activeSelf) {
			bagui.SendMessage ("showmyitem");
		}
	}

	void unlock(){
		open_sound.Play ();
		exlight.SetActive (true);
		GetComponent<SpriteRenderer>().sprite = on_color;
		btn_uictrl.stage_clear [num] = true;
		change_particle ();
	}

	void change_particle(){
		if (btn_uictrl.stage_clear[num]) {
			off_particle.SetActive(false);
			on_particle.SetActive(true);
		}else{
			on_particle.SetActive(false);
			off_particle.SetActive(true);
		}
	}
}
