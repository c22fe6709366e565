/*
 * Runs the boss room. The fight starts the first time the player passes battle_point on x, which
 * readies the boss and locks player actions until boss_ctrl releases them. stage_clear swaps the
 * music, plays the clear_bg animation, then shows all_ctext page by page through btn_clear_read,
 * and finally sets start_point 2 and loads scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class boss_stage_ctrl : MonoBehaviour {
    public GameObject load_ctrl;
    public GameObject player, boss;
    public Transform battle_point;
    private bool is_start;
    public GameObject clear_bg;
    public Text clear_text;
    public string[] all_ctext;
    public GameObject tip;
    private int read;
    public AudioSource bgm, clear;
    void Update()
    {
        start_battle_check();
    }
    //檢查戰鬥開始
    private void start_battle_check()
    {
        if (!is_start)
        {
            if (player.transform.position.x > battle_point.position.x)
            {
                is_start = true;
                boss.GetComponent<boss_ctrl>().go_ready();
                player_freeze(true);
            }
        }
    }
    //玩家控制鎖定狀態
    public void player_freeze(bool is_stop)
    {
        player.GetComponent<PlayerCtrl>().act_lock = is_stop;
    }
    //挑戰成功
    public void stage_clear()
    {
        StartCoroutine(clear_anim());
    }
    IEnumerator clear_anim()
    {
        //Boss逝 額外動畫
        yield return new WaitForSeconds(2.0f);
        bgm.Stop();
        clear.Play();
        clear_bg.SetActive(true);
        Animator c_anim = clear_bg.GetComponent<Animator>();
        // Waits until clear_bg's Animator has been disabled, which marks the end of its animation.
        while (c_anim.enabled)
        {
            yield return null;
        }
        player_freeze(true);
        yield return new WaitForSeconds(1.0f);
        clear_bg.GetComponent<Image>().raycastTarget = true;
        tip.SetActive(true);
        read = 0;
        // The first page also shows the total play time and a verdict, and literal \n sequences in
        // the text become real line breaks.
        clear_text.text = all_ctext[read].Replace(@"\n", "\n") + "\n總花費時間是:" + time_counter.time_change() + "\n" + time_judge();
        // Each btn_clear_read call turns the page, and the loop ends once read passes the last
        // index.
        while (read < all_ctext.Length)
        {
            yield return null;
        }
        PlayerCtrl.start_point = 2;
        load_ctrl.SendMessage("load_scene", 1);
    }
    public void btn_clear_read()
    {
        read++;
        if(read < all_ctext.Length)
        {
            all_ctext[read] = all_ctext[read].Replace(@"\n", "\n");
            clear_text.text = all_ctext[read];
        }
    }
    public string time_judge()
    {
        // Brackets are checked in rising order, so the first threshold above time picks the
        // message; 45*60 falls under 60*60 and gets the second one.
        if(time_counter.time < 30 * 60)
        {
            return "作弊是不好的喔~";
        }
        else if(time_counter.time < 60 * 60)
        {
            return "你是嗑了什麼?!";
        }
        else if (time_counter.time < 2 * 60 * 60)
        {
            return "比製作人員還快呢";
        }
        else if (time_counter.time < 5 * 60 * 60)
        {
            return "哇~是擅長玩遊戲的朋友呢";
        }
        else if (time_counter.time < 24 * 60 * 60)
        {
            return "不到一天就破完了呢,其實也沒有很難對吧?";
        }
        else if (time_counter.time < 3 * 24 * 60 * 60)
        {
            return "為疊了無數次屍體才終於到達這裡的你獻上滿滿的敬意";
        }
        else if (time_counter.time < 7 * 24 * 60 * 60)
        {
            return "感謝您花了這麼多時間在這款遊戲上";
        }
        else
        {
            return "你是故意調時間來看評語的吧!?";
        }
    }
}
