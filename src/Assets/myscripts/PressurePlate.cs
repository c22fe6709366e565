/*
 * The door opens when the player presses "open" or an "s5_light" beam strikes the plate, and the
 * beam is destroyed. The plate shows the push sprite, and after wait_time seconds it sends
 * closedoor and restores the up sprite. The sprite doubles as the state: while it shows push, or
 * while the door object is inactive, presses and beams are ignored.
 */
using UnityEngine;

public class PressurePlate : MonoBehaviour {
	public GameObject door;
	public SpriteRenderer state;
	public Sprite push,up;
	public float wait_time = 5f;

	private bool player_in = false;

	// Update is called once per frame
	void Update () {
		if(player_in&&Input.GetButtonDown("open")){
			if(state.sprite==up){
				if(door.activeSelf){
					door.SendMessage("opendoor");
					state.sprite = push;
					wait();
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

	void OnTriggerStay2D(Collider2D who){
		if(who.tag=="s5_light"){
			if(state.sprite==up){
				if(door.activeSelf){
					door.SendMessage("opendoor");
					state.sprite = push;
					wait();
					Destroy(who.gameObject);
				}
			}
		}
	}
	public void wait(){
		Invoke("sendclose", wait_time);
	}
	public void sendclose(){
		door.SendMessage("closedoor");
		state.sprite = up;
	}
}
