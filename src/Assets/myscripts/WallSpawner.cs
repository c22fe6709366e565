/*
 * Makes walls at one-second intervals until max_wall are up, then every wait_time seconds adds one
 * whenever now_wall is below max_wall. Each wall gets a random color index below all_color and a
 * reference back here, which ColorWall uses to decrement now_wall.
 */
using UnityEngine;
using System.Collections;

public class WallSpawner : MonoBehaviour {
	public Transform shoot_point;
	public GameObject vis_wall;
	public int now_wall = 0;
	public float wait_time = 5f;
	public int all_color = 4;
	public int max_wall = 5;
	// Use this for initialization
	void Start () {
	
		StartCoroutine(make_loop());
	}

	IEnumerator make_loop(){
		// The fill loop starts at now_wall's current value, so 2 with max_wall 5 makes three
		// walls.
		for(int i=now_wall; i<max_wall; i++){
			make_wall();
			yield return new WaitForSeconds(1f);
		}

		while(true){
			if(now_wall<max_wall){
				make_wall();
			}
			yield return new WaitForSeconds(wait_time);
		}
	}
	void make_wall(){
		GameObject wall = Instantiate(vis_wall, shoot_point.position, Quaternion.identity) as GameObject;
		int rand = Random.Range(0,all_color);
		wall.GetComponentInChildren<ColorWall>().set_color(rand);
		wall.GetComponentInChildren<ColorWall>().make_mng = gameObject.GetComponent<WallSpawner>();
		now_wall ++;
	}
}
