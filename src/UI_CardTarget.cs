/*
 * Runs a level's goal panel: an optional combo target plus a row of card targets, the first of
 * which can be blue cards counted by GameManager. Initialize picks which entries of the parallel
 * inspector arrays are in play, copies them into the lists, paints the card faces, then after a
 * one-second pause spins and grows each chosen card in. ShowMark and ShowBlue later tick or clear
 * marks through those lists, while ShowTargetCombo updates the combo text and mark. Initialize
 * only appends to the lists, so ResetData must empty them before the next round.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_CardTarget : MonoBehaviour {

	/// <summary>
	/// The four arrays are parallel and indexed alike, and each must be long enough for the target
	/// count plus two. Entry 0 is the combo target; card targets start at entry 2 with a combo
	/// target and at entry 1 without one, and slots 0 and 1 are shown one at a time to match.
	/// </summary>
	public GameObject[] targetSlot;

	public GameObject[] targetCard;

	public GameObject[] targetMarkSlot;

	public GameObject[] targetMark;

	/// <summary>
	/// The lists hold the entries in use this round, in the order ShowMark and ShowBlue index them.
	/// </summary>
	private List<GameObject> targetSlotList = new List<GameObject>();

	private List<GameObject> targetCardList = new List<GameObject>();

	private List<GameObject> targetMarkSlotList = new List<GameObject>();

	private List<GameObject> targetMarkList = new List<GameObject>();

	private Vector3[] fishOriginalPos;

	private Vector3[] fishOriginalScale;

	/// <summary>
	/// Index 0 is the face of a normal card and index 1 the face of a blue card.
	/// </summary>
	public Sprite[] cardSprite;

	public Image mapBg;

	/// <summary>
	/// Index 1 is shown while a blue mark is on and index 0 after it is cleared.
	/// </summary>
	public Sprite[] mapSprite;

	public Text targetComboText;

	public IEnumerator Initialize(int targetCombo,int targetLength){
		// Blue cards fill the first target positions, so the row grows by their count.
		targetLength += GameManager.instance.blueCardCount;
		for (int i = 0; i < targetCard.Length; i++) {
			targetCard[i].SetActive (false);
			targetMark[i].SetActive(false);
			targetMarkSlot[i].SetActive(false);
		}

		// Example: with a combo target and 4 targets after the blue count is added, the lists take
		// entries 0, 2, 3, 4 and 5; without one they take entries 1 to 4.
		if (targetCombo > 0) {
			targetSlot[0].SetActive(true);
			targetSlot[1].SetActive(false);
			targetSlotList.Add(targetSlot[0]);
			targetCardList.Add(targetCard[0]);
			targetMarkSlotList.Add(targetMarkSlot[0]);
			targetMarkList.Add(targetMark[0]);
			for (int i = 0; i < targetLength; i++) {
					targetSlotList.Add(targetSlot[i + 2]);
					targetCardList.Add(targetCard[i + 2]);
					targetMarkSlotList.Add(targetMarkSlot[i + 2]);
					targetMarkList.Add(targetMark[i + 2]);
			}
		} else {
			targetSlot[1].SetActive(true);
			targetSlot[0].SetActive(false);
			for (int i = 0; i < targetLength; i++) {
					targetSlotList.Add(targetSlot[i + 1]);
					targetCardList.Add(targetCard[i + 1]);
					targetMarkList.Add(targetMark[i + 1]);
					targetMarkSlotList.Add(targetMarkSlot[i + 1]);
			}
		}

		// Blue cards come first among the cards: with a count of 2, cards 1 and 2 get
		// cardSprite[1], or cards 2 and 3 with a combo target.
		for (int i = 1; i < targetCard.Length; i++) {
			targetCard[i].GetComponent<Image>().sprite = cardSprite[0];
		}
		if (GameManager.instance.blueCardCount > 0) {
			for (int i = 1; i <= GameManager.instance.blueCardCount; i++) {
				targetCard[targetCombo > 0 ? i + 1 : i].GetComponent<Image>().sprite = cardSprite[1];
			}
		}

		// Cards stay hidden for this second; then each spins a full turn and scales up from zero
		// over half a second.
		yield return new WaitForSeconds(1.0f);

		for (int i = 0; i < targetCardList.Count; i++) {
			targetCardList[i].SetActive(true);
			targetMarkSlotList[i].SetActive(true);
			targetCardList[i].transform.DORotate(new Vector3(0,0,360),0.5f,RotateMode.LocalAxisAdd).SetEase(Ease.InOutQuad).Play();
			targetCardList[i].transform.DOScale(Vector3.zero,0.5f).From().Play();
		}
		ShowTargetCombo();
	}

	public void ShowMark(int index,bool isShow){
		// The index counts normal targets from 1, so the blue count skips past the blue cards, and
		// the combo entry at list position 0 absorbs the remaining offset. Example with one blue
		// card: index 1 becomes 2, which is list[2], entry 3, with a combo target, and list[1],
		// entry 2, without one.
		index += GameManager.instance.blueCardCount;
		if (isShow) {
			if(GameManager.instance.targetCombo>0){
				// The mark pops in from three times its size in 0.3 s, then punches slightly.
				targetMarkList[index].transform.localScale = Vector3.one*3;
				targetMarkList[index].transform.DOScale(Vector3.one,0.3f).SetEase(Ease.InQuad).Play().OnComplete(()=>{
					targetMarkList[index].transform.DOPunchScale(Vector3.one*0.1f,0.5f,10,1f).Play();
				});
				targetMarkList[index].SetActive(true);
			}else{
				targetMarkList[index-1].transform.localScale = Vector3.one*3;
				targetMarkList[index-1].transform.DOScale(Vector3.one,0.3f).SetEase(Ease.InQuad).Play().OnComplete(()=>{
					targetMarkList[index-1].transform.DOPunchScale(Vector3.one*0.1f,0.5f,10,1f).Play();
				});
				targetMarkList[index-1].SetActive(true);
			}
		} else {
			if(GameManager.instance.targetCombo>0){
				targetMarkList [index].SetActive (false);
			}else{
				targetMarkList [index-1].SetActive (false);
			}
		}
	}
	public void ShowBlue(int index,bool isShow){
		// Here the index counts blue cards from 1 with no blue offset, so blue card 1 maps to
		// entry 2 with a combo target and entry 1 without one.
		if (index > GameManager.instance.blueCardCount) {
			return;
		}
		if (isShow) {
			mapBg.sprite = mapSprite[1];
			if(GameManager.instance.targetCombo>0){
				targetMarkList[index].transform.localScale = Vector3.one*3;
				targetMarkList[index].transform.DOScale(Vector3.one,0.3f).SetEase(Ease.InQuad).Play().OnComplete(()=>{
					targetMarkList[index].transform.DOPunchScale(Vector3.one*0.1f,0.5f,10,1f).Play();
				});
				targetMarkList[index].SetActive(true);
			}else{
				targetMarkList[index-1].transform.localScale = Vector3.one*3;
				targetMarkList[index-1].transform.DOScale(Vector3.one,0.3f).SetEase(Ease.InQuad).Play().OnComplete(()=>{
					targetMarkList[index-1].transform.DOPunchScale(Vector3.one*0.1f,0.5f,10,1f).Play();
				});
				targetMarkList[index-1].SetActive(true);
			}
		} else {
			mapBg.sprite = mapSprite[0];
			if(GameManager.instance.targetCombo>0){
				targetMarkList[index].SetActive(false);
			}else{
				targetMarkList[index - 1].SetActive(false);
			}
		}
	}

	public void ShowTargetCombo(){
		if (GameManager.instance.targetCombo > 0) {
			// Once the goal is reached, the mark pops in only while it is still hidden, so
			// repeated calls don't replay it. Below the goal, the text shows the running combo and
			// the mark is hidden again.
			if(GameManager.instance.currentTargetCombo >= GameManager.instance.targetCombo){
				targetComboText.text = GameManager.instance.currentTargetCombo+"/"+GameManager.instance.targetCombo;
				if(!targetMark[0].activeSelf){
					targetMark[0].transform.localScale = Vector3.one*3;
					targetMark[0].transform.DOScale(Vector3.one,0.3f).SetEase(Ease.InQuad).Play().OnComplete(()=>{
						targetMark[0].transform.DOPunchScale(Vector3.one*0.1f,0.5f,10,1f).Play();
					});
					targetMark[0].SetActive(true);
				}
			}else{
				targetComboText.text = GameManager.instance.currentCombo+"/"+GameManager.instance.targetCombo;
				if(targetMark[0].activeSelf){
					targetMark[0].SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Mark slots are left as they are; Initialize hides them again on the next round.
	/// </summary>
	public void ResetData(){
		targetSlotList.Clear();
		targetCardList.Clear();
		targetMarkList.Clear();
		targetMarkSlotList.Clear();
		for (int i = 0; i < targetCard.Length; i++) {
			targetCard[i].SetActive (false);
			targetMark[i].SetActive (false);
		}
		targetComboText.text = "0/0";
	}
}
