/*
 * Handles one bag slot's mouse events: hovering a filled slot asks btnuict to show its item text,
 * leaving clears it, and a click picks the item up or places the held one here, by messages naming
 * cellnum.
 */
using UnityEngine;
using UnityEngine.UI;

public class bagcell : MonoBehaviour {
    public GameObject showhere;
    public GameObject btnuict;
    public GameObject bag;
    public int cellnum;
        

    private void mouse_stay()
    {
        if(showhere.activeSelf && 
            (this.gameObject.GetComponent<Image>().sprite != bag.GetComponent<showbag>().noitem))
        {
            btnuict.SendMessage("showitemword", cellnum);
        }
    }
    private void mouse_leave()
    {
        if (showhere.activeSelf)
        {
            showhere.GetComponent<Text>().text = null;
        }
    }
    private void cellclick()
    {
        if (bag.activeSelf)
        {
            // A slot counts as empty when it shows the noitem sprite.
            if ( !bag.GetComponent<showbag>().handitem && 
                (this.gameObject.GetComponent<Image>().sprite != bag.GetComponent<showbag>().noitem) )
            {
                bag.SendMessage("get_item", cellnum);
            }
            else if(bag.GetComponent<showbag>().handitem)
            {
                bag.SendMessage("set_item", cellnum);
            }
            
        }
    }
}
