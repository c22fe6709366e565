/*
 * Runs a break-down panel for the bag item in slot 43. Update previews the result as item 13 with
 * a count, breakitem turns the slot into that many item 13s, and btnx closes the panel. breakitem
 * acts only while a preview sprite is shown, and it reads its count back from the preview text.
 */
using UnityEngine;
using UnityEngine.UI;

public class make_system : MonoBehaviour {

	public GameObject ItemSlotPanel;
	public GameObject bagui;
	public GameObject breakimg;
	public GameObject bimg_text;
	public GameObject ButtonUiController;
	public Sprite nitem;
	
	public GameObject tip_text;
	public GameObject TipBackground;
	private GameObject player;
	public Vector3 tip_bg_range;


	public AudioSource ui_sound;
	public AudioSource break_sound;

	void Awake ()
	{
		player = GameObject.FindGameObjectWithTag("Player");
	}

	void OnEnable()
	{
		ui_sound.Play();
	}
	
	void Update()
	{
		if(ItemSlotPanel.GetComponent<Image>().sprite != nitem && btn_uictrl.mybag[43].GetComponent<itemdeta>().howmuch != 0)
		{
			// Shows no preview while the slot 43 item is held in hand.
			if(!bagui.GetComponent<showbag>().handitem || bagui.GetComponent<showbag>().nowtakecell != 43)
			{
				breakimg.GetComponent<Image>().sprite = ButtonUiController.GetComponent<btn_uictrl>().itemlist[13].GetComponent<SpriteRenderer>().sprite;
				// Item number 0 breaks into howmuch. Others multiply by mitem_nm1[mitemno-1], e.g.
				// 3 items with factor 4 show 12; handling 0 separately avoids index -1.
				if(btn_uictrl.mybag[43].GetComponent<itemdeta>().mitemno == 0)
				{
					bimg_text.GetComponent<Text>().text = btn_uictrl.mybag[43].GetComponent<itemdeta>().howmuch.ToString();
				}
				else
				{
					bimg_text.GetComponent<Text>().text = (btn_uictrl.mybag[43].GetComponent<itemdeta>().howmuch*btn_uictrl.mitem_nm1[btn_uictrl.mybag[43].GetComponent<itemdeta>().mitemno-1]).ToString();
				}

			}
			else
			{
				breakimg.GetComponent<Image>().sprite = nitem;
				bimg_text.GetComponent<Text>().text = null;
			}
		}
		else
		{
			breakimg.GetComponent<Image>().sprite = nitem;
			bimg_text.GetComponent<Text>().text = null;
		}

		TipBackground.transform.position = tip_bg_range + Input.mousePosition;
	}

	void breakitem()
	{
		if(breakimg.GetComponent<Image>().sprite != nitem)
		{
			break_sound.Play();
			// Adds through getitem when the bag is not full or item 13 has a nonzero mitem_nm1
			// entry; otherwise drops that many copies at the player.
			if(!btn_uictrl.bagfull || btn_uictrl.mitem_nm1[ButtonUiController.GetComponent<btn_uictrl>().itemlist[13].GetComponent<itemdeta>().mitemno-1] != 0)
			{
				for(int i = 0; i < int.Parse(bimg_text.GetComponent<Text>().text); i++)
				{
					ButtonUiController.SendMessage("getitem", 13);
				}
			}
			else
			{
				for(int i = 0; i < int.Parse(bimg_text.GetComponent<Text>().text); i++)
				{
					Instantiate(ButtonUiController.GetComponent<btn_uictrl>().itemlist[13], player.transform.position, Quaternion.identity);
				}
			}
			// Clears the slot's mitem_nm1 entry and the slot itself, then redraws the bag.
			if(btn_uictrl.mybag[43].GetComponent<itemdeta>().mitemno != 0)
			{
				btn_uictrl.mitem_nm1[btn_uictrl.mybag[43].GetComponent<itemdeta>().mitemno-1] = 0;
			}
			btn_uictrl.mybag[43] = null;
			bagui.SendMessage("showmyitem");
		}
	}

	void btnx()
	{
		ui_sound.Play();
		// Returns any held item before hiding the tip, bag, slot panel and this panel.
		if(bagui.GetComponent<showbag>().handitem)
		{
			bagui.SendMessage("put_back");
		}
		
		tip_text.GetComponent<Text>().text = null;
		TipBackground.GetComponent<Image>().enabled = false;
		bagui.SetActive(false);
		ItemSlotPanel.SetActive(false);
		gameObject.SetActive(false);
	}
}
