/*
 * While run is 1, moves the platform vertically by speed each physics step, carrying a touching
 * player the same distance. It is destroyed life_time seconds after Start, and entering an
 * "itemground"-layer trigger stops it and fires "go_a".
 */
using UnityEngine;
using System.Collections;

public class FallingPlatform : MonoBehaviour {
	public Animator anim;
	public CircleCollider2D coll;
	public int life_time = 20;
	public float speed = 0.1f;

	private int run=0;
	private GameObject player;
	private bool noruhito=false;
	// Use this for initialization
	void Start () {
		StartCoroutine(start_life());
	}
	
	void FixedUpdate () {
		transform.Translate(0,speed*run,0);
		if(noruhito){
			player.transform.Translate(0,speed*run,0);
			// noruhito is cleared every step and set again by OnCollisionStay2D, so carrying stops
			// as soon as contact ends.
			noruhito=false;
		}
	}
	void OnTriggerEnter2D(Collider2D who){
		if(who.gameObject.layer==LayerMask.NameToLayer("itemground")){
			run=0;
			anim.SetTrigger("go_a");
		}
	}
	void OnCollisionStay2D(Collision2D who){
		if(who.gameObject.tag=="Player"){
			if(player==null)
				player=who.gameObject;
			noruhito=true;
		}
	}
	void OnCollisionExit2D(Collision2D who){
		if(who.gameObject.tag=="Player"){
			noruhito=false;
		}
	}
	IEnumerator start_life(){
		run = 1;
		yield return new WaitForSeconds(0.1f);
		// The collider turns on only 0.1 seconds after the platform spawns.
		coll.enabled = true;
		yield return new WaitForSeconds(life_time);
		obj_delete();
	}
	void obj_delete(){
		Destroy(gameObject);
	
	}
}
