/*
 * Lingering area that refreshes a debuff timer while the player's "body" overlaps it, and removes
 * itself after life_time seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tama_ms18 : MonoBehaviour {

	public int debuff;
	public int life_time = 3;
	// Use this for initialization
	void Start () {
		
		StartCoroutine (delete_timecount ());
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (0.0001f, 0f, 0f);
	}

	void OnTriggerStay2D(Collider2D who)
	{
		if (who.tag == "body" && !PlayerCtrl.beatking && debuff != 0) {
			// debuff is a 1-based slot and 0 disables it, so a value of 2 resets debuff_ctrl[1] to
			// full on each step.
			btn_uictrl.debuff_ctrl [debuff - 1] = btn_uictrl.debuff_time;
		}
	}

	IEnumerator delete_timecount()
	{
		yield return new WaitForSeconds (life_time);
		Destroy (gameObject);
	}
}
