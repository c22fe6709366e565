/*
 * Item data on a pickup object, collected when a collider tagged pick stays in its trigger. A
 * stack already held is taken even with a full bag, since it only gains a count; other items need
 * a free cell. itemno goes to getitem as the itemlist index.
 */
using UnityEngine;

public class itemdeta : MonoBehaviour {

	public int howmuch;
	public int itemno;
	public int mitemno;
	public int eitemno;
	public int witemno;
	public GameObject uictrlbag;

	public AudioSource get_sound;

	void Awake(){
		uictrlbag = GameObject.FindGameObjectWithTag ("mybag");
		get_sound = GameObject.FindGameObjectWithTag ("get_item_sound").GetComponent<AudioSource> ();
	}

	void OnTriggerStay2D(Collider2D who){
		if (who.gameObject.tag == "pick") {
			if (mitemno != 0 && btn_uictrl.mitem_nm1[mitemno-1] != 0 ) {
				get_sound.Play ();
				uictrlbag.SendMessage ("getitem", itemno);
				Destroy (gameObject);
			
			} else if (btn_uictrl.bagfull != true) {
				get_sound.Play ();
				uictrlbag.SendMessage ("getitem", itemno);
				Destroy (gameObject);
			}
		}
	}
}
