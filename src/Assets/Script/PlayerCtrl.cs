/*
 * Drives the player each frame in a fixed order: quick-slot keys, the death check, the weapon and
 * ground check, and the attack-state check. Walking, jumping, attacking and potions follow while
 * alive and not locked, and cooldowns run last. Static fields such as start_point, nowweapon,
 * beatking and playerdie outlive scene loads and are shared: other scripts read beatking or set
 * act_lock and start_point. Hits arrive as the be_atk message, buffs come from btn_uictrl and
 * health from HpMpController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCtrl : MonoBehaviour {
    /// <summary>
    /// Static index into start_point_list read in Awake, so a value set before a scene load picks
    /// the spawn point there.
    /// </summary>
    public static int start_point = 0;
    public Transform[] start_point_list;
    public bool act_lock = false;
    public bool face_left = false;
    public GameObject[] wplist;
    public GameObject mark;
    public GameObject hittext;
    public GameObject[] mpoint;
    public GameObject  bagui, sysui, msui;

    public GameObject loadscene_ctrl;

    public static GameObject nowweapon;
    public static int nowwpnum;
    /// <summary>
    /// Weapon the animator and sprite were last set up for; gcheck compares it with nowweapon to
    /// spot a change.
    /// </summary>
    private GameObject nowwpani;
    public static float w_speed = 0.025f;
    public float jumphigh = 10f;
    public static bool[] usefast = new bool[4];
    private bool grounded ,mground;
    private bool atking;
    public float atkcd = 1.0f;
    public float max_beatkcd = 0.5f;
    private Animator wanim;
    private GameObject body;
    private SpriteRenderer player_pic;
    private Transform Rgcheckpoint;
    private Transform Lgcheckpoint;
    private Rigidbody2D my_rigid;
    private bool dmgflying;
    private bool touch_wall;
    private Vector3[] mpoint_trans = new Vector3[4];
    public static bool beatking = false;
    private float acd = 1.0f, beatk_cd = 0.5f;
    private float dmg_fly = 70.0f;

    //ten_deb
    public static bool playerdie = false;
    private int deb9r;
    //加走速
    public static float ad = 0f;

    //二段跳
    private bool two_jump;
    //音效
    public AudioSource hpwater_sound;
    public AudioSource p_die;
    public AudioSource bgm;

	// Use this for initialization
	void Awake () {
        body = GameObject.Find("body");
        player_pic = body.GetComponent<SpriteRenderer>();
        my_rigid = GetComponent<Rigidbody2D>();
        Rgcheckpoint = this.transform.Find("Rgroundcheck");
        Lgcheckpoint = this.transform.Find("Lgroundcheck");
        // Caches the four marker positions, so mpoint needs at least four entries.
        for (int i = 0; i < 4; i++)
        {
            mpoint_trans[i] = mpoint[i].transform.position;
        }
        go_start_point();
    }
	
	// Update is called once per frame
	void Update () {
        fastclick();//快捷道具的選擇

        diecheck();

        gcheck();//地面 兵器狀態 檢查

        atkcheck();//攻擊中 or 冷卻時間 檢查

        //玩家未死的狀態下 ，wasd隊員控制 跳躍攻擊允許 補血允許
        if (!playerdie)
        {
            wasd();
            if (!act_lock)
            {
                jump();
                atk();
            }
            hpwater();
        }
        //各種技能cd
        cd();
	}
    //起始點
    private void go_start_point()
    {
        this.gameObject.transform.position = start_point_list[start_point].position;
    }
    //武器prefab改變
    private void wpchange(int wpno)
    {
        nowwpani = nowweapon;
        // wpno is one-based, so item 1 is wplist[0]; the animator and sprite are taken from that
        // weapon, and its alpha is reset to full in case a hit flash left it at 0.7.
        wanim = wplist[wpno-1].GetComponent<Animator>();
        player_pic = wplist[wpno - 1].GetComponent<SpriteRenderer>();
        player_pic.color = new Color(player_pic.color.r, player_pic.color.g, player_pic.color.b, 1.0f);
        for(int i = 0; i < wplist.Length; i++)
        {
            if (wplist[i] != wplist[wpno-1])
            {
                wplist[i].SetActive(false);
            }
            else
            {
                wplist[i].SetActive(true);
            }
        }
    }
    //地板檢查
    private void gcheck()
    {
        if(nowwpani != nowweapon && !playerdie)
        {
            wpchange(nowweapon.GetComponent<itemdeta>().witemno);
        }

        // Grounded when any ground-layer collider overlaps the box between the two foot points.
        mground = Physics2D.OverlapArea(Lgcheckpoint.position, Rgcheckpoint.position, 1 << LayerMask.NameToLayer("ground"));
        grounded = mground;
        wanim.SetBool("p_jumping", !grounded);
        //抵達地面 回復的二段跳能力
        if (btn_uictrl.equipbuff[9])
        {
            if (grounded) {
                two_jump = true;
            } 
        }
    }
    //攻擊檢查
    private void atkcheck()
    {
        // Read from the animator's layer 0 state, so attacking lasts while atk or jatk plays and
        // blocks walking and jumping for that time.
        if (wanim.GetCurrentAnimatorStateInfo(0).IsName("atk") || wanim.GetCurrentAnimatorStateInfo(0).IsName("jatk"))
        {
            atking = true;
        }
        else
        {
            atking = false;
        }
    }
    //死亡檢查
    private void diecheck()
    {
        // Runs only on a frame where health is exactly 0 and the flag is still clear, so the death
        // sequence starts once.
        if (HpMpController.nowhp == 0 && !playerdie)
        {
            if (btn_uictrl.equipbuff[2])
            {
                // Integer Random.Range excludes its top, giving 1 to 8, so equipbuff[2] revives at
                // full health one time in eight.
                int rdie = Random.Range(1, 9);
                if(rdie == 1)
                {
                    HpMpController.nowhp = Mathf.RoundToInt(HpMpController.maxhp);
                    return;
                }
            }
            playerdie = true;
            bgm.Stop();
            p_die.Play();
            wanim.SetTrigger("p_die");
            StartCoroutine(reload_scene());
        }
        else if (HpMpController.nowhp > 0 && playerdie)
        {
            // Health above zero again clears the flag so controls return.
            playerdie = false;
        }
    }
    //位移 & 轉身 & 走路速度調整
    private void wasd()
    {
        //走路速度 = 基本走速 + 額外走速(裝備加成) * debuff造成的衰退倍率
        w_speed = (0.03f + btn_uictrl.speedBonus) * btn_uictrl.slowFactor;
        wanim.SetFloat("runspeed", w_speed + 0.5f);
        ad = Input.GetAxis("Horizontal");
        //west_debuff
        if (!btn_uictrl.curseActive)
        {
            // While the curse is off, a side is rerolled every frame; once it is on, the last roll
            // stays, forcing a steady walk one way.
            deb9r = Random.Range(0, 2);
        }
        else
        {
            ad = deb9r > 0 ? 1f : -1f;
        }
        //east_debuff
        ad = ad * btn_uictrl.moveDirection;
        //攻擊中 or 冷卻時間 or 被打中 or 衝刺使混亂者大師暫停 => 停止移動
        if (atking || dmgflying || btn_uictrl.fearActive || act_lock)
        {
            ad = 0;
        }

        wanim.SetFloat("p_speed" , Mathf.Abs(ad));
        
        if (touch_wall)  {
            // Against a wall, movement goes through rigidbody velocity rather than Translate; the
            // step is scaled by 40, so w_speed 0.03 at full input sets 1.2.
            my_rigid.velocity = new Vector2((ad * w_speed) * 40, my_rigid.velocity.y);
        } else {
            this.transform.Translate(ad* w_speed, 0, 0);
        }

        if (ad>0 && face_left){
            flip();
        }else if(ad<0 && !face_left){
            flip();
        }
    }
    //轉身
    private void flip(){
        face_left = !face_left;
        Vector3 theScale = this.transform.localScale;
        theScale.x *= -1;
        this.transform.localScale = theScale;
    }
    //跳躍
    private void jump(){
        bool can_jump = false;
        if (grounded)
        {
            can_jump = true;
        }
        else
        {
            //二段跳
            if (two_jump && !grounded && btn_uictrl.equipbuff[9])
            {
                can_jump = true;
            }
        }
        
        //space鍵 & 地板 & 沒攻擊沒受創狀態 & 不處於寸步難行的Debuff中
        if (Input.GetButtonDown("Jump") && can_jump && !atking && !dmgflying && !btn_uictrl.fractureActive){
            //the two_jump
            if(!grounded && two_jump) { two_jump = false; }

            // Zeroing velocity first gives every jump the same lift, whatever the fall speed.
            my_rigid.velocity = new Vector2(0, 0);
            my_rigid.AddForce(new Vector2(0, jumphigh * btn_uictrl.jumpMultiplier));
        }
    }
    //攻擊
    private void atk(){
        //右鍵 & 攻擊推cd  E/F12裝備 & 背包介面未開啟
        if (Input.GetButtonDown("atk") && acd <= 0.0f && !btn_uictrl.paralysisActive && !bagui.activeSelf && !sysui.activeSelf && !msui.activeSelf){
                // Ground state picks p_atk or the air attack p_jatk; acd then blocks attacks until
                // cd counts it down.
                if (grounded) {
                    wanim.SetTrigger("p_atk");
                } else {
                    wanim.SetTrigger("p_jatk");
                }
                acd = atkcd;
        }
    }
    //快捷物品欄
    private void fastclick()
    {
        // A key selects its slot only if the matching bag cell, 39 to 42, holds an item.
        if (Input.GetButtonDown("one") && btn_uictrl.mybag[39] != null)
        {
            for(int i = 0; i < 4; i++)
            {
                usefast[i] = false;
            }
            usefast[0] = true;
        }
        if (Input.GetButtonDown("two") && btn_uictrl.mybag[40] != null)
        {
            for (int i = 0; i < 4; i++)
            {
                usefast[i] = false;
            }
            usefast[1] = true;
        }
        if (Input.GetButtonDown("three") && btn_uictrl.mybag[41] != null)
        {
            for (int i = 0; i < 4; i++)
            {
                usefast[i] = false;
            }
            usefast[2] = true;
        }
        if (Input.GetButtonDown("four") && btn_uictrl.mybag[42] != null)
        {
            for (int i = 0; i < 4; i++)
            {
                usefast[i] = false;
            }
            usefast[3] = true;
        }

        // Reapplied every frame, so nowweapon follows whatever sits in the selected cell; with no
        // slot selected it is left unchanged.
        for (int i = 0; i < 4; i++)
        {
            if (usefast[i])
            {
                nowweapon = btn_uictrl.mybag[39+i];
                nowwpnum = 39+i;
                mark.transform.position = mpoint_trans[i];
            }
        }
    }
    //吃血瓶
    private void hpwater()
    {
        // A potion is used up even at 0 health, which heals nothing and shows 0.
        if (Input.GetButtonDown("usehppo") && btn_uictrl.nowhppo > 0)
        {
            hpwater_sound.Play();
            int show = 0;
            btn_uictrl.nowhppo--;
            if (HpMpController.nowhp > 0)
            {
                // Heals a quarter of max health and trims show to the real gain: max 100 and
                // health 90 give 115, and as 115 - 25 is not 100, show becomes 10 and health 100;
                // at full health 125 - 25 equals 100, so show is 0.
                show = Mathf.RoundToInt((HpMpController.maxhp / 4f));
                HpMpController.nowhp += Mathf.RoundToInt((HpMpController.maxhp / 4f));
                if(HpMpController.nowhp >= HpMpController.maxhp)
                {
                    if(HpMpController.nowhp - show == HpMpController.maxhp)
                    {
                        show = 0;
                    }
                    else
                    {
                        show -= (HpMpController.nowhp - HpMpController.maxhp);
                    }
                    HpMpController.nowhp = HpMpController.maxhp;
                }
            }
            show_hittext(show, 2);
        }
    }
    //碰到牆
    void OnCollisionEnter2D(Collision2D coll){
        if(coll.gameObject.tag == "wall")
        {
            touch_wall = true;
        }
    }
    void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "wall")
        {
            touch_wall = false;
        }
    }
    //gameover
    IEnumerator reload_scene()
    {
        // After three seconds, the respawn point follows the loaded scene index: scene 1 gives 0,
        // scene 5 gives 2, and any other scene n gives n - 2, so scene 3 gives 1; then scene 1 is
        // loaded.
        yield return new WaitForSeconds(3.0f);
        int mainscene = 1;
        if(Application.loadedLevel == 1)
        {
            start_point = 0;
        }
        else if(Application.loadedLevel == 5)
        {
            start_point = 2;
        }
        else
        {
            start_point = Application.loadedLevel - 2;
        }
        loadscene_ctrl.SendMessage("load_scene", mainscene);
    }
    //受創
    private void be_atk(object[] deta){
        // deta is { int damage, int side }, with side 1 or -1 as boss_ctrl sends it; while
        // beatking is set, further hits are ignored.
        if (!beatking && !playerdie) {
            beatking = true;
            beatk_cd = max_beatkcd;
            //要造成的傷害
            int hurt = (int)deta[0];
            int lr = (int)deta[1];
            StartCoroutine(be_hit_flash());
            StartCoroutine(be_hit_fly(lr));
            //攻擊者 為FH 執黑棋 => 減1/2傷害
            if (btn_uictrl.equipbuff[14])
            {
                // With equipbuff[14], damage halves only below a fifth of max health; hurt / 2 is
                // integer division, so 7 becomes 3.
                if (HpMpController.nowhp < (HpMpController.maxhp / 5))
                {
                    hurt = Mathf.RoundToInt(hurt / 2);
                }
            }
            HpMpController.nowhp -= hurt;
            show_hittext(hurt, 0);
        }
    }
    private void show_hittext(int hurt, int c)
    {
        // Spawns the number 0.7 above the player; colour index 0 marks damage and 2 marks healing.
        Vector3 posi = this.gameObject.transform.position + new Vector3(0.0f,0.7f,0.0f);
        GameObject t = Instantiate(hittext, posi, Quaternion.identity) as GameObject;
        t.GetComponent<be_hit_text>().set_text_info(hurt, c);
    }
    //dmg 飛行
    IEnumerator be_hit_fly(int lr)
    {
        // dmgflying blocks walking and jumping; the knockback is 70 sideways toward lr and 105 up.
        dmgflying = true;
        my_rigid.velocity = new Vector2(0, 0);
        my_rigid.AddForce(new Vector2(dmg_fly * lr, dmg_fly * 1.5f));
        // Waits for the player to leave the ground, then to land, before releasing control.
        while (grounded)
        {
            yield return null;
        }
        while (!grounded)
        {
            yield return null;
        }
        dmgflying = false;
    }
    //dmg flash effect
    IEnumerator be_hit_flash()
    {
        float range = 0.07f;
        // Blinks in 0.07 s steps: with beatk_cd 0.5, c_point starts at 0.43 and alpha flips
        // between 1 and 0.7 each time beatk_cd passes it, at about 0.43, 0.36 and so on down to
        // 0.08.
        float c_point = beatk_cd - range;
        while(beatking && c_point > range)
        {
            if(beatk_cd < c_point)
            {
                if (player_pic.color.a < 1.0f)
                {
                    player_pic.color = new Color(player_pic.color.r, player_pic.color.g, player_pic.color.b, 1.0f);
                }
                else
                {
                    player_pic.color = new Color(player_pic.color.r, player_pic.color.g, player_pic.color.b, 0.7f);
                }
                
                c_point -= range;
            }
            yield return null;
        }
        player_pic.color = new Color(player_pic.color.r, player_pic.color.g, player_pic.color.b, 1.0f);
    }
    //cd cd cd
    private void cd(){
        if (acd > 0){
            acd -= Time.deltaTime;
        }
        if (beatk_cd > 0) {
            // beatking clears on the frame after beatk_cd reaches zero or below.
            beatk_cd -= Time.deltaTime;
        } else {
            beatking = false;
        }
    }
}
