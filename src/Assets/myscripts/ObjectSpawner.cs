/*
 * Instantiates make_obj at make_point every delay_time seconds while active, with the first spawn
 * coming one delay after Start.
 */
using UnityEngine;
using System.Collections;

public class ObjectSpawner : MonoBehaviour {
	public GameObject make_obj;
	public Transform make_point;
	public float delay_time = 3;
	// Use this for initialization
	void Start () {
		StartCoroutine(start_make_obj());
	}
	
	IEnumerator start_make_obj(){
		while(true){
			yield return new WaitForSeconds(delay_time);
			Instantiate(make_obj, make_point.position, Quaternion.identity);

		}
	}
}
