/*
 * Destroys its GameObject time seconds after Start.
 */
using UnityEngine;

public class delay_delete : MonoBehaviour {

	public float time = 3f;

	void Start(){
		Invoke ("obj_delete", time);
	}

	void obj_delete(){
		Destroy (gameObject);
	}

}
