/*
 * Moves a monster only by hopping: each move is a Jump followed by Move calls until it lands.
 * mode_check picks idle hops or hops toward the player, and either sight or leftover anger gives
 * mode 1.
 */
using UnityEngine;
using System.Collections;

public class WalkingMonster : monster {

	void Start () 
	{
		ground_check();
		StartCoroutine(ms00_ai());
	}
	void Update()
	{
		ground_check(); // anim.setbool을 통해 땅에 붙어있는지 체크
		angry_check();
	}
	IEnumerator ms00_ai()
	{
		while(true)
		{
			mode_check(); // 몬스터의 mode check	
			if(mode == 0)
			{
				if(grounded)
				{
					yield return new WaitForSeconds(think_time);
					int r = Random.Range(0, 3);
					if(r == 0)
					{
						Jump();
						// Jump only sets a flag that FixedUpdate applies, so this loop pushes
						// right until takeoff and the next one until landing.
						while(grounded)
						{
							Move(1);
							yield return null;
						}
						while(!grounded)
						{
							Move(1);
							yield return null;
						}
					}
					else if(r == 1)
					{
						Jump();
						while(grounded)
						{
							Move(-1);
							yield return null;
						}
						while(!grounded)
						{
							Move(-1);
							yield return null;
						}
					}
					else
					{
						// r is 2: the monster hops in place.
						Jump();
					}
				}
			}
			else
			{
				yield return new WaitForSeconds(think_time);
				Jump();
				// After 0.2 s in the air, drifts toward the player's side until it is grounded
				// again.
				if(transform.position.x <= player.transform.position.x)
				{
					yield return new WaitForSeconds(0.2f);
					while(!grounded)
					{
						Move(1);
						yield return null;
					}
				}
				else
				{
					yield return new WaitForSeconds(0.2f);
					while(!grounded)
					{
						Move(-1);
						yield return null;
					}
				}
			}
			yield return null;
			
		}
	}
	void mode_check() // 몬스터의 플레이어에 대한 기분에 대한 mode check
	{
		if(Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")))
		{
			angry_time = add_angry_time; //30초동안 캐릭터를 봤으니 화가 남
			mode = 1;
		}
		else if(angry) // 아직 화난 시간이 남았을때
		{
			mode = 1;
		}
		else // 둘다 아닐때
		{
			mode = 0;
		}
	}
}
