/*
 * Disables this GameObject's Animator whenever close_anim is called.
 */
using UnityEngine;

public class anim_script : MonoBehaviour {

    public void close_anim()
    {
        this.gameObject.GetComponent<Animator>().enabled = false;
    }
	
}
