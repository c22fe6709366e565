using UnityEngine;
using System.Collections;

public class ChargingMonster : monster {
	
	void Start () 
	{
		// Sets grounded before the first AI pass.
		ground_check();
		StartCoroutine(ms05_ai());
	}

	void Update()
	{
		ground_check();
		angry_check();
	}
	IEnumerator ms05_ai()
	{
		while(true)
		{
			// While the monster is hit or airborne it does nothing, and checks again next frame.
			if(!beatk && grounded)
			{
				mode_check();

				if(mode == 0)
				{
					Move(0);
					yield return new WaitForSeconds(think_time);
				}
				else if(mode == 1)
				{
					// A 1 in 150 chance of a jump on each chasing pass.
					int s_jump = Random.Range(0,150);
					if(s_jump == 0)
					{
						Jump();
						
					}
					float dist = transform.position.x - player.transform.position.x;
					// A dead zone of 0.1 on either side keeps the monster from jittering when it
					// stands on the player.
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
					if(!beatk)
					{
						anim.SetTrigger("msatk");
						// A small hop with the attack, then a one-second pause before the next
						// decision.
						ms_rigid.velocity = new Vector2(0, 1);
						yield return new WaitForSeconds(1);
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

	public override void OnTriggerStay2D(Collider2D who) // 몬스터와 부딪히는 물체가 body와 타격체일때 반응
	{
		if(who.tag == "body" && !PlayerCtrl.beatking && !IsDead) // body와 부딪혔을때 플레이어에게 be_atk함수를 보냄
		{
			int hurt = Random.Range(LowAttack, high_atk+1);
			// Sets debuff 9 again on every frame of contact, so its timer stays full.
			btn_uictrl.debuff_ctrl[9] = btn_uictrl.debuff_time;
			if(transform.position.x < player.transform.position.x) // 캐릭터가 왼쪽에서 몬스터랑 접촉
			{
				player.SendMessage("be_atk", new object[]{hurt, 1});
			}
			else // 캐릭터가 오른쪽에서 몬스터와 접촉
			{
				player.SendMessage("be_atk", new object[]{hurt, -1});
			}
		}
	}
}
