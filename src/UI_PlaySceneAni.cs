/*
 * Each time the play screen is enabled, it hides the top and bottom bars, then after 0.2 s slides
 * them in from 300 units beyond their resting places.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class UI_PlaySceneAni : MonoBehaviour {

	public GameObject top;
	
	public GameObject bottom;

	void OnEnable(){
		StartCoroutine (Ani ());
	}

	IEnumerator Ani(){
		top.SetActive (false);
		bottom.SetActive (false);
		yield return new WaitForSeconds (0.2f);
		top.SetActive (true);
		bottom.SetActive (true);
		// From() makes the current position the end point and the offset position the start.
		top.transform.DOLocalMove (top.transform.localPosition + new Vector3 (0, 300, 0), 0.8f).SetEase (Ease.OutQuad).From ().Play ().SetDelay (0.3f);
		bottom.transform.DOLocalMove (bottom.transform.localPosition + new Vector3 (0, -300, 0), 0.8f).SetEase (Ease.OutQuad).From ().Play ().SetDelay (0.3f);
	}
}
