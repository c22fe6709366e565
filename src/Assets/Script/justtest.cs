/*
 * Debug keys: test gives itemlist items 1 to 6, 13 to 21 and 28 to 43 while the bag has room, adds
 * 500 to each held stack and sets potions to 99; test2 takes 15 hp and marks every stage and tree
 * hole cleared.
 */
using UnityEngine;

public class justtest : MonoBehaviour {

	public GameObject uictrl;

	void Update(){
		if (Input.GetButtonDown ("test")) {
			give();
		}
		if (Input.GetButtonDown ("test2")) {
			HpMpController.nowhp -= 15;
			stage_open();
		}
	}

	void stage_open(){
		for (int i = 0; i < btn_uictrl.stage_clear.Length; i++) {
			btn_uictrl.stage_clear[i] = true;
		}
		for (int i = 0; i < btn_uictrl.treehole_clear.Length; i++) {
			btn_uictrl.treehole_clear[i] = true;
		}
	}

	void give(){
		for (int i = 1; i <= 6; i++) {
			if(!btn_uictrl.bagfull){
				uictrl.SendMessage ("getitem", i);
			}
		}
		for (int i = 13; i <= 21; i++) {
			if(!btn_uictrl.bagfull){
				uictrl.SendMessage ("getitem", i);
			}
		}
		for (int i = 28; i <= 43; i++) {
			if(!btn_uictrl.bagfull){
				uictrl.SendMessage ("getitem", i);
			}
		}
		for (int i = 0; i < btn_uictrl.mitem_nm1.Length; i++) {
			if (btn_uictrl.mitem_nm1 [i] > 0) {
				btn_uictrl.mitem_nm1 [i] += 500;
			}
		}
		btn_uictrl.nowhppo = 99;
	}

}
