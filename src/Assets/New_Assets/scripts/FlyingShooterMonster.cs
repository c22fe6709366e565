/*
 * Runs a flying monster through an endless coroutine that uses mode_check to pick wandering,
 * chasing or aiming and shooting. It never checks the ground, so it acts in the air and steers
 * vertically with transform.Translate next to the base Move. Update runs angry_check so that the
 * 30-second anger from a sighting keeps chase mode 1 going after the player leaves the see box.
 * While beatk is set by a hit, the loop only yields.
 */
using UnityEngine;
using System.Collections;

public class FlyingShooterMonster : monster {
	
	public GameObject shoot_point;
	public GameObject tama;
	void Start () 
	{
		StartCoroutine(ms02_ai());
	}
	void Update()
	{
		angry_check();
	}
	IEnumerator ms02_ai()
	{
		while(true)
		{
			if(!beatk)
			{
				mode_check();
				if(mode == 0)
				{
					int mdir = Random.Range(-1,2);
					if(mdir != 0)
					{
						float w_time = think_time;
						// c_time marks when the next vertical direction is rolled. With think_time
						// 1, w_time drops 0.01 per frame, so m_ydir starts at 0 and is re-rolled
						// about every 10 frames over roughly 100 frames.
						float c_time = think_time - 0.1f;
						int m_ydir = 0;
						while(w_time > 0)
						{
							w_time -= 0.01f;
							if(w_time < c_time)
							{
								c_time -= 0.1f;
								m_ydir = Random.Range(-1, 2);
							}
							Move(mdir);
							transform.Translate(0,m_ydir*speed*0.5f, 0);
							yield return null;
						}
					}
					else
					{
						yield return new WaitForSeconds(think_time);
					}
					
				}
				else if(mode == 1)
				{
					float dist_x = transform.position.x - player.transform.position.x;
					float dist_y = transform.position.y - player.transform.position.y;
					if(dist_x < -0.1) // 플레이어가 오른쪽에 있을때
					{
						Move(1);
					}
					else if(dist_x > 0.1) // 플레이어가 왼쪽에 있을때
					{
						Move(-1);
					}
					if(dist_y < -0.05) // 플레이어가 보다 위쪽에
					{
						transform.Translate(0, speed*0.5f, 0);
						
					}
					else if(dist_y > 0.05) // 플레이어가 보다 아래쪽에
					{
						transform.Translate(0, speed*-0.5f, 0);
					}
					
					// Waits only when both axes are within 0.1; vertical steering already stops
					// inside 0.05.
					if(dist_x > -0.1 && dist_x < 0.1 && dist_y > -0.1 && dist_y < 0.1)
					{
						yield return new WaitForSeconds(think_time);
					}
				}
				else
				{
					
					if((player.transform.position.x > transform.position.x && face_left) || (player.transform.position.x < transform.position.x && !face_left))
					{
						Flip();
					}
					float dist_y = transform.position.y - player.transform.position.y;
					if(dist_y < -0.05) // 플레이어가 보다 위쪽에
					{
						transform.Translate(0, speed*0.5f, 0);
						
					}
					else if(dist_y > 0.05) // 플레이어가 보다 아래쪽에
					{
						transform.Translate(0, speed*-0.5f, 0);
					}
					else
					{
						// Fires only once level within 0.05: two shots 0.3 s apart, then a 2.5 s
						// pause.
						Move(0);
						ms02_atk();
						yield return new WaitForSeconds(0.3f);
						ms02_atk();
						yield return new WaitForSeconds(2.5f);
					}
					
				}
			}
			yield return null;
		}
	}
	
	void ms02_atk()
	{
		if(!IsDead)
		{
			anim.SetTrigger("msatk");
			// Mirrors the projectile's scale and sets lr_x from facing so it flies the way the
			// monster looks; nothing spawns after death.
			GameObject t_tama = Instantiate(tama, shoot_point.transform.position, Quaternion.identity) as GameObject;
			if(face_left)
			{
				t_tama.transform.localScale = new Vector3(-t_tama.transform.localScale.x, t_tama.transform.localScale.y, t_tama.transform.localScale.z);
				t_tama.GetComponent<tama_ms02>().lr_x = -1;
			}
			else
			{
				t_tama.GetComponent<tama_ms02>().lr_x = 1;
			}
		}
	}
	   
	void mode_check() // 몬스터의 플레이어에 대한 기분에 대한 mode check
	{
		// Sight gives mode 2 and restarts anger; leftover anger alone gives mode 1.
		if(Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")))
		{
			angry_time = add_angry_time; //30초동안 캐릭터를 봤으니 화가 남
			mode = 2;
		}
		else if(!Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")) && angry) // 아직 화난 시간이 남았을때
		{
			mode = 1;  
		}
		else // 둘다 아닐때
		{
			mode = 0;
		}
	}
}
