using UnityEngine;
using System.Collections;

public class TimedDoor : MonoBehaviour {

	public Sprite on_pic,off_pic;
	public Animator door_anim;
	public int time = 1;

	private bool opened=false;

	void OnTriggerStay2D(Collider2D who){
		if(who.tag=="body"&&Input.GetButtonDown("open")){
			if(!opened){
				opened=true;
				StartCoroutine(opendoor());
			}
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
