/*
 * Runs a sale countdown stored in PlayerPrefs as hour, minute and second, ticking once per second
 * through Timer while SaleOff is 0. The sale images and texts are hidden once it ends, and on
 * enable an expired countdown may restart at two hours.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaleOff : MonoBehaviour {

	public Text[] timer;
	public Image[] image;
	public Text[] text;
	
	void OnEnable () {
		// Cancels first so that a re-enable does not leave two repeating Timer calls.
		CancelInvoke("Timer");
		if (PlayerPrefs.GetInt("SaleOff")==0) {
			InvokeRepeating("Timer", 0, 1);
			Show(true);
		}else{
			Show(false);
		}


        int allSecond = PlayerPrefs.GetInt("SaleTimerHour") * 3600 + PlayerPrefs.GetInt("SaleTimerMinute") * 60 + PlayerPrefs.GetInt("SaleTimerSecond");
        if (allSecond <= 0)
        {
            // A restart happens once while stage 30's status is still false and once more while
            // stage 50's is false, each guarded by its own flag and only while HaveBoughtGold is
            // 0.
            if (!DataManager.GetStageStatus(30) && PlayerPrefs.GetInt("ResetSaleOffInLevel30") == 0 && PlayerPrefs.GetInt("HaveBoughtGold") == 0)
            {
                PlayerPrefs.SetInt("ResetSaleOffInLevel30",1);
                PlayerPrefs.SetInt("SaleTimerHour", 2);
                PlayerPrefs.SetInt("SaleTimerMinute", 0);
                PlayerPrefs.SetInt("SaleTimerSecond", 0);
                PlayerPrefs.SetInt("SaleOff", 0);
                Show(true);
                InvokeRepeating("Timer", 0, 1);
            }
            else if (!DataManager.GetStageStatus(50) && PlayerPrefs.GetInt("ResetSaleOffInLevel50") == 0 && PlayerPrefs.GetInt("HaveBoughtGold") == 0)
            {
                PlayerPrefs.SetInt("ResetSaleOffInLevel50",1);
                PlayerPrefs.SetInt("SaleTimerHour", 2);
                PlayerPrefs.SetInt("SaleTimerMinute", 0);
                PlayerPrefs.SetInt("SaleTimerSecond", 0);
                PlayerPrefs.SetInt("SaleOff", 0);
                Show(true);
                InvokeRepeating("Timer", 0, 1);
            }
        }
	}

	public void Show(bool show){
		for (int i = 0; i < image.Length; i++) {
			image[i].enabled = show;
		}
		for (int i = 0; i < text.Length; i++) {
			text[i].enabled =show;
		}
	}

	void Timer(){
		int allSecond = PlayerPrefs.GetInt("SaleTimerHour")*3600+PlayerPrefs.GetInt("SaleTimerMinute")*60+PlayerPrefs.GetInt("SaleTimerSecond");
		if (allSecond<=0) {
			Show(false);
			PlayerPrefs.SetInt("SaleOff", 1);
			CancelInvoke("Timer");
		}else if (PlayerPrefs.GetInt("SaleOff")==0) {
			// The count drops before display; for example 7200 becomes 7199 and is stored as 1,
			// 59, 59.
			allSecond--;
			PlayerPrefs.SetInt("SaleTimerHour", allSecond / 3600);
			PlayerPrefs.SetInt("SaleTimerMinute", allSecond % 3600 / 60);
			PlayerPrefs.SetInt("SaleTimerSecond", allSecond % 60);
		
			for (int i = 0; i < timer.Length; i++) {
				// Each part is zero-padded: 0 plus a one-character string concatenates to "0"
				// before it, so 1:59:59 shows as 01:59:59.
				timer [i].text = (PlayerPrefs.GetInt ("SaleTimerHour").ToString ().Length == 1 ? 0 + PlayerPrefs.GetInt ("SaleTimerHour").ToString () : PlayerPrefs.GetInt ("SaleTimerHour").ToString ()) + ":" + (PlayerPrefs.GetInt ("SaleTimerMinute").ToString ().Length == 1 ? 0 + PlayerPrefs.GetInt ("SaleTimerMinute").ToString () : PlayerPrefs.GetInt ("SaleTimerMinute").ToString ()) + ":" + (PlayerPrefs.GetInt ("SaleTimerSecond").ToString ().Length == 1 ? 0 + PlayerPrefs.GetInt ("SaleTimerSecond").ToString () : PlayerPrefs.GetInt ("SaleTimerSecond").ToString ());
			}
		}else{
			// A nonzero SaleOff with time remaining also ends the sale and stops the ticking.
			Show(false);
			PlayerPrefs.SetInt("SaleOff", 1);
			CancelInvoke("Timer");
		}
	}

}
