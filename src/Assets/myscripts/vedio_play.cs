/*
 * Shows a MovieTexture on this RawImage, with its audio played on the required AudioSource, and
 * sends the message named finish_do to sc_ctrl once the movie is no longer playing. A click stops
 * playback early and sends the same message.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class vedio_play : MonoBehaviour {
	public GameObject sc_ctrl;
	public string finish_do;
	public MovieTexture movTexture;
	private AudioSource AS_mov;
	// Use this for initialization
	void Start () {
		GetComponent<UnityEngine.UI.RawImage>().texture = movTexture;
		AS_mov = GetComponent<AudioSource>();
		AS_mov.clip = movTexture.audioClip;
		movTexture.Play();
		AS_mov.Play();
	}

	public void be_click(){
		if(movTexture.isPlaying){
			movTexture.Stop();
			AS_mov.Stop();
			is_end();
		}
	}

	// Update is called once per frame
	void Update () {
		if (!movTexture.isPlaying) {
			is_end();
		}
	}

	void is_end(){
		sc_ctrl.SendMessage(finish_do);
	}
}
