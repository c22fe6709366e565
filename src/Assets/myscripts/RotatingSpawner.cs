/*
 * Spins speed degrees each frame. Every delay_time seconds it spawns make_obj at each make_point
 * in turn, using that point's rotation, setting tama_ms02.lr_x to 1 and waiting between_delay
 * between spawns. One cycle lasts delay_time plus Length times between_delay.
 */
using UnityEngine;
using System.Collections;

public class RotatingSpawner : MonoBehaviour {
	public GameObject make_obj;
	public Transform[] make_point;
	public float between_delay;
	public float speed = 0.1f;
	public float delay_time = 3;
	// Use this for initialization
	void Start () {
		StartCoroutine(start_make_obj());
	}
	
	// Update is called once per frame
	void Update () {
		gameObject.transform.Rotate(0f,0f,speed);
	}
	
	IEnumerator start_make_obj(){
		while(true){
			yield return new WaitForSeconds(delay_time);

			for(int i=0;i<make_point.Length;i++){
				GameObject m_obj = Instantiate(make_obj, make_point[i].position, make_point[i].rotation) as GameObject;
				m_obj.GetComponent<tama_ms02>().lr_x=1;
				yield return new WaitForSeconds(between_delay);	
			}
		}
	}
}
