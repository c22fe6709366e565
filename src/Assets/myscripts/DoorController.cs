/*
 * Animated doors fire the "open" or "close" triggers, with isopen making repeated opens do
 * nothing. Doors without animation are simply deactivated by opendoor. A door whose
 * treehole_clear[num] is already set is deactivated in Start.
 */
using UnityEngine;

public class DoorController : MonoBehaviour {
	public int num;
	public bool have_anim;
	public Animator anim;
	public AudioSource sound;
	private bool isopen=false;

	void Start(){
		if(btn_uictrl.treehole_clear[num]){
			close();
		}
	}
	public void opendoor(){
		if(have_anim){
			if(!isopen){
				isopen=true;
				sound.Play();
				anim.SetTrigger("open");
			}
		}else{
			close();
		}

	}
	public void closedoor(){
		if(have_anim){
			sound.Play();
			anim.SetTrigger("close");
			isopen=false;
		}

	}
	public void close(){
		gameObject.SetActive(false);
	}
	
}
