/*
 * Plays a platform's collapse animation shortly after a Player-tagged object lands on it, then
 * resets the animation two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollapsingPlatform : MonoBehaviour {

	Animator trp_anim;
	/// <summary>
	/// Stays true from first contact until the reset, so repeat contacts start no second coroutine.
	/// </summary>
	bool changeing;
	// Use this for initialization
	void Awake () {
		trp_anim = gameObject.GetComponentInParent<Animator> ();
	}
	
	void OnCollisionEnter2D (Collision2D who) {
		if (who.gameObject.tag == "Player" && !changeing) {
			changeing = true;
			StartCoroutine(kudakechiru());
		}
	}

	IEnumerator kudakechiru()
	{
		yield return new WaitForSeconds(0.3f);
		trp_anim.SetBool ("go_a", true);
		yield return new WaitForSeconds(2);
		trp_anim.SetBool ("go_a", false);
		changeing = false;
	}
}
