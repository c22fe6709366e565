/*
 * Holds a wall's color index and sprite. When check_color gets a matching index, it plays the
 * break sound, decrements the spawner's now_wall so WallSpawner can make another wall, spawns a
 * particle and destroys the parent object. make_mng must be assigned before a ball hits. While the
 * player touches the wall at fix_range or more horizontally from the parent's x, fix_power is
 * applied to the player's rigidbody, negated when the parent is to the player's right.
 */
using UnityEngine;

public class ColorWall : MonoBehaviour {
	public int w_color;
	public Sprite[] color_list;
	public Vector2 fix_power;
	public float fix_range = 0.285f;
	public WallSpawner make_mng;
	public GameObject break_particle;
	public Transform p_point;
	public AudioSource sound;
	// Use this for initialization
	void Start () {
		sound = GameObject.FindGameObjectWithTag("wallbreak_sound").GetComponent<AudioSource>();
	
	}

	public void check_color(int c){
		if(w_color==c){
			sound.Play();
			make_mng.now_wall--;
			Instantiate(break_particle, p_point.position, Quaternion.identity);

			Destroy(transform.parent.gameObject);
		}
	}

	public void set_color(int c){
		gameObject.GetComponentInParent<SpriteRenderer>().sprite = color_list[c];
		w_color = c;
	}


	void OnCollisionStay2D(Collision2D coll){
		if (coll.gameObject.tag=="Player") {
			float dis = transform.parent.position.x - coll.gameObject.transform.position.x;
			if(Mathf.Abs(dis)>=fix_range){
				Rigidbody2D rig = coll.gameObject.GetComponentInParent<Rigidbody2D>();
				if(dis>0)
					rig.AddForce(-fix_power);
				else
					rig.AddForce(fix_power);
			}
			
		}
	}
}
