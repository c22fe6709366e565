/*
 * Holds the player's bag, stack counts, progress flags, potions and debuffs in static fields that
 * survive scene loads and are shared with the other scripts. Awake restores the save once, fills
 * the item descriptions, ensures a weapon, picks the active weapon cell and applies equipment
 * effects. Each frame it finds the free bag cell, reapplies equipment, runs the debuff timers and
 * icons, and toggles the system and bag panels. Other objects call getitem through SendMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_uictrl : MonoBehaviour {

	public GameObject systemUI , bagUI , msui , qtext , player;
	public GameObject[] itemlist;
	public GameObject itemword;

	public static int maxhppo = 3 , nowhppo = 3;
	public static bool[] mswp_block = new bool[12];
	/// <summary>
	/// Cells 0 to 34 are storage scanned by bagfullcheck, 35 to 38 are read as equipment by
	/// equipcheck, and 39 to 42 hold weapons for fastchange and showweapon.
	/// </summary>
	public static GameObject[] mybag = new GameObject[44]; //max44
	/// <summary>
	/// Stack counts indexed by itemdeta.mitemno minus one; a stackable item occupies one bag cell
	/// while its count is above zero.
	/// </summary>
	public static int[] mitem_nm1 = new int[16];
	public static bool[] tp_unclock = new bool[10];
	public static bool[] stage_clear = new bool[2];
	public static bool[] treehole_clear = new bool[2];
	public static bool[] chest_get = new bool[11];

	private string[] item_word_deta = new string[44];
	private int whichn;
	//debuff--------------
	public static bool bagfull = true;
	public static bool[] equipbuff = new bool[15];
	/// <summary>
	/// Remaining seconds per debuff; above zero means active, and debuff_check counts it down by
	/// Time.deltaTime.
	/// </summary>
	public static float[] debuff_ctrl = new float[10];
	public static float debuff_time = 10f;
	public GameObject[] debuff_pic;
	public Sprite[] debuff_image;
	public GameObject[] debuff_anim;
	private int deb0;

	public static bool fractureActive = false;
	public static bool paralysisActive = false;
	public static bool fearActive = false;
	/// <summary>
	/// Player x at the last counted step of debuff 2, and the steps counted since its last damage.
	/// </summary>
	private float deb2;
	private int deb2_1;
	public GameObject darkness;
	public static float moveDirection = 1f ;
	public static float slowFactor = 1f ;
	public static bool curseActive = false;

	public static float attackMultiplier = 1f;
	public static bool hasSpecialEquip = false;
	public static float speedBonus = 0f;
	public static int bonusMaxMp = 0;
	public static float jumpMultiplier = 1f;
	//--------------------
	public AudioSource ui_sound;

	/// <summary>
	/// loadmysave must come first because rebirth, showweapon and equipcheck read the bag it
	/// restores.
	/// </summary>
	void Awake(){
		loadmysave ();
		wordset ();
		rebirth ();
		showweapon ();
		equipcheck ();
	}

	void Update(){
		bagfullcheck ();
		qtext.GetComponent<Text> ().text = nowhppo.ToString ();
		equipcheck ();
		debuff_check ();

		if (Input.GetButtonDown ("bsystem")) {
			btnsystem ();
		}
		if (Input.GetButtonDown ("bbag")) {
			btnbag ();
		}
	}

	void loadmysave(){
		// The flag is cleared at the end, so the save is read only once and later scene loads keep
		// the static state.
		if (st_ctrl.loadsave) {
			for(int i = 0 ; i < mybag.Length ; i++){
				int mybagno = PlayerPrefs.GetInt ("cell_deta" + i.ToString());
				// A cell stores its itemlist index plus one, so 0 means empty and 3 maps to
				// itemlist[2].
				if(mybagno > 0){
					mybag [i] = itemlist [mybagno - 1];
				}else{
					mybag [i] = null ;
				}
			}

			for(int i = 0 ; i < mitem_nm1.Length ; i++){
				mitem_nm1 [i] = PlayerPrefs.GetInt ("mitem_deta" + i.ToString());
			}

			for(int i = 0 ; i < mswp_block.Length ; i++){
				int swpblock = PlayerPrefs.GetInt("mswp_deta" + i.ToString());
				// Flags are stored as 1 for true; any other value, including a missing key, reads
				// as false.
				if(swpblock == 1){
					mswp_block [i] = true;
				}else{
					mswp_block [i] = false;
				}
			}

			for(int i = 0 ; i < tp_unclock.Length ; i++){
				if(PlayerPrefs.GetInt("tp_deta" + i.ToString()) == 1){
					tp_unclock[i] = true;
				}else{
					tp_unclock[i] = false;
				}
			}
			for(int i = 0 ; i < stage_clear.Length ; i++){
				if(PlayerPrefs.GetInt("stage_clear_deta" + i.ToString()) == 1){
					stage_clear[i] = true;
				}else{
					stage_clear[i] = false;
				}
			}
			for(int i = 0 ; i < chest_get.Length ; i++){
				if(PlayerPrefs.GetInt("chest_deta" + i.ToString()) == 1){
					chest_get[i] = true;
				}else{
					chest_get[i] = false;
				}
			}
			for(int i = 0 ; i < treehole_clear.Length ; i++){
				if(PlayerPrefs.GetInt("treehole_clear_deta" + i.ToString()) == 1){
					treehole_clear[i] = true;
				}else{
					treehole_clear[i] = false;
				}
			}
			time_counter.time = PlayerPrefs.GetFloat("play_time");

			st_ctrl.loadsave = false;
		}
	}

	void rebirth(){
		// With all four weapon cells empty, itemlist[0] goes into cell 39 so the player has a
		// weapon.
		if (mybag [39] == null && mybag [40] == null && mybag [41] == null && mybag [42] == null) {
			mybag [39] = itemlist [0];
		}
		fastchange ();
		clear_debuff ();
		// Only level 1 refills hp, mp and potions; other scenes keep the carried values.
		if (Application.loadedLevel == 1) {
			HpMpController.nowhp = HpMpController.maxhp;
			HpMpController.nowmp = HpMpController.maxmp;
			nowhppo = maxhppo;
		}
	}

	void fastchange(){
		// At most one flag ends up true, for the first occupied weapon cell: with 39 empty and 40
		// filled, only usefast[1] is set.
		for (int i = 0 ; i < 4 ; i++) {
			PlayerCtrl.usefast [i] = false;
		}
		for (int i = 39 ; i < 43 ; i++) {
			if (mybag [i] != null) {
				PlayerCtrl.usefast [(i-39)] = true;
				break;
			}
		}
	}

	void showweapon(){
		for (int i = 39; i < 43; i++) {
			if (mybag[i] == null) {
				bagUI.GetComponent<showbag> ().icell [i].GetComponent<Image> ().sprite = bagUI.GetComponent<showbag> ().noitem;
			}else{	
				bagUI.GetComponent<showbag> ().icell [i].GetComponent<Image> ().sprite = mybag[i].GetComponent<SpriteRenderer>().sprite;
			}
			bagUI.GetComponent<showbag>().icell[i].GetComponentInChildren<Text>().text = null;
		}
	}

	//===================================================================
	//btn

	void btnsystem(){
		if(systemUI.activeSelf){
			systemUI.SendMessage ("systembtnx");
		}else{
			systemUI.SetActive (true);
		}
		ui_sound.Play();
	}

	void btnbag(){
		if(bagUI.activeSelf){
			// With msui open the button closes only msui and returns, leaving the bag open and
			// playing no sound.
			if(msui.activeSelf){
				msui.SendMessage("btnx");
				return;
			}
			if(bagUI.GetComponent<showbag>().handitem){
				bagUI.SendMessage("put_back");
			}
			itemword.GetComponent<Text>().text = null;
			bagUI.SetActive (false);
		}else{
			bagUI.SetActive (true);
			bagUI.SendMessage ("showmyitem");
		}
		ui_sound.Play();
	}
	//===================================================================
	//bag

	void bagfullcheck(){
		// The first empty cell among 0 to 34 becomes whichn, where getitem stores new items; if
		// none is empty, bagfull stays true and whichn keeps its old value.
		for(int i = 0;i<35;i++){
			if(mybag[i] == null){
				bagfull = false;
				whichn = i;
				break;
			}
			bagfull = true;
		}
	}

	/// <summary>
	/// num indexes itemlist. A stack already held only gains a count; otherwise the item takes cell
	/// whichn, so callers check bagfull first.
	/// </summary>
	void getitem(int num){
		if (itemlist[num].GetComponent<itemdeta> ().mitemno != 0) {
			int mino = itemlist [num].GetComponent<itemdeta> ().mitemno;
			if(mitem_nm1[(mino-1)] > 0){
				mitem_nm1[(mino-1)] += 1;
			}else{
				mybag [whichn] = itemlist [num];
				mitem_nm1[(mino-1)] += 1;
			}
		}else{
			mybag [whichn] = itemlist [num];
		}

		if (bagUI.activeSelf) {
			bagUI.SendMessage ("showmyitem");
		}
		// Recomputes whichn at once so another getitem in the same frame fills the next empty
		// cell.
		bagfullcheck ();
	}

	/// <summary>
	/// cnum must be an occupied cell; its itemno indexes the texts set by wordset.
	/// </summary>
	void showitemword(int cnum){
		int no = mybag[cnum].GetComponent<itemdeta>().itemno;
		itemword.GetComponent<Text> ().text = item_word_deta [no];
	}
	//===================================================================
	//debuff

	void debuff_check(){
		// Debuff 0 costs 2 hp each time its timer drops past a whole second, unless equipbuff[13]
		// is set, which also cancels it. From 10 with deb0 at 9, 8.98 sets deb0 to 8 and hits,
		// 7.99 sets 7 and hits, giving 9 hits before 0.
		if(debuff_ctrl[0] > 0 && !equipbuff[13]){
			if (debuff_ctrl [0] < deb0) {
				deb0 = Mathf.RoundToInt (debuff_ctrl [0])-1;
				HpMpController.nowhp -= 2;
			}
		}else{
			deb0 = (int)debuff_time-1;
			debuff_ctrl [0] = 0;
		}

		if (debuff_ctrl [1] > 0) {
			HpMpController.nowmp = 0;
		}

		if (debuff_ctrl [2] > 0) {
			// Debuff 2 counts each move of more than 0.2 along x from the last counted position;
			// the counter runs 0, 1, 2, 3 and the fourth move costs 1 hp and resets it.
			if (Mathf.Abs(player.transform.position.x - deb2) > 0.2) {
				if(deb2_1 >= 3){
					HpMpController.nowhp -= 1;
					deb2_1 = 0;
				}else{
					deb2_1++;
				}
				deb2 = player.transform.position.x;
			}
		}else{
			// Tracking x while inactive makes the first counted move start from where the player
			// stood when the debuff began.
			deb2 = player.transform.position.x;
		}

		// For debuffs 3, 4, 6, 7 and 9 the matching equipbuff flag blocks the effect and zeroes
		// the timer; debuffs 1, 2, 5 and 8 have no such check.
		if (debuff_ctrl [3] > 0 && !equipbuff [4]) {
			fractureActive = true;
		}else{
			fractureActive = false;
			debuff_ctrl [3] = 0;
		}

		if (debuff_ctrl [4] > 0 && !equipbuff [12]) {
			paralysisActive = true;
		}else{
			paralysisActive = false;
			debuff_ctrl [4] = 0;
		}

		if (debuff_ctrl [5] > 0) {
			fearActive = true;
		}else{
			fearActive = false;
		}

		if (debuff_ctrl [6] > 0 && !equipbuff [11]) {
			darkness.SetActive(true);
		}else{
			darkness.SetActive(false);
			debuff_ctrl [6] = 0;
		}

		if (debuff_ctrl [7] > 0 && !equipbuff [6]) {
			moveDirection = -1f;
		}else{
			moveDirection = 1f;
			debuff_ctrl [7] = 0;
		}

		if (debuff_ctrl [8] > 0) {
			slowFactor = 0.7f;
		}else{
			slowFactor = 1.0f;
		}

		if(debuff_ctrl [9] > 0 && !equipbuff [1]){
			curseActive = true;
		}else{
			curseActive = false;
			debuff_ctrl [9] = 0;
		}

		// Active icons stay packed from the front: an expired debuff's icon is removed by shifting
		// later active sprites one place left and hiding the last active icon; setting d or n to
		// the length ends a loop.
		for (int i = 0; i < debuff_ctrl.Length; i++) {
			if(debuff_ctrl[i] <= 0){
				for(int n = 0;n<debuff_pic.Length;n++){
					if(debuff_pic[n].activeSelf && debuff_pic[n].GetComponent<Image>().sprite == debuff_image[i]){
						for(int d = n;d<debuff_pic.Length;d++){
							if(d != debuff_pic.Length-1 && debuff_pic[d+1].activeSelf){
								debuff_pic[d].GetComponent<Image>().sprite = debuff_pic[d+1].GetComponent<Image>().sprite;
							}else{
								debuff_pic[d].SetActive(false);
								d = debuff_pic.Length;
							}
						}
					}
				}
				if(debuff_anim[i].activeSelf){
					debuff_anim[i].SetActive(false);
				}
			}else{
				// Because active icons are packed, reaching an inactive slot means none shows this
				// debuff yet, so that slot takes it; a matching icon instead shows the truncated
				// seconds, 3.7 as 3.
				for(int n = 0 ; n < debuff_pic.Length ; n++){
					if(debuff_pic[n].activeSelf && debuff_pic[n].GetComponent<Image>().sprite == debuff_image[i]){
						int tt = (int)debuff_ctrl[i];
						debuff_pic[n].GetComponentInChildren<Text>().text = tt.ToString();
						n = debuff_pic.Length;
					}else if(!debuff_pic[n].activeSelf){
						debuff_pic[n].SetActive(true);
						debuff_pic[n].GetComponent<Image>().sprite = debuff_image[i];
						n = debuff_pic.Length;
					}
				}

				if(!debuff_anim[i].activeSelf){
					debuff_anim[i].SetActive(true);
				}
				if(debuff_anim[i].activeSelf && PlayerCtrl.playerdie){
					debuff_anim[i].SetActive(false);
				}
				debuff_ctrl [i] -= Time.deltaTime;
			}
		}
	}

	void clear_debuff(){
		for (int i = 0; i < debuff_ctrl.Length; i++) {
			debuff_ctrl [i] = 0;
		}
	}
	//===================================================================
	//item_word_deta
	void wordset(){
		// Description texts indexed by itemdeta.itemno and shown by showitemword.
		item_word_deta [0] = "鍍鑽木劍\n物理武器\n攻擊力:4\n介紹:這個世界的怪物或許不怕鑽石?";
		item_word_deta [1] = "閃亮戒指糖\n飾品\n增加物理攻擊力\n介紹:酸甜美麗的大鑽石";
		item_word_deta [2] = "捏麵人\n飾品\n詛咒狀態免疫\n介紹:忍術-替身術";
		item_word_deta [3] = "金幣巧克力\n飾品\n死亡時1/8機率復活,並回復所有hp\n介紹:三次正面奇蹟就會發生";
		item_word_deta [4] = "餅乾滑板\n飾品\n移動速度增加\n介紹:希望它不會斷掉";
		item_word_deta [5] = "巧克力人偶\n飾品\n骨折狀態免疫\n介紹:斷了?溶解再重新凝固就好";
		item_word_deta [6] = "藍色糖果\n飾品\n增加20%mp最大值\n介紹:吃了它成為魔法少年吧!";
		item_word_deta [7] = "劍玉柑仔糖\n物理武器\n攻擊力:9\n介紹:令人懷念的甜蜜滋味";
		item_word_deta [8] = "巧克力衝鋒槍\n物理武器\n攻擊力:5\n介紹:這東西是怎麼裝子彈的?";
		item_word_deta [9] = "蛋糕迴旋刃\n物理武器\n攻擊力:9\n介紹:起點即是終點";
		item_word_deta [10] = "大型洋蔥圈\n魔法武器\n攻擊力:10\n介紹:站好!別動!!";
		item_word_deta [11] = "甜蜜彈弓\n魔法武器\n攻擊力:17\n介紹:一拉一放";
		item_word_deta [12] = "足球巧克力\n魔法武器\n攻擊力:8\n介紹:必殺射門!";
		item_word_deta [13] = "夢境粉末\n道具\n介紹:能夠賦予萬物夢能量的神秘粉末";
		item_word_deta [14] = "淨化結晶\n道具\n介紹:晶瑩無瑕的結晶,能夠淨化被惡夢侵蝕的事物";
		item_word_deta [15] = "麵粉袋\n材料";
		item_word_deta [16] = "巧克力碎片\n材料";
		item_word_deta [17] = "糖粉\n材料";
		item_word_deta [18] = "小糖果\n材料";
		item_word_deta [19] = "塑膠紙片\n材料";
		item_word_deta [20] = "彈力果膠\n材料";
		item_word_deta [21] = "薄荷糖\n飾品\n混亂狀態免疫\n介紹:讓你在夢中保有清醒的腦袋";
		item_word_deta [22] = "極凍水槍\n物理武器\n攻擊力:5\n介紹:很適合夏天玩的玩具呢!";
		item_word_deta [23] = "海盜大砲\n物理武器\n攻擊力:20\n介紹:奪取敵人的靈魂吧";
		item_word_deta [24] = "止水\n物理武器\n攻擊力:17\n介紹:心如明鏡";
		item_word_deta [25] = "撈魚魔網\n魔法武器\n攻擊力:14\n介紹:啊 魚又逃走了!!";
		item_word_deta [26] = "魔力水球\n魔法武器\n攻擊力:12\n介紹:在裡面灌注了大量魔力";
		item_word_deta [27] = "願者上鉤\n魔法武器\n攻擊力:21\n介紹:無論在哪都能釣到魚的神奇釣竿";
		item_word_deta [28] = "海帶團\n材料";
		item_word_deta [29] = "透明傘蓋\n材料";
		item_word_deta [30] = "珊瑚碎塊\n材料";
		item_word_deta [31] = "砲彈殼\n材料";
		item_word_deta [32] = "海盜頭巾\n材料";
		item_word_deta [33] = "紫色墨囊\n材料";
		item_word_deta [34] = "海底撈月\n飾品\n擊中怪物額外獲得2點魔力\n介紹:連虛幻的倒影都能吸收";
		item_word_deta [35] = "空氣泳圈\n飾品\n增加跳躍力\n介紹:感覺輕飄飄的~";
		item_word_deta [36] = "海水瓶\n飾品\n可以在空中再跳躍一次\n介紹:在空中游泳吧";
		item_word_deta [37] = "尖牙項鍊\n飾品\n魔法武器消耗的mp減半但改為消耗hp\n介紹:獻上你的心臟";
		item_word_deta [38] = "奈米蛙鏡\n飾品\n黑暗狀態免疫\n介紹:早就看穿你了!";
		item_word_deta [39] = "電鰻圍巾\n飾品\n麻痺狀態免疫\n介紹:逼哩逼哩";
		item_word_deta [40] = "迷幻海草\n飾品\n中毒狀態免疫\n介紹:以毒攻毒,健康的時候誤食反而會造成生命危險";
		item_word_deta [41] = "黃金不倒翁\n飾品\n當血量低於20%時受到怪物的傷害減半\n介紹:絕對不會輕易倒下";
		item_word_deta [42] = "夢境球\n道具\n介紹:充滿能量的神祕球體,似乎能用在甚麼地方";
		item_word_deta [43] = "能量瓶\n道具\n介紹:瓶內充滿了神秘的能量,似乎能用在甚麼地方";
	}
	//===================================================================
	//effect

	void equipcheck(){
		// Flags are rebuilt from cells 35 to 38 each call, so removing an item drops its effect on
		// the next frame.
		for (int i = 0; i < equipbuff.Length; i++) {
			equipbuff [i] = false;
		}
		for(int i = 35 ; i < 39 ; i++){
			if(mybag[i] != null){
				equipbuff[mybag[i].GetComponent<itemdeta>().eitemno-1] = true;
			}
		}
		if (equipbuff[0]) {
			attackMultiplier = 1.2f;
		}else{
			attackMultiplier = 1.0f;
		}
		
		if (equipbuff [3]) {
			speedBonus = 0.01f;
		}else{
			speedBonus = 0.0f;
		}

		// maxmp minus the current bonus gives back the base 100 set by HpMpController, so the
		// bonus settles at 20: with maxmp 120 and bonus 20, mp20 is 100 and the bonus stays 20.
		if (equipbuff [5]) {
			int mp20 = HpMpController.maxmp - bonusMaxMp;
			bonusMaxMp = Mathf.RoundToInt( mp20 * 0.2f );
		}else{
			bonusMaxMp = 0;
		}

		if (equipbuff [8]) {
			jumpMultiplier = 1.25f;
		}else{
			jumpMultiplier = 1f;
		}
	}
}
