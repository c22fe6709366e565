/*
 * A chest that, when the player's body is in its trigger and open is pressed, marks itself in the
 * static btn_uictrl.chest_get, plays a reveal animation and then hands over item_num. Because that
 * flag persists, Awake shows an opened chest with its open sprite.
 */
using UnityEngine;
using System.Collections;

public class chest : MonoBehaviour {

	public GameObject uictrl;
	public GameObject showpic;
	public int num;
	public int item_num;
	public Sprite on_pic;
	public Sprite off_pic;
	public GameObject exlight;
	public AudioSource open_sound;

	private float fly_distance = 0.7f;
	private bool player_in = false;

	void Awake(){
		if (btn_uictrl.chest_get [num]) {
			GetComponent<SpriteRenderer>().sprite = on_pic;
		}else{
			GetComponent<SpriteRenderer>().sprite = off_pic;
		}
	}

	void Update(){
		if (player_in && Input.GetButtonDown ("open") && !btn_uictrl.chest_get[num]) {
			// Set before the animation so more presses can't open it again.
			btn_uictrl.chest_get[num] = true;
			open_sound.Play ();
			GetComponent<SpriteRenderer>().sprite = on_pic;

			StartCoroutine(get_anim());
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

	void get_chest_item(){
		if (!btn_uictrl.bagfull) {
			uictrl.SendMessage ("getitem", item_num);
		}else{
			// With a full bag the item prefab is dropped at the chest instead.
			Instantiate(uictrl.GetComponent<btn_uictrl>().itemlist[item_num],transform.position,Quaternion.identity);
		}
	}

	IEnumerator get_anim(){
		exlight.SetActive (true);
		yield return new WaitForSeconds (0.3f);
		showpic.SetActive (true);
		float realfly = showpic.transform.position.y + fly_distance;
		// Rises 0.05 per frame until 0.7 above its start, about 14 frames.
		while (showpic.transform.position.y < realfly) {
			showpic.transform.Translate (0f,0.05f,0f);
			yield return null;
		}
		yield return new WaitForSeconds (0.8f);
		showpic.SetActive (false);
		get_chest_item();
	}

}
