using UnityEngine;

public class StageClearHider : MonoBehaviour {
	public int num;
	// Use this for initialization
	void Start () {
		// Hidden for the whole scene once stage_clear[num] is set.
		if(btn_uictrl.stage_clear[num]){
			gameObject.SetActive(false);
		}
	}
	
}
