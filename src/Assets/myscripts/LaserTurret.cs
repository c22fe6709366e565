/*
 * Rotates by rotate_range every rotate_wait seconds and flips direction once its z angle reaches
 * rotate_max or drops to rotate_min. Touching an "s5_light" beam destroys the beam, arms the
 * turret and shows the particle. shoot spawns a beam aimed along the current z angle, stores it in
 * the launcher's ins_laser, and disarms the turret.
 */
using UnityEngine;
using System.Collections;

public class LaserTurret : MonoBehaviour {
	public LaserLauncher laser_mng;
	public float rotate_min = 0f;
	public float rotate_max = 360f;
	public float rotate_range = 45f;
	public float rotate_wait = 1f;

	public bool have_laser = false;

	public Transform shoot_point;
	public GameObject particle;

	// Use this for initialization
	void Start () {
		StartCoroutine(obj_rotate());
	}

	public void shoot(){
		laser_mng.ins_laser = Instantiate(laser_mng.vis_laser, shoot_point.position, Quaternion.identity) as GameObject;
		laser_mng.ins_laser.GetComponent<LaserBeam>().change_way(transform.eulerAngles.z);
		have_laser = false;
		particle.SetActive(false);
	}

	void OnTriggerStay2D(Collider2D who){
		if(who.tag=="s5_light"){
			Destroy(who.gameObject);
			have_laser = true;
			particle.SetActive(true);
		}
	}
		
	IEnumerator obj_rotate(){
		while(true){
			transform.Rotate(0f,0f,rotate_range);
			if(transform.eulerAngles.z>= rotate_max || transform.eulerAngles.z<=rotate_min){
				rotate_range = -rotate_range;
			}
			yield return new WaitForSeconds(rotate_wait);
		}
	}
}
