/*
 * Floating hit text: it moves under the canvas, follows a target given by set_position, rises,
 * fades and destroys itself about one second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class hit_text_set : MonoBehaviour {

	public Color[] hitcolor;

	private GameObject my_canvas , who;
	private RectTransform my_rect;
	private Text my_text;
	private float upfix;
	private float keeptime;
	private float up = 0.01f;

	void Awake(){
		my_canvas = GameObject.FindGameObjectWithTag ("canvas");
		transform.SetParent (my_canvas.transform,true);
		my_rect = GetComponent<RectTransform>();
		my_text = GetComponent<Text> ();
	}

	void Update(){
		if (keeptime > 0) {
			my_rect.position = RectTransformUtility.WorldToScreenPoint(Camera.main , new Vector3(who.transform.position.x,who.transform.position.y+upfix+up,who.transform.position.z));
			if(up < 0.3){
				up += 0.05f;
			}
			my_text.color = new Color(my_text.color.r , my_text.color.g , my_text.color.b , my_text.color.a-0.017f);
			keeptime -= Time.deltaTime;
		} else if (up > 0.01) {
			Destroy(gameObject);
		}
	}
	void change_color(int c){
		my_text.color = hitcolor [c];
	}

	/// <summary>
	/// deta must hold the target GameObject and then a float height offset.
	/// </summary>
	void set_position(object[] deta){
		who = (GameObject)deta [0];
		upfix = (float)deta [1];
		my_rect.position = RectTransformUtility.WorldToScreenPoint(Camera.main , new Vector3(who.transform.position.x,who.transform.position.y+upfix,who.transform.position.z));
		keeptime = 1f;
	}
}
