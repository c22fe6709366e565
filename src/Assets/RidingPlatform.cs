/*
 * Steps a platform toward each waypoint in turn, looping back to the first, and moves a
 * Player-tagged object standing on it by the same step.
 */
using UnityEngine;

public class RidingPlatform : MonoBehaviour {

	public GameObject move_ground;
	public GameObject[] point;
	public float speed = 0.1f;
	int state;
	float x;
	float y;
	bool state_change = true;
	bool noruhito;
	GameObject player;
	BoxCollider2D coll;
	// Use this for initialization
	void Awake () {
		coll = GetComponent<BoxCollider2D> ();
	}
	
	// Update is called once per frame
	void Update () {
		movecount ();
		if (state_change) {
			// Reached only when both axes are within one step, so the platform pauses for one
			// frame at each waypoint before heading to the next.
			state = state >= point.Length - 1 ? 0 : state + 1;
		} else {
			move_ground.transform.Translate (x, y, 0);
			if(noruhito)
			{
				player.transform.Translate(x,y,0);
				// Carrying also stops once this object's own box collider is disabled.
				if(!coll.enabled)
				{
					noruhito = false;
				}
			}
		}
	}

	void OnCollisionEnter2D(Collision2D who)
	{
		if (who.gameObject.tag == "Player") {
			player = who.gameObject;
			noruhito = true;
		}
	}

	void OnCollisionExit2D(Collision2D who)
	{
		if (who.gameObject.tag == "Player") {
			noruhito = false;
		}
	}

	void movecount()
	{
		state_change = true;
		x = move_ground.transform.position.x - point [state].transform.position.x;
		y = move_ground.transform.position.y - point [state].transform.position.y;
		if (Mathf.Abs (x) < speed) {
			x = 0f;
		} else {
			x = x > 0 ? -speed : speed;
			state_change = false;
		}
		
		if (Mathf.Abs (y) < speed) {
			y = 0f;
		} else {
			y = y > 0 ? -speed : speed;
			state_change = false;
		}
	}
}
