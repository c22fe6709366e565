/*
 * Runs the boss fight. boss_stage_ctrl calls go_ready, which shows the health UI and sets state 1;
 * readyed then unfreezes the player and starts the boss_ai coroutine. state is mirrored into the
 * Animator's act parameter and steers the AI: in state 2 the boss waits, chases the player for a
 * while, then picks an attack state from 3 to 8, whose prefabs are spawned by the public skill_
 * methods. Hits arrive through ApplyHitDamage, and show_hp updates the bar, switches to a faster
 * angry mode at a quarter of health and enters state 9 at zero, which ends the AI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class boss_ctrl : MonoBehaviour {
    public boss_stage_ctrl stage_mng;
    public Animator anim;
    public Rigidbody2D body_rigid;
    public GameObject hp_ui,hp_bar;
    public GameObject player;
    /// <summary>
    /// State codes here: 1 is set by go_ready, 2 is chasing, 3 to 8 are attacks from random_act,
    /// and 9 is dead.
    /// </summary>
    private int state;
    public int low_atk;
    public bool face_left = true;
    public float think_time = 1.0f,cd_time = 1.0f;
    private bool neerwall,neerground;
    public float speed = 0.035f,fly_speed = 0.020f;
    public int high_atk = 1;
    public int max_hp = 500;
    /// <summary>
    /// Static, so other scripts can read it; Start resets it to max_hp.
    /// </summary>
    public static int now_hp = 500;
    private bool is_angry;
    public GameObject particle_beatk;
    public GameObject hittext;
    public AudioSource beatk_sound;
    //此區為技能相關
    public GameObject[] tama;
    
    //技能發射點
    public Transform[] act3_tpoint;
    public Transform act4_tpoint;
    public Transform act5_tpoint;
    public Transform act6_tpoint;
    public Transform act7_tpoint;
    public Transform act8_tpoint;

    void Start () {
        now_hp = max_hp;
    }
    public void go_ready()
    {
        hp_ui.SetActive(true);
        change_state(1);
    }
    public void readyed()
    {
        stage_mng.player_freeze(false);
        change_state(2);
        show_hp();
        StartCoroutine(boss_ai());
    }
    IEnumerator boss_ai()
    {
        while (true)
        {
            // In any state other than 2 or 9 the loop only yields a frame and checks again; state
            // 9 ends the coroutine.
            if (state != 9)
            {
                if (state == 2)
                {
                    // After the cooldown it chases for think_time, counted down as 0.017 per frame
                    // rather than by real time.
                    yield return new WaitForSeconds(cd_time);
                    float act_time = think_time;
                    while (act_time > 0)
                    {
                        // Dead zones keep it still within 1.5 horizontally and 0.05 vertically; a
                        // dist_x of -3, with the player to the right, moves it right.
                        float dist_x = (this.transform.position.x - player.transform.position.x);
                        float dist_y = (this.transform.position.y - player.transform.position.y);
                        //左右移動
                        if (dist_x <= -1.5)
                        {
                            move(1);
                        }
                        else if (dist_x >= 1.5)
                        {
                            move(-1);
                        }
                        else
                        {
                            move(0);
                        }
                        //上下移動
                        if (dist_y <= -0.05)
                        {
                            fly(1);
                        }
                        else if (dist_y >= 0.05)
                        {
                            fly(-1);
                        }
                        else
                        {
                            fly(0);
                        }

                        act_time -= 0.017f;
                        yield return null;
                    }
                    yield return new WaitForSeconds(0.1f);
                    // The state can change during the waits above, for example to 9 on death, so
                    // an attack is chosen only while still chasing.
                    if (state != 2) continue;
                    int do_act = random_act();
                    switch (do_act)
                    {
                        case 3://火球
                            change_state(3);
                            break;
                        case 4://飛針
                            //隨機向玩家 ... 面向
                            if (player.transform.position.x > this.transform.position.x && face_left)
                            {
                                // Stepping once toward the player turns it to face them before a
                                // directed attack; the same check is used for acts 5, 6 and 8.
                                move(1);
                            }
                            if (player.transform.position.x < this.transform.position.x && !face_left)
                            {
                                move(-1);
                            }
                            change_state(4);
                            break;
                        case 5://飛標
                            //隨機向玩家 ... 面向
                            if (player.transform.position.x > this.transform.position.x && face_left)
                            {
                                move(1);
                            }
                            if (player.transform.position.x < this.transform.position.x && !face_left)
                            {
                                move(-1);
                            }
                            change_state(5);
                            break;
                        case 6://冰錐
                            //隨機向玩家 ... 面向
                            if (player.transform.position.x > this.transform.position.x && face_left)
                            {
                                move(1);
                            }
                            if (player.transform.position.x < this.transform.position.x && !face_left)
                            {
                                move(-1);
                            }
                            change_state(6);
                            break;
                        case 7://一閃
                            change_state(7);
                            break;
                        case 8://煙遁
                            //向玩家 ... 面向 => 走往反方向 => 走往天花板or地板
                            if (player.transform.position.x > this.transform.position.x && face_left)
                            {
                                move(1);
                            }
                            if (player.transform.position.x < this.transform.position.x && !face_left)
                            {
                                move(-1);
                            }
                            change_state(8);
                            // Smoke escape: 40 idle frames, then 80 frames walking away from the
                            // player, since dir_x is opposite to the new facing, unless a wall or
                            // death stops it.
                            int wait_frame = 120;
                            int dir_x = face_left ? 1 : -1;
                            body_rigid.velocity = new Vector2(0, 0);
                            
                            while (wait_frame > 0)
                            {
                                if (wait_frame <= 80 && !neerwall && state != 9)
                                {
                                    this.transform.Translate((dir_x) * speed*0.70f, 0.0f, 0.0f);
                                }
                                wait_frame -= 1;
                                yield return null;
                            }
                            int wait_frame2 = 120;
                            // Then 30 idle frames and 90 frames of flying: up if below world y 0,
                            // down otherwise.
                            int dir_y = ((this.transform.position.y < 0) ? 1 : -1);
                            body_rigid.velocity = new Vector2(0, 0);
                            while (wait_frame2 > 0)
                            {
                                if (wait_frame2 <= 90)
                                {
                                    fly(dir_y);
                                }
                                wait_frame2 -= 1;
                                yield return null;
                            }
                        // The escape leaves the state at 8, so the loop then idles until it
                        // changes.
                        break;
                        default:
                            Debug.Log("error,no act");
                            break;
                    }
                }
                yield return null;
            }
            else
            {
                break;//死了ＱＱ
            }
        }
    }
    //召喚神螺塵
    public void skill_kaminali()
    {
        // count is 2 or 3: two spawns use points 1 and 3, three use 0, 2 and 4, so act3_tpoint
        // needs five entries.
        int count = Random.Range(2,4);
        if(count == 2)
        {
            for(int i = 0; i < count; i++)
            {
                Instantiate(tama[0], act3_tpoint[1 + i*2].position, Quaternion.identity);
            }
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                Instantiate(tama[0], act3_tpoint[0 + i*2].position, Quaternion.identity);
            }
        }
    }
    //火遁：豪龍火之術
    public void skill_mahotama()
    {
        for(int i = 0; i < 3; i++)
        {
            GameObject sk = Instantiate(tama[1], act4_tpoint.position, Quaternion.identity) as GameObject;
            // Three projectiles fan out at -40, 0 and 40 degrees, each told the facing side as -1
            // or 1.
            sk.transform.eulerAngles = new Vector3(0.0f,0.0f,-40.0f + (i*40)); 
            if (face_left)
            {
                sk.GetComponent<boss_sk4>().set_lr(-1);
            }
            else
            {
                sk.GetComponent<boss_sk4>().set_lr(1);
            }
        }
    }
    //飛針
    public void skill_sword()
    {
        // The projectile gets -1 when the boss faces left and 1 otherwise, the same convention
        // skill_kemuri and skill_mahotama use.
        GameObject sk = Instantiate(tama[2], act5_tpoint.position, Quaternion.identity) as GameObject;
        if (face_left)
        {
            sk.GetComponent<boss_sk5>().set_lr(-1);
        }
        else
        {
            sk.GetComponent<boss_sk5>().set_lr(1);
        }
    }
    //霧隱之術：一百十八號苦無
    public void skill_kemuri()
    {
        GameObject sk = Instantiate(tama[3], act6_tpoint.position, Quaternion.identity) as GameObject;
        if (face_left)
        {
            sk.GetComponent<boss_sk6>().set_lr(-1);
        }
        else
        {
            sk.GetComponent<boss_sk6>().set_lr(1);
        }
    }
    //風遁：螺旋丸
    public void skill_mahoboru()
    {
        GameObject sk = Instantiate(tama[4], act7_tpoint.position, Quaternion.identity) as GameObject;
        // x is a random sideways force from -150 to 150, paired with a fixed upward push of 350.
        int x = Random.Range(-150, 151);
        sk.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, 350.0f));
    }
    //瞬身之術
    public void skill_beam()
    {
        GameObject sk = Instantiate(tama[5], act8_tpoint.position, Quaternion.identity) as GameObject;//生成一閃
        if (!face_left)
        {
            sk.GetComponent<boss_sk8>().set_lr(1);//實際面朝左 or 面朝右
        }
    }
    //移動
    private void move(int x)
    {
        if (state != 9)
        {
            // Normally moves by Translate; while touching an mswall trigger it sets velocity
            // instead, at speed times 5.
            if (!neerwall)
            {
                this.transform.Translate(x * speed, 0.0f, 0.0f);
            }
            else
            {
                body_rigid.velocity = new Vector2((x * speed) * 5, body_rigid.velocity.y);
            }
            if (x > 0 && face_left)
            {
                flip();
            }
            else if (x < 0 && !face_left)
            {
                flip();
            }
        }
            
    }
    //上下
    private void fly(int y)
    {
        // Same pattern vertically: near an msground trigger, a velocity of fly_speed times 10
        // replaces Translate.
        if (state != 9)
        {
            if (!neerground)
            {
                this.transform.Translate(0.0f, y * fly_speed, 0.0f);
            }
            else
            {
                body_rigid.velocity = new Vector2(body_rigid.velocity.x, (y * fly_speed) * 10);
            }
        }
    }
    //改變狀態
    public void change_state(int num)
    {
        state = num;
        anim.SetInteger("act", state);
    }
    //機率 隨便設定
    private int random_act()
    {
        int act = 3;
        if (is_angry)
        {
            // Range excludes the upper bound: 3 to 8 when angry, 3 to 6 otherwise, so acts 7 and 8
            // appear only after the angry threshold.
            act = Random.Range(3, 9);
        }
        else
        {
            act = Random.Range(3, 7);
        }
        return act;
    }
    //碰戰鬥體 造成傷害
    private void OnTriggerStay2D(Collider2D who)
    {
        if (who.tag == "body"&& !PlayerCtrl.beatking && state != 9)
        {
            // Contact damage is rolled from low_atk to high_atk inclusive, and PlayerCtrl.beatking
            // stops it landing again until the player's invulnerability ends. Side 1 knocks the
            // player right when the boss is to their left.
            int hurt = Random.Range(low_atk, high_atk + 1);
            if(this.transform.position.x < player.transform.position.x)
            {
                player.SendMessage("be_atk", new object[] { hurt, 1 });
            }
            else
            {
                player.SendMessage("be_atk", new object[] { hurt, -1 });
            }
        }
    }
    //受攻擊
    public void ApplyHitDamage(object[] deta)
    {
        // deta carries an int damage first; hits after death are ignored.
        if (state != 9)
        {
            int hurt = (int)deta[0];
            now_hp -= hurt;
            beatk_sound.Play();
            Instantiate(particle_beatk, this.transform.position, Quaternion.identity);
            ebuff_check();
            show_hittext(hurt, 1);
            show_hp();
        }
        
    }
    //顯示血量
    private void show_hp()
    {
        if (now_hp <= 0)
        {
            now_hp = 0;
            // Health is clamped at zero, and state 9 stops movement, contact damage and further
            // hits and ends boss_ai.
            change_state(9);
        }
        if (!is_angry)
        {
            // Becomes angry once, at a quarter of max_hp or less by integer division (500 gives
            // 125): the cooldown halves and both speeds rise by a fifth.
            if (now_hp <= max_hp / 4)
            {
                is_angry = true;
                cd_time *= 0.5f;
                speed *= 1.2f;
                fly_speed *= 1.2f;
            }
        }
        // The float cast makes 250 of 500 scale the bar to 0.5 instead of 0 from integer division.
        hp_bar.GetComponent<RectTransform>().localScale = new Vector3((float)now_hp / max_hp, 1, 1);
    }
    public void dieing()
    {
        // Zeroing velocity keeps the body where it was when the death animation starts.
        anim.SetBool("is_die", true);
        body_rigid.velocity = new Vector2(0, 0);
    }
    public void died()
    {
        // Hands the ending over to boss_stage_ctrl's clear sequence.
        stage_mng.stage_clear();
    }
    //大字報
    private void show_hittext(int hurt, int c)
    {
        // Boss numbers spawn 1.2 above its centre, in colour index 1.
        Vector3 posi = this.gameObject.transform.position + new Vector3(0.0f, 1.2f, 0.0f);
        GameObject t = Instantiate(hittext, posi, Quaternion.identity) as GameObject;
        t.GetComponent<be_hit_text>().set_text_info(hurt, c);
    }
    //吸血 hmp ctrl
    private void ebuff_check()
    {
        // With equipbuff[7], each hit on the boss gives the player 2 mana.
        if (btn_uictrl.equipbuff[7])
        {
            HpMpController.nowmp += 2;
        }
    }
    void flip()
    {
        face_left = !face_left;
        Vector3 theScale = this.transform.localScale;
        theScale.x *= -1;
        this.transform.localScale = theScale;
    }
    void OnTriggerEnter2D(Collider2D who)
    {
        // mswall and msground triggers make move and fly push the rigidbody instead of
        // translating.
        if(who.tag == "mswall")
        {
            neerwall = true;
        }
        if(who.tag == "msground")
        {
            neerground = true;
        }
    }
    void OnTriggerExit2D(Collider2D who)
    {
        if (who.tag == "mswall")
        {
            neerwall = false;
        }
        if (who.tag == "msground")
        {
            neerground = false;
        }
    }
}
