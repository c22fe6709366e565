/*
 * Turns off the target's BoxCollider2D when close_coll is invoked by name.
 */
using UnityEngine;

public class trap_exadd : MonoBehaviour {
	public GameObject  target;
	private void close_coll(){
		target.GetComponent<BoxCollider2D>().enabled = false;
	}
}
