/*
 * Drives a grounded ranged monster with the same wander and chase loop as the melee type, but its
 * attack mode fires a projectile every 3.5 s.
 */
using UnityEngine;
using System.Collections;

public class ShooterMonster : monster {

	public GameObject tama;
	void Start () 
	{
		ground_check();
		StartCoroutine(ms01_ai());
	}
	void Update()
	{
		
		ground_check();
		angry_check();
	}
	IEnumerator ms01_ai()
	{
		while(true)
		{
			if(!beatk && grounded)
			{
				mode_check();
				if(mode == 0)
				{				
					// A 1-in-5 roll requests a jump, which the base FixedUpdate applies only if
					// the request was made while grounded.
					int s_jump = Random.Range(0,5);
					if(s_jump == 0)
					{
						Jump();

					}
					int mdir = Random.Range(-1, 2);
					if(mdir != 0)
					{
						float w_time = think_time;
						while(w_time>0)
						{
							w_time-= 0.008f;
							Move(mdir);
							yield return null;
						}
						Move(0);
					}
					else
					{
						yield return new WaitForSeconds(think_time);
					}
				}
				else if(mode == 1)
				{
					int s_jump = Random.Range(0,180);
					if(s_jump == 0)
					{
						Jump();
						
					}
					float dist = transform.position.x - player.transform.position.x;
					if(dist < -0.1) // 플레이어가 오른쪽에 있을때
					{
						Move(1);
					}
					else if(dist > 0.1) // 플레이어가 왼쪽에 있을때
					{
						Move(-1);
					}
					else // 겹처짐
					{
						Move(0);
						yield return new WaitForSeconds(think_time);
					}
				}
				else
				{
					if((player.transform.position.x > transform.position.x && face_left) || (player.transform.position.x < transform.position.x && !face_left))
					{
						Flip();
					}
					Move(0);
					ms01_atk();
					yield return new WaitForSeconds(3.5f);
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// Triggers the attack animation and spawns a projectile at the monster, with lr_x set to -1
	/// when facing left and 1 otherwise.
	/// </summary>
	void ms01_atk()
	{
		if(!IsDead)
		{
			anim.SetTrigger("msatk");
			GameObject t_tama = Instantiate(tama, transform.position, Quaternion.identity) as GameObject;
			if(face_left)
			{
				t_tama.GetComponent<tama_ms01>().lr_x = -1;
			}
			else
			{
				t_tama.GetComponent<tama_ms01>().lr_x = 1;
			}
		}
	}

	void mode_check() // 몬스터의 플레이어에 대한 기분에 대한 mode check
	{
		// Mode 2 needs sight and existing anger together, so seeing the player alone does nothing;
		// anger must first come from elsewhere, such as the base ApplyHitDamage. After that, each
		// sighting refreshes the 30-second timer, and losing sight falls back to chase mode 1.
		if(Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")) &&  angry)
		{
			angry_time = add_angry_time; //30초동안 캐릭터를 봤으니 화가 남
			mode = 2;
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
