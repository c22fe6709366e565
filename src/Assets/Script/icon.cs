/*
 * Opens or closes ms_ui on the open button while the player's body is in the trigger; ms_on is
 * static, so all icon instances share it and each Awake resets it.
 */
using UnityEngine;

public class icon : MonoBehaviour {

	private static bool ms_on = false;
	public GameObject ms_ui;
	public GameObject bagui;
	public GameObject cel44;

	void Awake(){
		ms_on = false;
	}

	void Update(){
		if (Input.GetButtonDown ("open") && ms_on) {
			if(!ms_ui.activeSelf){
				ms_ui.SetActive(true);
				cel44.SetActive(true);
				bagui.SetActive(false);
				bagui.SetActive (true);
				bagui.SendMessage("showmyitem");
			}else{
				ms_ui.SendMessage("btnx");
			}
		}
	}

	void OnTriggerEnter2D(Collider2D who){
		if (who.tag == "body") {
			ms_on = true;
		}
	}

	void OnTriggerExit2D(Collider2D who){
		if (who.tag == "body") {
			ms_on = false;
		}
	}
}
