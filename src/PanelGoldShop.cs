/*
 * GetData hooks ShowGoods to purchase notifications and ShowPiggyBank to piggy-bank gold changes,
 * and OnDestroy unhooks both. Entering plays a one-second scale bounce, shows particles when it
 * ends, and starts looping squash animations on the buttons. It also fills in gold prices, the
 * piggy bank and the big-gift offer. Each purchase goes through SystemPorting.BuyItem with an item
 * index: 8 plus the gift stage for the gift, 14 for the piggy bank. In test mode SystemNotify is
 * told of the purchase directly first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class PanelGoldShop:PanelBase
{
		public GameObject[] buttonAni;
		public GameObject piggyBankGo;
		public Text piggyBankGoldCountText;
		public Image piggyBankButtonImage;
		public Sprite[] piggyBankButtonSprite;

		public GameObject goodsSlot;
		public GameObject gift;
		public Text[] giftToolCountText;
		public Text giftPriceText;
		public Text giftGoldText;
		public ScrollRect scroll;
		public Button giftButton;

		float posY;
	
		public Text[] goldValue;
		public Text[] goldPrice;

		public override void GetData ()
		{
				base.GetData ();
				SystemNotify.OnBought += ShowGoods;
				DataManager.OnPiggyBankGoldChange += ShowPiggyBank;
		}

		void OnDestroy ()
		{
				SystemNotify.OnBought -= ShowGoods;
				DataManager.OnPiggyBankGoldChange -= ShowPiggyBank;
		}

		public override void OnEnter ()
		{
				if (!isGetData) {
						GetData ();
				}

				if (canvas == null) {
						canvas = GetComponent<CanvasGroup> ();
				}
				// DOComplete finishes any running tween so the bounce starts from zero scale. The
				// five steps last 0.3 + 0.28 + 0.17 + 0.17 + 0.08 = 1.0 s, matching the 1 s delay
				// before the particles show.
				panel.DOComplete ();
				panel.transform.localScale = Vector3.zero;
				panel.transform.DOScale (Vector3.one * 1.1f, 0.3f).SetEase (Ease.InOutCubic).Play ().OnComplete (() => {
						panel.transform.DOScale (Vector3.one * 0.95f, 0.28f).SetEase (Ease.InOutCubic).Play ().OnComplete (() => {
								panel.transform.DOScale (Vector3.one * 1.03f, 0.17f).SetEase (Ease.InOutCubic).Play ().OnComplete (() => {
										panel.transform.DOScale (Vector3.one, 0.17f).SetEase (Ease.InOutCubic).Play ().OnComplete (() => {
												panel.transform.DOScale (Vector3.one, 0.08f).SetEase (Ease.InOutCubic).Play ().OnComplete (() => {
												
												});
										});
								});
						});
				});
		
				gameObject.SetActive (true);
				StartCoroutine (ShowParticle (false, 0f));
				StartCoroutine (ShowParticle (true, 1f));
				for (int i = 0; i < buttonAni.Length; i++) {
						StartCoroutine (ButtonAni (buttonAni [i]));
				}
				ShowGoldValue ();
				ShowPiggyBank ();
				ShowGoods ();
		}

		void ShowPiggyBank(){		
				// The piggy bank is hidden once stage status 7 is true; both the button sprite and
				// BuyPiggyBank use the 30-gold threshold.
				piggyBankGo.SetActive (!DataManager.GetStageStatus(7));		
				piggyBankGoldCountText.text = DataManager.GetPiggyBankGoldCount ().ToString ();
				piggyBankButtonImage.sprite = DataManager.GetPiggyBankGoldCount () >= 30 ? piggyBankButtonSprite [1] : piggyBankButtonSprite [0];
		}

		public void BuyPiggyBank(){
				if(DataManager.GetPiggyBankGoldCount()>=30){
				AudioManager.instance.PlaySound (SoundName.ButtonClick);
				if(DataManager.isTest)
				GameObject.Find("SystemNotify").GetComponent<SystemNotify>().notifyItemBought("14");
				SystemPorting.BuyItem(14);
				}
		}

		public void ShowGoods ()
		{
				// Listeners are cleared because this runs on every entry and every OnBought event.
				// The new listener reads IsBigGiftBought at click time, so at stage 2 it buys item
				// 10.
				giftButton.onClick.RemoveAllListeners ();
				if (PlayerPrefs.GetInt ("IsBigGiftBought") < 6) {
						for(int i=0;i<giftToolCountText.Length;i++)
						giftToolCountText [i].text = "x" + DataManager.giftToolValue [PlayerPrefs.GetInt ("IsBigGiftBought")];
						giftGoldText.text = "x" + DataManager.giftGoldValue [PlayerPrefs.GetInt ("IsBigGiftBought")];
						giftPriceText.text = "$" + DataManager.giftPrice [PlayerPrefs.GetInt ("IsBigGiftBought")];
						scroll.enabled = true;
						gift.SetActive (true);
						giftButton.onClick.AddListener (() => {
								Buy (8 + PlayerPrefs.GetInt ("IsBigGiftBought"));
						});
				} else {
						gift.SetActive (false);				
				}
				// Stage status 7 hides the piggy bank and shifts both blocks up 285, and a
				// sold-out gift moves the goods up 340 more. With both, goodsSlot sits at y = -135
				// + 285 + 340 = 490.
				float posY1 = 275 + (DataManager.GetStageStatus (7) ? 285 : 0);
				float posY2 = -135 + (DataManager.GetStageStatus (7) ? 285 : 0) + (PlayerPrefs.GetInt ("IsBigGiftBought") < 6 ? 0 : 340);
				gift.transform.localPosition = new Vector3 (0, posY1, 0);
				goodsSlot.transform.localPosition = new Vector3 (0, posY2, 0);
		}

		public void OpenPiggyBank ()
		{
				PanelPiggyBank.showText = new bool[]{ true, false, false };
				PanelManager.instance.EnterPanel (PanelType.PiggyBank);
		}

		public void OnMove ()
		{

		}

		public void ShowGoldValue ()
		{
				for (int i = 0; i < goldValue.Length; i++) {
						goldValue [i].text = DataManager.goldShopValue [i].ToString ();
				}
				for (int i = 0; i < goldPrice.Length; i++) {
						goldPrice [i].text = "$" + DataManager.goldShopPrice [i].ToString ();	
				}
		}

		IEnumerator ShowParticle (bool show, float time)
		{
				yield return new WaitForSeconds (time);
				for (int i = 0; i < particle.Length; i++) {
						particle [i].SetActive (show);
				}
		}

		public void Exit ()
		{
				StartCoroutine (ShowParticle (false, 0f));
				PanelManager.instance.ExitPanel ();
		}

		public void Buy (int index)
		{
				AudioManager.instance.PlaySound (SoundName.ButtonClick);
				if(DataManager.isTest)
				GameObject.Find("SystemNotify").GetComponent<SystemNotify>().notifyItemBought(index.ToString());
				SystemPorting.BuyItem (index);
		}

		public IEnumerator ButtonAni (GameObject go)
		{
				// Each cycle waits 1 s, starts a 0.85 s squash tween, waits 2 s while it plays,
				// then restarts. A button therefore pulses every 3 s until its object is
				// deactivated, which stops the coroutine.
				yield return new WaitForSeconds (1f);
				float scale = 0.08f;
				go.transform.DOScale (new Vector3 (1 + scale, 1 - scale / 2, 1), 0.2f).Play ().OnComplete (() => {
						go.transform.DOScale (new Vector3 (1 - scale, 1 + scale / 2, 1), 0.2f).Play ().OnComplete (() => {
								go.transform.DOScale (new Vector3 (1 + scale * 0.8f, 1 - scale / 2, 1), 0.15f).Play ().OnComplete (() => {
										go.transform.DOScale (new Vector3 (1 - scale * 0.8f, 1 + scale / 2, 1), 0.15f).Play ().OnComplete (() => {
												go.transform.DOScale (new Vector3 (1f, 1f, 1f), 0.15f).Play ().OnComplete (() => {
							
												});
										});
								});
						});
				});
		
				yield return new WaitForSeconds (2f);
				StartCoroutine (ButtonAni (go));
		}
}
