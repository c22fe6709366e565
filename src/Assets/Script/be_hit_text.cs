/*
 * Shows a floating number built from two digit sprites, then drifts it up, fades it and destroys
 * it. set_text_info is called once after spawning: it colours both digits, splits the value and
 * starts bubble_up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class be_hit_text : MonoBehaviour {
    public Sprite[] num_list;//數字sprite清單
    public Color[] color_list;//顏色清單
    public SpriteRenderer lnum_ten, rnum_one;//左 and 右 數字顯示
    public float up_speed = 0.01f;
    public float up_time = 0.5f;
    /// <summary>
    /// Subtracted from each digit's colour on fading frames, so only alpha drops, by 0.01 per
    /// frame.
    /// </summary>
    public Color color_out = new Color(0.0f, 0.0f, 0.0f, 0.01f);




    public void set_text_info(int hurt,int color)
    {
        lnum_ten.color = color_list[color];
        rnum_one.color = color_list[color];
        // 47 gives tens 4 and ones 7; 5 gives tens 0, so the tens sprite is hidden and the ones
        // digit is centred.
        int ten = hurt / 10;
        int one = hurt % 10;
        //若是個位數傷害 則十位數不顯示 個位數將在正中
        if (ten == 0)
        {
            lnum_ten.gameObject.SetActive(false);
            rnum_one.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
        else//不然 則將十位數 t1 設定為 x1000(SAO)
        {
            lnum_ten.sprite = num_list[ten];
        }
        //個位數 顯示
        rnum_one.sprite = num_list[one];
        //開始向上飄
        StartCoroutine(bubble_up());
    }
    IEnumerator bubble_up()
    {
        // up_time falls by 0.017 per frame, about 30 frames from 0.5; fading runs only while more
        // than 0.25 remains, and the second loop finishes it before Destroy.
        while (up_time > 0)
        {
            this.gameObject.transform.Translate(0.0f,up_speed,0.0f);
            if (up_time > 0.25f)
            {
                if (rnum_one.color.a > 0)
                {
                    if (lnum_ten.gameObject.activeSelf)
                    {
                        lnum_ten.color -= color_out;
                        rnum_one.color -= color_out;
                    }
                    else
                    {
                        rnum_one.color -= color_out;
                    }
                }
            }
            up_time -= 0.017f;
            yield return null;
        }
        while(rnum_one.color.a > 0)
        {
            if (lnum_ten.gameObject.activeSelf)
            {
                lnum_ten.color -= color_out;
                rnum_one.color -= color_out;
            }
            else
            {
                rnum_one.color -= color_out;
            }
            yield return null;
        }
        Destroy(this.gameObject);
    }
}
