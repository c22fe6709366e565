/*
 * Spawns monsters around spawn points at a fixed interval. Its arrays are parallel by spawn index.
 * Static now_m holds live counts per point, which monsters decrement in ms_delete using the index
 * sent through change_area.
 */
using UnityEngine;
using System.Collections;

public class make_monster_ctrl : MonoBehaviour {
	
	public GameObject[] monster_list;
	public Transform[] make_point;
	public float[] x_range;

	public string[] make_type;
	public int[] max_m;
	public static int[] now_m;


	private GameObject player;
	private float make_dis = 7;

	public int root_time = 5;

	void Awake()
	{
		now_m = new int[max_m.Length];
		for(int i =0; i < now_m.Length; i++)
		{
			now_m[i] = 0;
		}
		player = GameObject.FindGameObjectWithTag("Player");
		StartCoroutine(make_monster());
	}

	IEnumerator make_monster()
	{
		while(true)
		{

			for(int i =0; i < make_point.Length; i++)
			{
				float distance = Vector2.Distance(make_point[i].position, player.transform.position);
				// Spawns only when the point is more than 7 and less than 12 units from the player
				// and still under its cap.
				if(distance > make_dis && distance < make_dis + 5 && now_m[i] < max_m[i])
				{
					// Each make_type entry lists monster_list indices separated by a literal
					// backslash followed by n, so 0, backslash, n, 2 picks index 0 or 2.
					string[] p_makelist = make_type[i].Split(new string[]{"\\n"}, System.StringSplitOptions.RemoveEmptyEntries);
					int num = Random.Range(0, p_makelist.Length);
					float x = Random.Range(make_point[i].position.x-x_range[i], make_point[i].position.x+x_range[i]);
					GameObject maked_mon = Instantiate(monster_list[int.Parse(p_makelist[num])], new Vector3(x, make_point[i].position.y, make_point[i].position.z), Quaternion.identity) as GameObject;
					maked_mon.SendMessage("change_area", i);
					now_m[i]++;
				}
				
			}
			yield return new WaitForSeconds(root_time);
		}
	}
}
