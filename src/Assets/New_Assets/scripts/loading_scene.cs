/*
 * Fades a full-screen overlay in, then loads a scene asynchronously while a bar's x scale tracks
 * the load progress. load_scene keeps the scene index in static now_scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class loading_scene : MonoBehaviour {

	public GameObject FadeBackground;
	public GameObject bar;


	public static int now_scene = 1;

	void load_scene(int num)
	{
		now_scene = num;
		FadeBackground.SetActive(true);
		FadeBackground.GetComponent<Image>().color = new Color(1,1,1,0.1f);
		bar.GetComponent<RectTransform>().localScale = new Vector3(0.01f,1,1);
		StartCoroutine(loadstart(num));
	}

	IEnumerator loadstart(int which_s)
	{
		while(FadeBackground.GetComponent<Image>().color.a < 1)
		{
			// Alpha rises by twice deltaTime per frame, so from 0.1 it reaches 1 in about 0.45 s.
			FadeBackground.GetComponent<Image>().color = new Color(1,1,1, FadeBackground.GetComponent<Image>().color.a+ Time.deltaTime*2);
			yield return null;
		}
		AsyncOperation sload = Application.LoadLevelAsync(which_s);
		while(!sload.isDone)
		{
			bar.GetComponent<RectTransform>().localScale = new Vector3(sload.progress,1,1);
			yield return null;
		}
	}
}
