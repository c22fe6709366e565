/*
 * Accumulates play time in a static field and formats it as days, hours, minutes and seconds with
 * Chinese unit labels.
 */
using UnityEngine;

public class time_counter : MonoBehaviour {
	public static float time = 0;
	
	// Update is called once per frame
	void Update () {
		time += Time.deltaTime;

	}


	public static string time_change()
	{
		int[] timecount = new int[4];
		string[] chi = {"秒","分","小時","天"};
		string time_str = string.Empty;
		// For example, 3725.4 s gives 5 s, then 62 min becomes 2 min and 1 h with 0 days,
		// producing "0天1小時2分5秒".
		timecount[0] = (int)time % 60;
		int tp = (int)time / 60;
		timecount[1] = tp % 60;
		tp = tp / 60;
		timecount[2] = tp % 24;
		timecount[3] = tp / 24;

		for (int i = timecount.Length - 1 ; i >= 0; i--) {
			time_str += timecount[i].ToString() + chi [i];
		}
		return time_str;
	}
}
