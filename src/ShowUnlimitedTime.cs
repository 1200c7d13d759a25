/*
 * Counts down a 24-hour window from a start moment stored in PlayerPrefs as day of year, hour,
 * minute and second, updating every second and hiding itself once the window is over.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class ShowUnlimitedTime : MonoBehaviour {
    public Text time;
    private void OnEnable()
    {
        InvokeRepeating("ShowTimer", 0, 1);
    }
    void  ShowTimer()
    {
        int timer = (DateTime.Now.DayOfYear - PlayerPrefs.GetInt("UnLimitLife_Day")) * 24 * 60 * 60 + (DateTime.Now.Hour - PlayerPrefs.GetInt("UnLimitLife_Hour")) * 60 * 60 + (DateTime.Now.Minute - PlayerPrefs.GetInt("UnLimitLife_Minute")) * 60 + (DateTime.Now.Second - PlayerPrefs.GetInt("UnLimitLife_Second"));
        // A negative difference means the year rolled over, so the previous year's length in
        // seconds is added.
        if (timer < 0)
            timer += DataManager.DaysOfLastYear() * 24 * 60 * 60;
        if (timer > 24 * 60 * 60) {
            CancelInvoke("ShowTimer");
            gameObject.SetActive(false);
        }
        // Remaining time: 3661 s elapsed leaves 82739 s, shown as 22:58:59.
        timer = 24 * 60 * 60 - timer;
        int h = (int)(timer / (60 * 60));
        int m = timer % (60 * 60) / 60;
        int s = timer % 60;
        string hStr = string.Format("{0:D2}", h);
        string mStr = string.Format("{0:D2}", m);
        string sStr = string.Format("{0:D2}", s);
        time.text = hStr + ":" + mStr + ":" + sStr;
    }
	
}
