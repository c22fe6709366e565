/*
 * Spawns target once per run, tracked by a static flag, and keeps the copy alive across scene
 * loads.
 */
using UnityEngine;

public class all_scene_obj : MonoBehaviour {
    public static bool ismake = false;
    public GameObject target;
	// Use this for initialization
	void Start () {
        if (!ismake)
        {
            ismake = true;
            GameObject all = Instantiate(target, this.transform.position, Quaternion.identity) as GameObject;
            DontDestroyOnLoad(all);
        }
	}
}
