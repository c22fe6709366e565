/*
 * Explosive shot aimed by an angle; its first monster, wall or floor contact stops it and plays
 * "boom", boom_shoot spawns four tama copies, and delete removes it, with a 20-second fallback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tama_wp11_1 : MonoBehaviour {

	public GameObject tama;
	public int w_atk = 1;
	public int w_knockback = 1;
	public float fly_speed = 0.01f;
	int lr_x;
	bool bomb;
	// Use this for initialization
	void Awake () {
		StartCoroutine (timecount());
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (lr_x * fly_speed , 0, 0);
	}
	void go_fly(float angle)
	{
		lr_x = 1;
		transform.eulerAngles = new Vector3(0f, 0f, angle);
	}
	void OnTriggerEnter2D(Collider2D who)
	{
		if (who.tag == "monster") {
			int dmg = Random.Range((int)(w_atk *0.9),(int)(w_atk*1.1) + 1);
			int lr_x = who.gameObject.transform.position.x > transform.position.x ? 1 : -1;
			who.gameObject.SendMessage ("ApplyHitDamage", new object[]{ dmg, lr_x , w_knockback });
			if (!bomb) {
				bomb = true;
				GetComponent<Animator> ().SetTrigger ("boom");
				this.lr_x = 0;
			}
		}
		if (who.tag == "wall" || who.tag == "mainfloor") {
			if (!bomb) {
				bomb = true;
				GetComponent<Animator> ().SetTrigger ("boom");
				this.lr_x = 0;
			}
		}
	}
	void boom_shoot()
	{
		for (int i = 0; i < 4; i++) {
			GameObject tama_body = Instantiate (tama, transform.position, Quaternion.identity) as GameObject;
			// The angles are 90, 180, 270 and 360 degrees, one per quarter turn.
			float tp_angle = 90 * (i + 1);
			// Each copy needs a go_fly(float) receiver, because SendMessage without a receiver
			// logs an error by default.
			tama_body.SendMessage ("go_fly", tp_angle);
		}
	}

	void delete()
	{
		Destroy (gameObject);
	}
	
	IEnumerator timecount()
	{
		yield return new WaitForSeconds (20f);
		Destroy (gameObject);
	}
}
