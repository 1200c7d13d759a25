/*
 * On entry the fail panel opens a full-screen ad, plays the fail sound, reports the lost stage
 * once per game and takes one strength point. It then fills in the remaining strength, the stage's
 * target cards with met or unmet marks, and a localized level label. Exit, OnExit and Retry all
 * play a click and load the same pair of scenes. Before loading, Retry may start a two-hour sale
 * timer at stages 30, 50 and 70 and sets the static retry flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelFail : PanelBase
{

		public Text heartCount;
		public Font[] font;
		public Text levelText;

		public GameObject comboCard;
		public GameObject comboMark;
		public GameObject[] normalCard;
		public GameObject[] noramlMark;
		public Sprite[] markSprite;
		public Sprite[] cardSprite;

		public override void GetData ()
		{
				base.GetData ();
		}

		public override void OnEnter ()
		{
				SystemPorting.OpenFullScreenAd ();
				AudioManager.instance.PlaySound (SoundName.Fail);

				// The isEndGame latch lets LoseStage fire at most once while it stays true, but
				// the strength charge below has no guard and runs on every entry.
				if (!DataManager.isEndGame) {
						DataManager.isEndGame = true;
						SystemPorting.LoseStage (DataManager.stage);
				}
				DataManager.ChangeStrengthCount (-1);

				base.OnEnter ();

				heartCount.text = DataManager.GetStrengthCount ().ToString ();
				
				ShowTarget ();
				ShowLevel ();
		}

		public void ShowLevel ()
		{
				// Indices used by the switch below: 0 English, 1 Spanish, 2 Portuguese, 3 Arabic,
				// 4 French, 5 Japanese, 6 German (same text as English), 7 Korean, 8 Chinese, 9
				// for the saved value "Indian", 10 Russian, 11 Italian. Only the "Indian" case
				// swaps font[0] for font[1].
				string[] levelNames = new string[] {
						string.Format ("Level {0}", DataManager.stage),
						string.Format ("Nivel {0}", DataManager.stage),
						string.Format ("Nível {0}", DataManager.stage),
						string.Format ("مستوى {0}", DataManager.stage),
						string.Format ("Niveau {0}", DataManager.stage),
						string.Format ("レベル{0}", DataManager.stage),
						string.Format ("Level {0}", DataManager.stage),
						string.Format ("레벨 {0}", DataManager.stage),
						string.Format ("關卡{0}", DataManager.stage),
						string.Format ("स्तर {0}", DataManager.stage),
						string.Format ("Уровень {0}", DataManager.stage),
						string.Format ("Livello{0}", DataManager.stage)
				};
				levelText.font = font [0];
				// A saved "Language" value wins; a missing or unknown value falls back to the
				// device language, and anything unmatched there shows index 0.
				switch (PlayerPrefs.GetString ("Language")) {
				case "English":		
						levelText.text = levelNames [0];
						break;
				case "Spanish":
						levelText.text = levelNames [1];
						break;
				case "Portuguese":
						levelText.text = levelNames [2];
						break;
				case "Arabic":
						levelText.text = levelNames [3];
						break;
				case "French":
						levelText.text = levelNames [4];
						break;
				case "Japanese":
						levelText.text = levelNames [5];
						break;
				case "German":
						levelText.text = levelNames [6];
						break;
				case "Korean":
						levelText.text = levelNames [7];
						break;
				case "Chinese":
						levelText.text = levelNames [8];
						break;
				case "Indian":
						levelText.text = levelNames [9];
						levelText.font = font [1];
						break;
				case "Russian":
						levelText.text = levelNames [10];
						break;
				case "Italian":
						levelText.text = levelNames [11];
						break;				
				default:
						// No device-language case maps to index 9, so that label appears only when
						// "Indian" is saved. Of the Chinese variants only ChineseTraditional is
						// matched; the others get index 0.
						switch (Application.systemLanguage) {	
						case SystemLanguage.Spanish:		
								levelText.text = levelNames [1];
								break;
						case SystemLanguage.Portuguese:		
								levelText.text = levelNames [2];
								break;
						case SystemLanguage.Arabic:		
								levelText.text = levelNames [3];
								break;
						case SystemLanguage.French:		
								levelText.text = levelNames [4];
								break;
						case SystemLanguage.Japanese:		
								levelText.text = levelNames [5];
								break;
						case SystemLanguage.German:		
								levelText.text = levelNames [6];
								break;
						case SystemLanguage.Korean:		
								levelText.text = levelNames [7];
								break;
						case SystemLanguage.ChineseTraditional:		
								levelText.text = levelNames [8];
								break;
						case SystemLanguage.Russian:		
								levelText.text = levelNames [10];
								break;
						case SystemLanguage.Italian:		
								levelText.text = levelNames [11];
								break;
						default:
								levelText.text = levelNames [0];
								break;
						}		
						break;
				}
		}

		public void Exit ()
		{
				AudioManager.instance.PlaySound (SoundName.ButtonClick);
				SceneManager.instance.LoadScene (SceneType.Play, SceneType.Level);
		}

		public override void OnExit ()
		{
				OnLoadScene ();
				AudioManager.instance.PlaySound (SoundName.ButtonClick);
				SceneManager.instance.LoadScene (SceneType.Play, SceneType.Level);
		}

		public void Retry ()
		{
				AudioManager.instance.PlaySound (SoundName.ButtonClick);
				if (PlayerPrefs.GetInt ("NoAds") == 0) {
						// Each threshold fires once, tracked by its ShowGift flag, and the three
						// checks are independent. A first retry at stage 72 runs all three, and
						// each writes the current time and a 2:00:00 timer. All three flags end at
						// 1.
						if (PlayerPrefs.GetInt ("ShowGift30") == 0 && DataManager.stage >= 30) {
								PlayerPrefs.SetInt ("ShowGift30", 1);
								PlayerPrefs.SetInt ("SaleHour", System.DateTime.Now.Hour);
								PlayerPrefs.SetInt ("SaleMinute", System.DateTime.Now.Minute);
								PlayerPrefs.SetInt ("SaleSecond", System.DateTime.Now.Second);
								PlayerPrefs.SetInt ("SaleTimerHour", 2);
								PlayerPrefs.SetInt ("SaleTimerMinute", 0);
								PlayerPrefs.SetInt ("SaleTimerSecond", 0);
								LevelButtonManager.isSale = true;
						}
						if (PlayerPrefs.GetInt ("ShowGift50") == 0 && DataManager.stage >= 50) {
								PlayerPrefs.SetInt ("ShowGift50", 1);
								PlayerPrefs.SetInt ("SaleHour", System.DateTime.Now.Hour);
								PlayerPrefs.SetInt ("SaleMinute", System.DateTime.Now.Minute);
								PlayerPrefs.SetInt ("SaleSecond", System.DateTime.Now.Second);
								PlayerPrefs.SetInt ("SaleTimerHour", 2);
								PlayerPrefs.SetInt ("SaleTimerMinute", 0);
								PlayerPrefs.SetInt ("SaleTimerSecond", 0);
								LevelButtonManager.isSale = true;
						}
						if (PlayerPrefs.GetInt ("ShowGift70") == 0 && DataManager.stage >= 70) {
								PlayerPrefs.SetInt ("ShowGift70", 1);
								PlayerPrefs.SetInt ("SaleHour", System.DateTime.Now.Hour);
								PlayerPrefs.SetInt ("SaleMinute", System.DateTime.Now.Minute);
								PlayerPrefs.SetInt ("SaleSecond", System.DateTime.Now.Second);
								PlayerPrefs.SetInt ("SaleTimerHour", 2);
								PlayerPrefs.SetInt ("SaleTimerMinute", 0);
								PlayerPrefs.SetInt ("SaleTimerSecond", 0);
								LevelButtonManager.isSale = true;
						}
				}
				// isSale is static and is not cleared here, so once it is true, from this call or
				// an earlier one, the load is not flagged as a retry.
				LevelButtonManager.isRetry = !LevelButtonManager.isSale;
				SceneManager.instance.LoadScene (SceneType.Play, SceneType.Level);
		}

		public void ShowTarget ()
		{
				// Every slot is hidden first so slots from a larger target don't stay visible;
				// noramlMark must be at least as long as normalCard.
				comboCard.SetActive (false);
				comboMark.SetActive (false);
				for (int i = 0; i < normalCard.Length; i++) {
						normalCard [i].SetActive (false);
						noramlMark [i].SetActive (false);
				}
				if (GameManager.instance.targetCombo > 0) {
						comboCard.SetActive (true);
						comboMark.SetActive (true);
						// markSprite[0] marks a met target and markSprite[1] an unmet one; the
						// combo counts as met once currentTargetCombo reaches targetCombo.
						comboMark.GetComponent<Image> ().sprite = GameManager.instance.currentTargetCombo >= GameManager.instance.targetCombo ? markSprite [0] : markSprite [1];
						comboMark.GetComponent<Image> ().SetNativeSize ();
						
						// In combo mode slot 0 stays hidden and card targets fill slots 1 to
						// targetCard. With targetCard 3 and currentTargetCard 2, slots 1 and 2 get
						// the met mark and slot 3 the unmet one.
						for (int i = 1; i < GameManager.instance.targetCard+1; i++) {
								normalCard [i].SetActive (true);
								normalCard [i].GetComponent<Image> ().sprite = cardSprite [0];
								noramlMark [i].SetActive (true);
								noramlMark [i].GetComponent<Image> ().sprite = i < GameManager.instance.currentTargetCard + 1 ? markSprite [0] : markSprite [1];
								noramlMark [i].GetComponent<Image> ().SetNativeSize ();
						}
						
				} else {
						comboCard.SetActive (false);
						comboMark.SetActive (false);
						// Blue cards take the first blueCardCount slots with cardSprite[1], then
						// normal targets follow with cardSprite[0]; both arrays need targetCard +
						// blueCardCount entries.
						for (int i = 0; i < GameManager.instance.targetCard+GameManager.instance.blueCardCount; i++) {
								normalCard [i].SetActive (true);
								noramlMark [i].SetActive (true);
								if (i < GameManager.instance.blueCardCount) {
										normalCard [i].GetComponent<Image> ().sprite = cardSprite [1];
										noramlMark [i].GetComponent<Image> ().sprite = i < GameManager.instance.currentBlueCard ? markSprite [0] : markSprite [1];
										noramlMark [i].GetComponent<Image> ().SetNativeSize ();
								} else {
										normalCard [i].GetComponent<Image> ().sprite = cardSprite [0];
										// Take blueCardCount 2, targetCard 3, currentBlueCard 1
										// and currentTargetCard 2: slots 0, 2 and 3 get the met
										// mark, and slots 1 and 4 the unmet one.
										noramlMark [i].GetComponent<Image> ().sprite = i - GameManager.instance.blueCardCount < GameManager.instance.currentTargetCard ? markSprite [0] : markSprite [1];
										noramlMark [i].GetComponent<Image> ().SetNativeSize ();
								}
						}
				}
		}
}
