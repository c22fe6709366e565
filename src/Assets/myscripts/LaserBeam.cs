/*
 * Moves the beam speed units along its local y each frame. change_way sets its z rotation to steer
 * it, and touching a "wall" or "mainfloor" destroys it.
 */
using UnityEngine;

public class LaserBeam : MonoBehaviour {
	public float speed = 0.1f;
	// Update is called once per frame
	void Update () {
		transform.Translate(0, speed, 0);
	}
	public void change_way(float angle){
		transform.eulerAngles = new Vector3(0f, 0f, angle);
	}

	void OnTriggerStay2D(Collider2D who){
		if(who.tag=="wall"||who.tag=="mainfloor")
			Destroy(gameObject);
	}
}
