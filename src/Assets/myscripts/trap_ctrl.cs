/*
 * Deactivates every trap in Awake, then reactivates trap i on frame delaytime[i], counting frames
 * from 0 up to the largest delay. For example, delays {0, 2} turn the first trap on at once and
 * the second two frames later. delaytime needs an entry for each trap.
 */
using UnityEngine;
using System.Collections;

public class trap_ctrl : MonoBehaviour {
	public GameObject[] traplist;
	public int[] delaytime;

	int max_delay = 0;
	// Use this for initialization
	void Awake () {
		for(int i=0;i<traplist.Length;i++){
			max_delay = max_delay<delaytime[i] ? delaytime[i] : max_delay;
			traplist[i].SetActive(false);
		}
		StartCoroutine(delay_open());
	}

	IEnumerator delay_open(){
		int time = 0;
		while(time<=max_delay){
			for(int i=0;i<traplist.Length;i++){
				if(time == delaytime[i])
					traplist[i].SetActive(true);
			}
			time ++;
			yield return null;
		}
	}
}
