using UnityEngine;
using UnityEngine.UI;

public class ms_mbtn : MonoBehaviour
{
    public GameObject btnuictrl, bagui;
    public Color tmake, fmake, block;//make color in three kind of way
    public int mswp_no, item_num;//weapon number in msuictrl, weapon item_num
    public int[] need_item;
    public string make_tip;
    public GameObject wpstate_text, tip_bg;//where is text to show weapon about
    bool cmake;//check weapon can make
    string[] wptip;
    GameObject player;

    public AudioSource make_sound;

    void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player");

        // The inspector text holds a literal backslash-n. Splitting on it and rejoining with real
        // newlines drops empty pieces: "a\\nb" becomes "a\nb\n".
        wptip = make_tip.Split(new string[] { "\\n" }, System.StringSplitOptions.RemoveEmptyEntries);

        // Cleared so the += loop builds from empty; concatenating onto null acts as "".
        make_tip = null;

        for (int i = 0; i < wptip.Length; i++)
        {
            make_tip += wptip[i] + "\n";
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Each need_item entry is item number*100 + count. For example, 305 means 5 of item 3,
        // checked against mitem_nm1[2]. A count above 99 cannot be written.
        for (int j = 0; j < need_item.Length; j++)
        {
            // The first shortfall stops the check. With an empty need_item, cmake keeps its
            // previous value.
            if (btn_uictrl.mitem_nm1[need_item[j] / 100 - 1] < need_item[j] % 100)//weapon can not make block
            { cmake = false; break; }
            else
            {
                cmake = true;
            }
        }

        if (cmake == true)//have the means to make the weapon be able to make 
        {
            gameObject.GetComponent<Image>().color = tmake;
        }
        else if (btn_uictrl.mswp_block[mswp_no - 1])//did not have the means to make the weapon and have get the information
        {
            gameObject.GetComponent<Image>().color = fmake;
        }
        else//did not have the means to make the weapon and did not have get the information
        {
            gameObject.GetComponent<Image>().color = block;
        }
    }
    void mouse_stay()//why can not make
    {
        tip_bg.GetComponent<Image>().enabled = true;
        wpstate_text.GetComponent<Text>().text = make_tip;
    }
    void mouse_exit()
    {
        tip_bg.GetComponent<Image>().enabled = false;
        wpstate_text.GetComponent<Text>().text = null;
    }
    void mouse_click()
    {
        if (cmake == true)
        {
            //the materials will be taken when you make the weapon;
            for (int i = 0; i < need_item.Length; i++)
            {
                // Takes the counts. When a stack reaches 0 or less, the first bag cell holding
                // that item number is emptied.
                btn_uictrl.mitem_nm1[need_item[i] / 100 - 1] -= need_item[i] % 100;
                if (btn_uictrl.mitem_nm1[need_item[i] / 100 - 1] <= 0)
                {
                    for (int j = 0; j < btn_uictrl.mybag.Length; j++)
                    {
                        if (btn_uictrl.mybag[j] != null)
                        {
                            if (btn_uictrl.mybag[j].GetComponent<itemdeta>().mitemno == need_item[i] / 100)
                            {
                                btn_uictrl.mybag[j] = null;
                                break;
                            }
                        }
                    }
                }
            }
            make_sound.Play();
            // A full bag spawns the weapon at the player instead of adding it. itemlist is indexed
            // by item_num.
            if (btn_uictrl.bagfull == false)
            {
                btnuictrl.SendMessage("getitem", item_num);//after you make, the weapon will be sent to the backpack
            }
            else//if your backpack is full the weapon will drop from sky and float above you;
            {
                Instantiate(btnuictrl.GetComponent<btn_uictrl>().itemlist[item_num], player.transform.position, Quaternion.identity);
            }
            // Making a weapon once marks its recipe as known, so later shortfalls show fmake
            // instead of block.
            if (btn_uictrl.mswp_block[mswp_no - 1] == false)//get the infomation from the weapon make
            {
                btn_uictrl.mswp_block[mswp_no - 1] = true;
            }
            bagui.SendMessage("showmyitem");//after making the weapon, your backpack will update;
        }
    }
}
