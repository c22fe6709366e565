/*
 * Title screen that slides the "move" object back and forth. Its buttons start a new game,
 * continue from a save or quit, and op_end hides op and starts the music.
 */
using UnityEngine;
using UnityEngine.UI;

public class st_ctrl : MonoBehaviour
{
    public GameObject loadsc_ctrl, move;

    public AudioSource bgm;

    public GameObject op;

    public static bool loadsave = false;

    private float x = 2.5f, fix = 0f;

    void Update()
    {
        // Once |x| reaches 1.72 the direction reverses and the previous frame's step is undone,
        // keeping it inside the bounds.
        if (Mathf.Abs(move.transform.position.x) >= 1.72)
        {
            x = -x;
            move.transform.Translate(-fix, 0f, 0f);
        }
        // Speed is 1/2.5 = 0.4 units per second; fix stores this step for that undo.
        move.transform.Translate(Time.deltaTime / x, 0f, 0f);

        fix = Time.deltaTime / x;
    }

    void stbtn1()
    {
        //initial
        btn_uictrl.tp_unclock[1] = true;
        btn_uictrl.tp_unclock[2] = true;
        //go to street
        loadsc_ctrl.SendMessage("load_scene", 1);
    }

    void stbtn2()
    {
        // Continue works only if a save wrote "mitem_deta0", which system_btn writes.
        if (PlayerPrefs.HasKey("mitem_deta0"))
        {
           
            // A static flag left for the next scene to read.
            loadsave = true;
            //go to street
            loadsc_ctrl.SendMessage("load_scene", 1);
        }
    }

    void stbtn3()
    {
      
        Application.Quit();
    }

    public void op_end()
    {
        op.SetActive(false);
        bgm.Play();

    }
}
