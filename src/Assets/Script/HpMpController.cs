/*
 * Keeps the player's hit points and mana in static fields that other scripts change directly
 * through nowhp and nowmp. Each frame it recomputes the maxima, clamps the current values into
 * 0..max, scales and labels both bars, and toggles the low-health warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class HpMpController : MonoBehaviour {

	public static int maxhp = 100 ; // original hp and mp
	public static int nowhp = 100 ;
	public static int maxmp = 100 ;
	public static int nowmp = 100 ;

	public GameObject hpbar,hptext,mpbar,mptext,red_hp;

	void Awake(){
		hmpcount ();
		if (Application.loadedLevel == 1) {
			nowhp = maxhp;
			nowmp = maxmp;
		}
	}

	void Update(){
		hmpcount ();
		if (nowhp <= 0)
			nowhp = 0;
		else if (nowhp > maxhp)
			nowhp = maxhp;
		if (nowmp <= 0)
			nowmp = 0;
		else if (nowmp > maxmp)
			nowmp = maxmp;

		hpbar.GetComponent<RectTransform> ().localScale = new Vector3 ((float)nowhp / maxhp , 1 , 1);
		hptext.GetComponent<Text> ().text = nowhp.ToString() + "/" + maxhp.ToString();
		mpbar.GetComponent<RectTransform> ().localScale = new Vector3 ((float)nowmp / maxmp , 1 , 1);
		mptext.GetComponent<Text> ().text = nowmp.ToString() + "/" + maxmp.ToString();

		// maxhp / 5 is integer division, so with maxhp 100 the warning shows for hp 1 to 19 and
		// hides at 20 and at 0.
		if (nowhp < maxhp / 5 && nowhp > 0) {
			if(!red_hp.activeSelf){
				red_hp.SetActive(true);
			}
		} else {
			if(red_hp.activeSelf){
				red_hp.SetActive(false);
			}
		}
	}

	void hmpcount(){
		maxhp = 100;
		// bonusMaxMp is set by btn_uictrl.equipcheck; recomputing here every frame keeps maxmp at
		// 100 plus the current bonus.
		maxmp = 100 + btn_uictrl.bonusMaxMp;
	}
}
