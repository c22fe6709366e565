/*
 * While the player is inside, pressing "open" sets treehole_clear[0] and sends opendoor to every
 * listed door. The flag then blocks further presses, and a DoorController with num 0 reads it in
 * Start.
 */
using UnityEngine;

public class DoorLever : MonoBehaviour {
	public GameObject[] door;
	private bool player_in = false;

	void Update(){
		if(player_in&&Input.GetButtonDown("open")){
			if(!btn_uictrl.treehole_clear[0]){
				btn_uictrl.treehole_clear[0]=true;
				foreach(GameObject obj in door)
					obj.SendMessage("opendoor");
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
}
