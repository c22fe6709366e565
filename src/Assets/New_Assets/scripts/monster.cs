using UnityEngine;
using System.Collections;

public class monster : MonoBehaviour {

	protected const float add_angry_time = 30; // character를 보고 화가 나는 시간

	public int area;

	public float jump_high = 1;
	public float speed = 1;
	public float think_time = 0.1f;
	public int Hp;
	protected int MaxHp = 1;
	public int high_atk;
	public int LowAttack;

	protected float life_time = 36; // 캐릭터에게서 너무 멀어졌을때 사라지는 시간

	public GameObject hittext;
	public GameObject hppic;

	protected Animator anim;
	protected GameObject player;

	// 이동 관련
	protected Rigidbody2D ms_rigid;
	protected Transform LeftSeePoint;
	protected Transform RightSeePoint;
	protected Transform l_point;
	protected Transform r_point;
	public bool face_left;
	protected bool grounded;

	// 모드
	protected int mode;
	// AI에서 쓰는 모드
	// 0 평소
	// 1 추격

	// 몬스터 상태
	protected bool IsDead;
	protected bool beatk;

	//화나는 시간
	protected float angry_time;
	protected bool angry;

	// 무언가를 떨어뜨리는 아이템들
	public GameObject[] drop_item;

	// wall 있는가?
	protected bool neerwall;

	protected bool JumpRequested;

	// 이펙트들
	public GameObject particle_beatk;

	public AudioSource beatk_sound;

	public void Awake()
	{
		anim = GetComponent<Animator>();
		ms_rigid = gameObject.GetComponent<Rigidbody2D>();
		player = GameObject.FindGameObjectWithTag("Player");
		beatk_sound = GameObject.FindGameObjectWithTag("sound_m_beatk").GetComponent<AudioSource>();
		l_point = transform.Find("l_point");
		r_point = transform.Find("r_point");
		LeftSeePoint = transform.Find("l_see");
		RightSeePoint = transform.Find("r_see");
		// The inspector Hp becomes the full-health value used to scale the hp bar.
		MaxHp = Hp;
		StartCoroutine(life_check());
	}

	public IEnumerator life_check() // 몬스터의 수명을 관리하는 함수
	{
		float distance = 0;
		
		while(true)
		{
			distance = Vector3.Distance(transform.position, player.transform.position) ; // 캐릭터와 몬스터 사이 거리를 재고
			if(distance > 10) // 그 거리가 10 이상이면
			{
				if(life_time > 0) // life_time이 0이되기 전까지는 매프레임마다 0.01씩 깎이고
				{
					// Counted per frame, not per second: 36 / 0.01 = 3600 frames beyond 10 units,
					// about 60 s at 60 fps.
					life_time -= 0.01f;
				}
				else // life_time이 0이되면 몬스터 제거
				{
					break;
				}
			}
			else
			{
				life_time = 36; // 10이하로 캐릭터와 가까우면 life_time을 36으로 초기화
			}
			yield return null;
		}
		
		
		// Removal goes through ms_delete so the spawner's count for this area drops.
		ms_delete();
		
	}


	public void change_area(int a_num)
	{
		area = a_num;
	}

	public void angry_check()
	{
		if(angry_time > 0)
		{
			angry = true;
			// Counts down in seconds, so this has to be called every frame to expire on time.
			angry_time -= Time.deltaTime;
		}
		else
		{
			angry = false;
		}
	}

	public void ground_check() // 이동과 관련된 함수
	{
		grounded = Physics2D.OverlapArea(l_point.position, r_point.position, LayerMask.GetMask("msground"));
		anim.SetBool("atground", grounded);
	}
	
	public void Jump() // 몬스터가 땅에 붙어있을 때 jump명령이오면 점프가 되게함
	{
		if(grounded && !beatk && !IsDead)
		{
			JumpRequested = true;
		}
	}
	
	public void FixedUpdate()
	{
		if(JumpRequested)
		{
			// Applied once per request in the physics step; jump_high sets the force.
			ms_rigid.AddForce(new Vector2(0,jump_high));
			JumpRequested = false;
		}
	}
	
	public void Move(int x) // 몬스터가 움직일수 있게해주는 함수
	{
		if(!beatk && !IsDead)
		{
			if(!neerwall)
			{
				// Translate moves x*speed per call with no deltaTime scaling; near an mswall,
				// velocity is set instead, at five times speed, keeping vertical velocity.
				transform.Translate(x*speed, 0, 0);
			}
			else
			{
				ms_rigid.velocity = new Vector2(x*speed*5, ms_rigid.velocity.y);
			}
			anim.SetFloat("m_speed", Mathf.Abs(x));
			// x of 0 never flips.
			if((x > 0 && face_left) || (x < 0 && !face_left))
			{
				Flip();
			}
		}
	}
	
	public void Flip() // 몬스터 좌우 반전하는 함수
	{
		face_left = !face_left;
		Vector3 scale = transform.localScale;
		scale.x = scale.x * -1;
		transform.localScale = scale;
		// The hp bar's scale and position are negated again so it keeps its world orientation and
		// side after the parent flips.
		hppic.transform.localScale = new Vector3(-hppic.transform.localScale.x, hppic.transform.localScale.y, hppic.transform.localScale.z);
		hppic.transform.localPosition = new Vector3(-hppic.transform.localPosition.x, hppic.transform.localPosition.y, hppic.transform.localPosition.z);
	}

	public void die_check()
	{
		// The IsDead guard makes item drops and the death trigger happen only once.
		if(Hp <= 0 && !IsDead) // 몬스터 체력 hp가 0이되면
		{
			IsDead = true; // die변수를 true로 만들어주고
			itemdrop(); // 몬스터가 가지고 있는 아이템을 떨어뜨리고
			anim.SetTrigger("msdie"); // 몬스터의 죽는 애니메이션을 실행시킴
		}
	}

	public void itemdrop()
	{
		for(int i =0; i < drop_item.Length; i++)
		{
			int ino = drop_item[i].GetComponent<itemdeta>().mitemno;

			int a = 1;
			if(ino == 0) // 드롭 아이템이 돈일때
			{
				// Integer Random.Range excludes the max: money drops 1 in 50, items 15 and 16 drop
				// 1 in 4, others 1 in 2.
				a = Random.Range(0,50);
			}
			else if(ino == 15 || ino == 16) // 드롭 아이템이 방어구인 경우
			{
				a = Random.Range(0,4);
			}
			else // 그외 아이템인 경우
			{
				a = Random.Range(0,2);
			}
			
			
			if(a == 0)
			{
				// x is -1, 0 or 1, giving a sideways push of -5, 0 or 5.
				int x = Random.Range(-1, 2);
				GameObject titem = Instantiate(drop_item[i], transform.position, Quaternion.identity) as GameObject;
				titem.GetComponent<Rigidbody2D>().AddForce(new Vector2(x*5, 50));
			}
		}
	}


	public void ms_delete() // 몬스터 제거함수
	{
		// area must be a valid index into now_m; it keeps the inspector value unless change_area
		// sets it.
		make_monster_ctrl.now_m[area]--;
		Destroy(gameObject);
	}


	public void ApplyHitDamage(object[] deta) // 몬스터가 캐릭터의 공격에 맞았을때 실행되는 함수
	{
		if(!IsDead) 
		{
			anim.SetFloat("m_speed", 0);
			// 몬스터 화나게 만드는 시간 초기화
			angry_time = add_angry_time;

			// deta is expected as damage, knockback power, direction sign; other types fail the
			// casts.
			int hurt = (int)deta[0];
			int t_power = (int)deta[1];
			int c = (int)deta[2];
			Hp -= hurt;
			beatk_sound.Play();
			Instantiate(particle_beatk, transform.position, Quaternion.identity);
			if(Hp > 0)
			{
				// Started by name so it can be stopped by name; restarting resets an ongoing
				// knockback.
				StopCoroutine("be_hit_fly");
				StartCoroutine("be_hit_fly", t_power*c);
			}
			else
			{
				hppic.SetActive(false);
			}
			show_hittext(hurt, 1);
			ebuff_check();
			die_check();
		}
	}

	public void ebuff_check()
	{
		if(btn_uictrl.equipbuff[7])
		{
			HpMpController.nowmp+=2;
		}
	}


	public void show_hittext(int hurt, int c) // 텍스트 보여주는 함수
	{
		hppic.GetComponent<SpriteRenderer>().enabled = true;
		// Length is Hp/MaxHp with the sign of the current x scale kept, e.g. 30/120 while flipped
		// gives -0.25.
		hppic.transform.localScale = new Vector3( (float)Hp/MaxHp*(hppic.transform.localScale.x/Mathf.Abs(hppic.transform.localScale.x)) , 1, 1);
		Vector3 po = gameObject.transform.position + new Vector3(0, 0.5f, 0);

		GameObject t_hittext = Instantiate(hittext, po, Quaternion.identity) as GameObject;
		t_hittext.GetComponent<be_hit_text>().set_text_info(hurt, c);
	}

	public IEnumerator be_hit_fly(int t_power) // 몬스터가 맞았을때 이펙트를 걸리는 시간만큼 진행시키는 함수
	{
		float p = 1;
		if(Mathf.Abs(t_power) <= 1)
		{
			// Weak hits with |t_power| <= 1 knock back at 70%.
			p = 0.7f;
		}
		beatk = true;
		anim.SetBool("behit", true);
		ms_rigid.velocity = new Vector2(0,0);
		if(ms_rigid.gravityScale == 0) // 중력영향을 받지 않는 펄럭이의 경우
		{
			float ftime = 1;
			// 10 frames of t_power*p/20 each, for a total shift of t_power*p/2.
			while(ftime > 0)
			{
				ftime-= 0.1f;
				transform.Translate(t_power*p/20,0, 0);
				yield return null;
			}
		}
		else // 중력의 영향을 받는 몹들의 경우
		{
			// Upward force is 1.7 times the horizontal one, e.g. t_power 3 gives (180, 306).
			ms_rigid.AddForce(new Vector2(t_power*p*60, Mathf.Abs(t_power*p)*60*1.7f)); // 몬스터를 뒤로 날림
			// Waiting first lets the monster leave the ground; otherwise grounded would still be
			// true and the hit would end at once.
			yield return new WaitForSeconds(0.3f);
			while(!grounded)
			{
				yield return null;
			}
		}
		beatk = false;
		anim.SetBool("behit", false);
	}

	public virtual void OnTriggerStay2D(Collider2D who) // 몬스터와 부딪히는 물체가 body와 타격체일때 반응
	{
		if(who.tag == "body" && !PlayerCtrl.beatking && !IsDead) // body와 부딪혔을때 플레이어에게 be_atk함수를 보냄
		{
			// The int max is exclusive, so +1 includes high_atk.
			int hurt = Random.Range(LowAttack, high_atk+1);
			// The sign sent pushes the player away from the monster's side.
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

	public void OnTriggerEnter2D(Collider2D who) // 몬스터와 mswall이 부딪히는 경우를 체킹
	{
		if(who.tag == "mswall")
		{
			neerwall = true;
		}
	}

	public void OnTriggerExit2D(Collider2D who) // 몬스터와 mswall이 떨어진 경우
	{
		if(who.tag == "mswall")
		{
			neerwall = false;
		}
	}
}
