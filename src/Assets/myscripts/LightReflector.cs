/*
 * Redirects each entering "s5_light" beam to an angle derived from its current heading.
 */
using UnityEngine;

public class LightReflector : MonoBehaviour {
	public float angle = 160f; 
	private GameObject target;

	void OnTriggerEnter2D(Collider2D who){
		if(who.tag=="s5_light"){

			target = who.gameObject;
			float different = Mathf.Abs(angle - target.transform.eulerAngles.z);
			// With angle 160 and a beam at 90, different is 70, so the beam turns to 230.
			target.GetComponent<LaserBeam>().change_way(angle+different);
		}
	}
}
