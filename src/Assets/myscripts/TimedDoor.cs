/*
 * Pressing "open" while the player is inside shows on_pic and sets the animator's "onoff" to true
 * for time seconds, then shows off_pic and sets it to false. opened drops presses made during that
 * cycle instead of extending it.
 */
using UnityEngine;
using System.Collections;

public class TimedDoor : MonoBehaviour {

	public Sprite on_pic,off_pic;
	public Animator door_anim;
	public int time = 1;

	private bool opened=false;
	private bool player_in = false;

	void Update(){
		if(player_in&&Input.GetButtonDown("open")){
			if(!opened){
				opened=true;
				StartCoroutine(opendoor());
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
	IEnumerator opendoor(){
		GetComponent<SpriteRenderer>().sprite=on_pic;
		door_anim.SetBool("onoff",true);
		yield return new WaitForSeconds(time);
		GetComponent<SpriteRenderer>().sprite=off_pic;
		door_anim.SetBool("onoff",false);
		opened=false;
	}
}
