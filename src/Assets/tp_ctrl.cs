/*
 * Teleport point that shows an on or off sprite and particle based on its unlock flag, sends a
 * scene load when the player's "body" is inside and "open" is pressed, and may otherwise spend
 * items to unlock.
 */
using UnityEngine;

public class tp_ctrl : MonoBehaviour {

	public int num;
	public int tp_to;
	public int need;
	public Sprite on_color;
	public Sprite off_color;
	public GameObject load_ctrl;
	public GameObject bagui;
	public int go_start_point;
	private bool tping;
	private bool player_in = false;
	public GameObject on_particle;
	public GameObject off_particle;
	public GameObject exlight;
	public AudioSource in_sound;
	public AudioSource open_sound;
	// Use this for initialization
	void Awake () {
		tping = false;
		if (num == 0) {
			// Point 0 unlocks if the first stage_clear entry is true; a false first entry breaks
			// out before any write.
			for (int i = 0; i < btn_uictrl.stage_clear.Length; i++) {
				if(!btn_uictrl.stage_clear[i])
				{
					break;
				}
				btn_uictrl.tp_unclock[num] = true;
			}
		}
		if (btn_uictrl.tp_unclock [num]) {
			GetComponent<SpriteRenderer> ().sprite = on_color;
		} else {
			GetComponent<SpriteRenderer> ().sprite = off_color;

		}
		change_particle ();
	}


	void Update()
	{
		if (player_in && Input.GetButtonDown("open") && !tping) {
			if (btn_uictrl.tp_unclock [num]) {
				in_sound.Play ();
				PlayerCtrl.start_point = go_start_point;
				load_ctrl.SendMessage("load_scene",tp_to);
				// Set after the load request, so further presses send no second load.
				tping = true;
			} else {
				// Unlocking with items is skipped in the scene at build index 1.
				if(Application.loadedLevel != 1)
				{
					check_unclock();
				}
			}
		}
	}
	void OnTriggerEnter2D(Collider2D who)
	{
		if (who.tag == "body") {
			player_in = true;
		}
	}
	void OnTriggerExit2D(Collider2D who)
	{
		if (who.tag == "body") {
			player_in = false;
		}
	}

	void check_unclock()
	{
		// Only points numbered above 1 can be bought; need is taken from mitem_nm1[0], so 5 held
		// with need 3 leaves 2.
		if (num > 1) {
			if(btn_uictrl.mitem_nm1[0] >= need)
			{
				btn_uictrl.mitem_nm1[0] -= need;
				// When the count reaches zero, the first bag slot whose itemdeta.mitemno is 1 is
				// emptied.
				if(btn_uictrl.mitem_nm1[0] <= 0)
				{
					for (int i = 0 ; i < btn_uictrl.mybag.Length ; i++)
					{
						if(btn_uictrl.mybag[i] != null)
						{
							if(btn_uictrl.mybag[i].GetComponent<itemdeta> ().mitemno == 1)
							{
								btn_uictrl.mybag[i] = null;
								break;
							}
						}
					}
				}
				unlock();
			}
		}
		// Refreshes the open bag view even when nothing was bought.
		if (bagui.activeSelf) {
			bagui.SendMessage("showmyitem");
		}
	}

	void unlock()
	{
		open_sound.Play ();
		exlight.SetActive(true);
		GetComponent<SpriteRenderer> ().sprite = on_color;
		btn_uictrl.tp_unclock [num] = true;
		change_particle ();
	}

		void change_particle()
		{
			if (btn_uictrl.tp_unclock [num]) {
				off_particle.SetActive(false);
				on_particle.SetActive(true);
			} else {
			on_particle.SetActive(false);
			off_particle.SetActive(true);
			}
		}
}
