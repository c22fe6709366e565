using UnityEngine;

public class DoorLever : MonoBehaviour {
	public GameObject[] door;

	void OnTriggerStay2D(Collider2D who){
		if(who.tag=="body"&&Input.GetButtonDown("open")){
			if(!btn_uictrl.treehole_clear[0]){
				btn_uictrl.treehole_clear[0]=true;
				foreach(GameObject obj in door)
					obj.SendMessage("opendoor");
			}
		}
	}
}
