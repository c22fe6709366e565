/*
 * Hurts the player on each physics step that its "body" collider stays inside, knocking the player
 * away from the trap and optionally refreshing a debuff timer.
 */
using UnityEngine;

public class DamageTrap : MonoBehaviour {

	public int dmg;
	public int debuff;
	GameObject player;
	// Use this for initialization
	void Awake () {
		player = GameObject.FindGameObjectWithTag ("Player");
	}

	void OnTriggerStay2D(Collider2D who)
	{
		if (who.tag == "body" && !PlayerCtrl.beatking) {
			// The upper bound is exclusive, so dmg 5 yields 4 to 6.
			int trp_dmg = Random.Range (dmg - 1, dmg + 2);
			if (transform.position.x < player.transform.position.x) {
				player.SendMessage ("be_atk", new object[]{ trp_dmg, 1 });
			} else {
				player.SendMessage ("be_atk", new object[]{ trp_dmg, -1 });
			}
			if (debuff != 0) {
				btn_uictrl.debuff_ctrl [debuff - 1] = btn_uictrl.debuff_time;
			}
		}
	}
}
