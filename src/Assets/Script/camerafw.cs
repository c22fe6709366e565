/*
 * Makes the camera follow the player inside a per-level rectangle and shifts background and
 * foreground layers by each frame's camera movement for parallax.
 */
using UnityEngine;

public class camerafw : MonoBehaviour {

	public float parallax_size = 0.1f;
	public float layer_deep = 0.5f;
	public GameObject[] bg;
	public GameObject[] fg;
	/// <summary>
	/// Half extents indexed by the loaded level number; x is clamped to -x..x and y to -y..y.
	/// </summary>
	public Vector2[] cameraxy_max;

	private Transform player;
	private int camera_xyset;
	private float moto_x;

	void Awake(){
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		camera_xyset = Application.loadedLevel;
		moto_x = gameObject.transform.position.x;
	}

	void Update(){
		float x = Mathf.Clamp (player.position.x, -cameraxy_max[camera_xyset].x, cameraxy_max[camera_xyset].x); 
		float y = Mathf.Clamp (player.position.y, -cameraxy_max[camera_xyset].y, cameraxy_max[camera_xyset].y);

		transform.position = new Vector3(x,y,transform.position.z);
		parallax ();
	}

	void parallax(){
		float tempx = 0;
		for (int i = 0; i < bg.Length; i++) {
			// Each layer moves by the camera's x change times parallax_size times
			// (i+1)*layer_deep: a 1-unit move with 0.1 and 0.5 shifts bg[0] by 0.05, bg[1] by 0.1,
			// and fg layers the same amounts the other way.
			tempx = bg[i].transform.position.x + ((gameObject.transform.position.x - moto_x) * parallax_size * ((i+1)*layer_deep));
			bg[i].transform.position = new Vector3(tempx,bg[i].transform.position.y,bg[i].transform.position.z);
		}
		for (int i = 0 ; i < fg.Length ; i++) {
			tempx = fg[i].transform.position.x + ((moto_x - gameObject.transform.position.x) * parallax_size * ((i+1)*layer_deep));
			fg[i].transform.position = new Vector3(tempx,fg[i].transform.position.y,fg[i].transform.position.z);
		}
		moto_x = gameObject.transform.position.x;
	}
}
