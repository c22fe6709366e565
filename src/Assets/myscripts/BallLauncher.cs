/*
 * While the player's "body" collider is inside this trigger, pressing "open" spends one unit of
 * bag count 14 and fires the waiting ball, and shoot then builds the next one. Each waiting ball
 * gets a random sprite index that is also stored as its ColorBall.b_color, so the ball's picture
 * and the color it reports to walls always agree.
 */
using UnityEngine;

public class BallLauncher : MonoBehaviour {
	public GameObject bagUI;

	private bool player_in = false;
	public Transform shoot_point;
	public Transform ball_parent;
	private GameObject ins_ball;
	public GameObject vis_ball;
	public Sprite[] ball_color;
	public AudioSource sound;

	// Use this for initialization
	void Start () {
		setball();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("open")&&player_in){
			if(btn_uictrl.mitem_nm1[14]>0){
				useitem();
				shoot();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D who){
		if(who.tag=="body"){
			player_in = true;
		}
	}
	void OnTriggerExit2D(Collider2D who){
		if(who.tag=="body"){
			player_in = false;
		}
	}

	void useitem(){
		btn_uictrl.mitem_nm1[14]--;
		// A bag slot is cleared only when the count reaches zero, and only the first entry whose
		// mitemno is 15.
		if(btn_uictrl.mitem_nm1[14]<=0)
			for(int i=0;i<btn_uictrl.mybag.Length;i++){
				if(btn_uictrl.mybag[i]!=null && btn_uictrl.mybag[i].GetComponent<itemdeta>().mitemno==15){
					btn_uictrl.mybag[i] = null;
					break;
				}
			}
		if(bagUI.activeSelf) bagUI.SendMessage("showmyitem");
	}

	void setball(){
		ins_ball = Instantiate(vis_ball, shoot_point.position, Quaternion.identity) as GameObject;
		//set ball parent
		ins_ball.transform.SetParent(ball_parent);
		ins_ball.transform.localPosition = shoot_point.localPosition;
		//rand ball color
		int rand = Random.Range(0, ball_color.Length);
		ins_ball.GetComponent<SpriteRenderer>().sprite = ball_color[rand];
		//set ball value
		ins_ball.GetComponent<ColorBall>().b_color = rand;

	}
	void shoot(){
		sound.Play();
		// The ball is detached before it flies so it stops moving with ball_parent.
		ins_ball.transform.parent = null;
		ins_ball.SendMessage("start_fly");
		setball();
	}
}
