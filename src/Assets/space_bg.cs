/*
 * Drops the held bag item into the world when the empty background is clicked while the bag is
 * open and an item is held. The item is cleared from its mybag slot and spawned at the "dnitem"
 * object. A material spawns once per counted unit and has its count set to zero, then the bag runs
 * put_back.
 */
using UnityEngine;

public class space_bg : MonoBehaviour
{
    public GameObject bagui;

    GameObject stpo;

    public AudioSource drop_sound;

    void Awake()
    {
        stpo = GameObject.FindGameObjectWithTag("dnitem");
    }

    void space_click()
    {
        if (bagui.activeSelf == true && bagui.GetComponent<showbag>().handitem == true)
        {
            drop_sound.Play();

            GameObject tempitem;

            tempitem = btn_uictrl.mybag[bagui.GetComponent<showbag>().nowtakecell];
            btn_uictrl.mybag[bagui.GetComponent<showbag>().nowtakecell] = null;

            if (tempitem.GetComponent<itemdeta>().mitemno != 0)
            {
                // A material with mitem_nm1 count 4 spawns 4 copies; a count of 0 spawns none.
                for (int c = 0; c < btn_uictrl.mitem_nm1[tempitem.GetComponent<itemdeta>().mitemno - 1]; c++)
                {
                    Instantiate(tempitem, stpo.transform.position, Quaternion.identity);
                }
                btn_uictrl.mitem_nm1[tempitem.GetComponent<itemdeta>().mitemno - 1] = 0;
            }
            else
            {
                Instantiate(tempitem, stpo.transform.position, Quaternion.identity);
            }
            // Returns the held icon and redraws, now showing the emptied slot.
            bagui.SendMessage("put_back");
        }

    }

}
