using UnityEngine;
using System.Collections;

public class JumpingMonster : monster {
	
	void Start () 
	{
		ground_check();
		StartCoroutine(ms03_ai());
	}
	void Update()
	{
		ground_check(); // anim.setbool을 통해 땅에 붙어있는지 체크
	}
	IEnumerator ms03_ai()
	{
		while(true)
		{
			
			if(!beatk)
			{
				if(grounded)
				{
					mode_check();
					if(mode == 0)
					{
						
						yield return new WaitForSeconds(think_time);
						
					}
					else
					{

						// Turn toward the player before attacking so the attack starts facing
						// them.
						if((player.transform.position.x > transform.position.x && face_left) || (player.transform.position.x < transform.position.x && !face_left))
						{
							Flip();
						}
							// Jump only sets a request, and only while grounded, not being hit and
							// alive; the force is applied in FixedUpdate.
							ms03_atk();
						// A fixed 3-second pause between attacks; think_time applies only when no
						// player is in the see area.
						yield return new WaitForSeconds(3);
					}
				}
			}
			// Yield every pass so the loop never spins within one frame while airborne or being
			// hit.
			yield return null;
			
		}
	}
	
	void ms03_atk()
	{
		if(!IsDead)
		{
			anim.SetTrigger("msatk");
			Jump();
		}
	}

	void atkfly()
	{
		ms_rigid.velocity = new Vector2(0,0);

		if(face_left)
		{
			ms_rigid.AddForce(new Vector2(-speed*1000,0));
		}
		else
		{
			ms_rigid.AddForce(new Vector2(speed*1000,0));
		}
	}

	void mode_check() // 몬스터의 플레이어에 대한 기분에 대한 mode check
	{
		if(Physics2D.OverlapArea(LeftSeePoint.position, RightSeePoint.position, LayerMask.GetMask("player")))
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
			// Unlike the base version, each contact frame also refills debuff slot 3 to its full
			// time.
			btn_uictrl.debuff_ctrl[3] = btn_uictrl.debuff_time;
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
