/*
 * The ball sits still until start_fly, then moves speed units along local x each frame. It reports
 * b_color to any ColorWall it hits, and touching a wall or the floor destroys it.
 */
using UnityEngine;

public class ColorBall : MonoBehaviour {
	public int b_color;
	public float speed = 0.1f;

	private float now_speed = 0;

	void Update () {
		transform.Translate(now_speed, 0, 0);
	}

	public void start_fly(){
		now_speed = speed;
	}

	void OnTriggerEnter2D(Collider2D who){
		if(who.tag=="ball_wall"){
			who.gameObject.GetComponentInChildren<ColorWall>().check_color(b_color);
			Destroy(gameObject);
		}

		if(who.tag=="wall" || who.tag=="mainfloor")
			Destroy(gameObject);
	}



}
