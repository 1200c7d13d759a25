/*
 * Drives the combo counter: it draws the count as one or two digit sprites, slides the counter in
 * once the count reaches three, lights fire effects from five, and at set counts plays voice
 * lines, congratulation banners and GameManager bonus coroutines. ShowCombo is the entry point,
 * and ResetData returns everything to a count of zero.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UI_Combo : MonoBehaviour {
	
	public GameObject comboGo;

	public GameObject[] fireGo;

	public Image[] numImage;

	public Sprite[] numSprite;

	public float width;

	public Image congratulateImage;

	public Image congratulateLightImage;

	public Sprite[] congratulateSprite;

	private Vector3 showPos = new Vector3(-78,-15,0);
	
	private Vector3 hidePos = new Vector3(500,-15,0);
	

	public void ShowCombo(int comboValue,bool canBonus){
		ShowComboValue (comboValue);
		// DOKill stops any slide still running, so a fresh move doesn't fight an older one.
		if (comboValue >= 3) {
			comboGo.transform.DOKill();
			comboGo.transform.DOLocalMove(showPos,0.5f).Play().SetEase(Ease.InOutQuad);
			comboGo.SetActive(true);
		} else {
			comboGo.SetActive(false);
			comboGo.transform.DOKill();
			comboGo.transform.DOLocalMove(hidePos,0.5f).Play().SetEase(Ease.InOutQuad);
		}
		// A saved version above 1.28 grants a single normal bonus at exactly 20. Otherwise a bonus
		// comes every fifth step from 15, and multiples of ten give a joker: 15 normal, 20 joker,
		// 25 normal, 30 joker.
		if (PlayerPrefs.GetFloat ("Version") > 1.28f) {
			if(canBonus){
				if(comboValue == 20){
					StartCoroutine(GameManager.instance.ComboBonusNormal(1,1));
				}
				ShowCongratulate(comboValue);
			}
		} else {
			if(canBonus){
				if(comboValue>=15 && comboValue % 5 == 0){
					if(comboValue % 10 == 0){
						StartCoroutine(GameManager.instance.ComboBonusJoker(1));
					}else{
						StartCoroutine(GameManager.instance.ComboBonusNormal(1,1));
					}
				}
				ShowCongratulate(comboValue);
			}
		}
		for (int i = 0; i < fireGo.Length; i++) {
			fireGo[i].SetActive ((comboValue >= 5));
		}
		
	}
	
	private void ShowComboValue(int comboValue){
		// Example: 27 shows sprites 2 and 7. The sound offset (v-10)/5 gives CommentPerfect for 10
		// and the eighth sound from it for 45.
		if(comboValue >= 10){
			numImage[0].gameObject.SetActive(true);
			numImage[1].gameObject.SetActive(true);

			numImage[0].sprite = numSprite[comboValue / 10];
			numImage[1].sprite = numSprite[comboValue % 10];
			if(comboValue <= 45 && (comboValue % 5 == 0)){
				AudioManager.instance.PlaySound(SoundName.CommentPerfect+(comboValue-10)/5);
			}
		}else{
			numImage[1].gameObject.SetActive(false);
			numImage[0].gameObject.SetActive(true);
			numImage[0].sprite = numSprite[comboValue];
		}
	}

	public void ResetData(){
		ShowCombo (0, false);
	}

	public void ShowCongratulate(int comboValue){
		if (comboValue > 45) {
			return;
		}
		// Banners fire at multiples of five from 10 to 45, using sprite comboValue/5-2, which is 0
		// for 10 and 7 for 45. Each banner fades in over 0.6 s while growing, holds 0.5 s, then
		// fades out and is hidden.
		if(comboValue >= 10 && comboValue % 5 == 0){
			congratulateImage.color = new Color(1,1,1,0);
			congratulateLightImage.color = new Color(1,1,1,0);
			congratulateImage.transform.localScale = Vector3.one*0.5f;
			congratulateImage.gameObject.SetActive(true);
			congratulateImage.sprite = congratulateSprite[comboValue /5  - 2 ];
			congratulateImage.SetNativeSize();
			congratulateImage.transform.DOScale(Vector3.one*1.8f,1.4f).Play();
			congratulateImage.DOFade(1,0.6f).Play().OnComplete(()=>{
				congratulateImage.DOFade(0,0.3f).SetDelay(0.5f).Play().OnComplete(()=>{
					congratulateImage.gameObject.SetActive(false);
				});
			});
			
			congratulateLightImage.DOFade(1,0.6f).Play().OnComplete(()=>{
				congratulateLightImage.DOFade(0,0.3f).SetDelay(0.5f).Play();
			});

		}
	}
}
