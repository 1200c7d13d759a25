/*
 * Animates the main menu each time it is enabled: the logo drops in and then bobs forever, and the
 * play and more buttons pop in one after another. The play button then repeats a
 * squash-and-stretch wiggle. On Start it also begins loading content for three panels.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class UI_MainSceneAni : MonoBehaviour {

	public PanelDownload download;
	
	public PanelMoreGame moreGame;

	public PanelPause pause;

	public GameObject logo;

	public GameObject playButton;

	public GameObject moreButton;

	private float logoPosY;

	void Awake(){
		// The logo's place in the scene, where each Ani starts from and bobs below.
		logoPosY = logo.transform.localPosition.y;
	}

	void Start(){
		// The loads run on PanelManager's object, so they keep going even if this menu is switched
		// off.
		PanelManager.instance.StartCoroutine (pause.LoadUrl ());
		PanelManager.instance.StartCoroutine (download.LoadUrl ());
		PanelManager.instance.StartCoroutine (moreGame.LoadText ());
	}

	void OnEnable(){
		// Re-enabling would otherwise stack a second endless bob on the logo; Ani puts the logo
		// back in its place first.
		logo.transform.DOKill ();
		playButton.transform.DOKill ();
		moreButton.transform.DOKill ();
		Ani ();
	}

	void Ani(){
		logo.transform.localPosition = new Vector3 (logo.transform.localPosition.x, logoPosY, logo.transform.localPosition.z);
		// The logo falls from 300 units above over 0.75 s after a 0.3 s delay, then swings between
		// its place and 15 units below it, taking 2 s each way.
		logo.transform.DOLocalMoveY (logoPosY + 300, 0.75f).SetEase (Ease.OutQuad).From ().Play ().SetDelay (0.3f).OnComplete (() =>
		           {
			logo.transform.DOLocalMoveY (logoPosY - 15, 2).SetEase (Ease.Linear).Play ().SetLoops (-1, LoopType.Yoyo);
		});
		playButton.SetActive (false);
		moreButton.SetActive (false);
		StartCoroutine (Ani (playButton, 0.8f, true));	
		// The more button appears only while stage 8's status is false.
		if(!DataManager.GetStageStatus(8)){
			StartCoroutine (Ani (moreButton, 1.0f, false));
		}
	}

	IEnumerator Ani(GameObject go,float time,bool isAni){
		yield return new WaitForSeconds(time);
		go.SetActive (true);
		go.transform.localScale = Vector3.one * 0.5f;
		// The bounce steps the scale 0.5, 1.3, 0.8, 1.05, 0.95, 1 over about 0.62 s. Only the play
		// button then starts the wiggle, and only while this object is active.
		go.transform.DOScale (Vector3.one * 1.3f, 0.13f).SetEase (Ease.Linear).Play ().OnComplete (() => {
			go.transform.DOScale (Vector3.one * 0.8f, 0.13f).SetEase (Ease.Linear).Play ().OnComplete(()=>{
				go.transform.DOScale(Vector3.one*1.05f,0.12f).SetEase(Ease.Linear).Play().OnComplete(()=>{
					go.transform.DOScale(Vector3.one*0.95f,0.12f).SetEase(Ease.Linear).Play().OnComplete(()=>{
						go.transform.DOScale(Vector3.one,0.12f).SetEase(Ease.Linear).Play().OnComplete(()=>{
							if(isAni && this.gameObject.activeSelf){
								StartCoroutine(ButtonAni(go));
							}
						});
					});
				});
		});
		});
	}

	public IEnumerator ButtonAni(GameObject go){
		yield return new WaitForSeconds (1.0f);
		float scale = 0.08f;
		go.transform.DOScale (new Vector3 (1 + scale, 1 - scale / 2, 1), 0.2f).Play ().OnComplete (() => {
			go.transform.DOScale (new Vector3 (1 - scale, 1 + scale / 2, 1), 0.2f).Play ().OnComplete (() => {
				go.transform.DOScale (new Vector3 (1 + scale * 0.8f, 1 - scale / 2, 1), 0.15f).Play ().OnComplete (() => {
					go.transform.DOScale (new Vector3 (1 - scale * 0.8f, 1 + scale / 2, 1), 0.15f).Play ().OnComplete (() => {
						go.transform.DOScale (new Vector3 (1, 1, 1), 0.15f).Play ().OnComplete (() => {
						});
					});
				});
			});
		});
		// The 2 s wait counts from the start of the 0.85 s wiggle, so a new cycle begins every 3
		// s. Each cycle starts a fresh coroutine and lets the current one end.
		yield return new WaitForSeconds (2.0f);
		StartCoroutine (ButtonAni (go));
	}

}
