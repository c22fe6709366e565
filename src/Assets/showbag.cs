/*
 * Draws the bag UI cells from btn_uictrl.mybag and moves items between them. get_item picks a cell
 * up so that its icon follows the mouse. Clicking another cell leads set_item to swap the two
 * mybag entries, and the "atk" button can cancel. put_back returns the held icon and calls
 * showmyitem, which redraws every cell from mybag and the material counts in mitem_nm1.
 */
using UnityEngine;
using UnityEngine.UI;

public class showbag : MonoBehaviour
{
    public GameObject uictrl, msui;
    /// <summary>
    /// Indexes match mybag: 35–38 hold "equip"-tagged items, 39–42 hold "weapon"-tagged items, and
    /// 43 is drawn only while msui is active.
    /// </summary>
    public GameObject[] icell = new GameObject[44];
    public Sprite noitem;
    public bool handitem = false;
    public int nowtakecell;
    /// <summary>
    /// The held cell's screen position at pickup, which put_back restores.
    /// </summary>
    Vector3 moto;
    bool modode;

    /// <summary>
    /// While holding, the first "atk" press only sets modode and the second one calls put_back.
    /// </summary>
    public static bool takeitem = false;
    void Update()
    {
        if (handitem == true)
        {
            // Moves the held cell's own image to the cursor, so it must be put back before a
            // redraw makes sense.
            icell[nowtakecell].transform.position = Input.mousePosition;

            if (Input.GetButtonDown("atk"))
            {
                if (modode)
                {
                    put_back();
                    modode = false;
                }
                else
                {
                    modode = true;
                }
            }
        }
    }

    void put_back()
    {
        modode = false;
        handitem = false;
        icell[nowtakecell].transform.position = moto;
        icell[nowtakecell].GetComponent<Image>().raycastTarget = true;
        showmyitem();
    }
    //click and get item
    void get_item(int cenum)
    {//from the intetory
        // could ends true only when all three other weapon slots are empty; taking 40 while 39, 41
        // and 42 are null returns, so the last weapon stays equipped.
        if (cenum >= 39 && cenum <= 42)//about weapon list
        {//if the other weapon cells are empty you can not take the last weapon out
            bool could = false;
            for (int i = 39; i < 43; i++)
            {
                if (i != cenum)
                {
                    if (btn_uictrl.mybag[i] != null)
                    {
                        could = false;
                        break;
                    }
                    else
                    { could = true; }
                }
            }
            if (could == true) { return; }
        }

        nowtakecell = cenum;
        moto = icell[nowtakecell].transform.position;
        handitem = true;
        // Keeps the held icon out of UI raycasts, so clicks reach the cell under the cursor.
        icell[nowtakecell].GetComponent<Image>().raycastTarget = false;
    }


    void set_item(int celnum)
    {
        // Returns the held icon first, so it goes home whether or not the swap below is allowed;
        // nowtakecell stays valid.
        put_back();
        //equip weapon do not move out
        bool fi = nowtakecell >= 35 && nowtakecell <= 38 && btn_uictrl.mybag[celnum] != null && btn_uictrl.mybag[celnum].tag != "equip";
        bool se = nowtakecell >= 39 && nowtakecell <= 42 && btn_uictrl.mybag[celnum] != null && btn_uictrl.mybag[celnum].tag != "weapon";
        bool th = celnum >= 35 && celnum <= 38 && (btn_uictrl.mybag[nowtakecell] == null || btn_uictrl.mybag[nowtakecell].tag != "equip");
        bool fo = celnum >= 39 && celnum <= 42 && (btn_uictrl.mybag[nowtakecell] == null || btn_uictrl.mybag[nowtakecell].tag != "weapon");
        // fi and se reject swapping an equip or weapon slot with an item of another tag, and th
        // and fo reject placing an empty or wrong item into those slots. A potion dropped on cell
        // 36 makes th true, so nothing moves.
        if (fi || se || th || fo)
        {
            return;
        }

        GameObject tempitem;

        //changing item by map reference
        tempitem = btn_uictrl.mybag[celnum];
        btn_uictrl.mybag[celnum] = btn_uictrl.mybag[nowtakecell];
        btn_uictrl.mybag[nowtakecell] = tempitem;
        showmyitem();

        // Moving out of the current weapon slot makes uictrl run fastchange.
        if (nowtakecell == PlayerCtrl.nowwpnum)
        {
            uictrl.SendMessage("fastchange");
        }

    }

    void showmyitem()
    {
        for (int i = 0; i < icell.Length; i++)
        {
            if (i == 43 && !msui.activeSelf)
            {
                continue;
            }

            if (btn_uictrl.mybag[i] == null)
            {
                icell[i].GetComponent<Image>().sprite = noitem;
                icell[i].GetComponentInChildren<Text>().text = null;
            }
            else
            {
                icell[i].GetComponent<Image>().sprite = btn_uictrl.mybag[i].GetComponent<SpriteRenderer>().sprite;
                // A nonzero mitemno marks a counted material, whose count is mitem_nm1[mitemno -
                // 1]; mitemno 3 shows mitem_nm1[2].
                if (btn_uictrl.mybag[i].GetComponent<itemdeta>().mitemno != 0)
                {
                    int num = btn_uictrl.mybag[i].GetComponent<itemdeta>().mitemno;
                    icell[i].GetComponentInChildren<Text>().text = btn_uictrl.mitem_nm1[num - 1].ToString();
                }
                else
                {
                    icell[i].GetComponentInChildren<Text>().text = null;
                }           
            }
        }

    }
}
