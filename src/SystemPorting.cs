/*
 * A static bridge that sends integer codes to a static saveParam method on an Android Java class
 * through AndroidJavaClass. Each public method sends a fixed code; stage events add the stage
 * number to a base of 20000, 30000 or 40000, and purchases add the item index to 50. Full-screen
 * ads are paced by a counter kept in DataManager.
 */
using UnityEngine;
using System;

public class SystemPorting
{
    static string androidPkg = "com.farmer.solitaire.farm.Game";
    /// <summary>
    /// Invoked after code 7 has been sent.
    /// </summary>
    public static Action onOpenMore;
    public static void OpenMore()
    {
        SendMesseageToAndroid(7);
        if (onOpenMore!=null)
        {
            onOpenMore();
        }
    }
    public static void OpenShare()
    {
        SendMesseageToAndroid(1);
    }
    public static void OpenGood()
    {
        SendMesseageToAndroid(0);
    }
    public static void OpenExitDialog()
    {
        SendMesseageToAndroid(2);
    }
    public static void OpenVideoAd()
    {
        SendMesseageToAndroid(8);
    }
    public static void OpenFullScreenAd()
    {
        if (DataManager.showFullAd)
        {
            if (DataManager.CanShowAD())
            {
                DataManager.showFullAdCount++;        
                // With showFullAdRate 3, the third allowed call sends code 3 and resets the
                // counter, but only while GetStageStatus for showFullAdLevel is false; until then
                // the counter keeps rising past the rate.
                if (DataManager.showFullAdCount >= DataManager.showFullAdRate && !DataManager.GetStageStatus(DataManager.showFullAdLevel))
                {
                    DataManager.showFullAdCount = 0;
                    SendMesseageToAndroid(3);
                    Debug.Log("FullAd");
                }
            }
        }
    }
    public static void OpenRateDialog()
    {
        SendMesseageToAndroid(6);
    }
    public static void EnterStage(int stage)
    {
        // Any exception from the Java call is caught here, so a failed send does not reach the
        // caller; stage 12 sends 20012.
        try
        {
            Debug.Log("Enter Level" + stage);
            SendMesseageToAndroid(20000 + stage);
        }
        catch
        {

        }

    }
    public static void WinStage(int stage)
    {
        try
        {
            Debug.Log("Win Level" + stage);
            SendMesseageToAndroid(30000 + stage);
        }
        catch
        {

        }

    }
    public static void LoseStage(int stage)
    {
        try
        {
            Debug.Log("Lose Level" + stage);
            SendMesseageToAndroid(40000 + stage);
        }
        catch
        {

        }

    }
    public static void Open5Star()
    {
        SendMesseageToAndroid(30);
    }
    public static void BuyItem(int itemIndex)
    {
        // Item 7 sends 57.
        SendMesseageToAndroid(50+itemIndex);
    }
    public static void SendMesseageToAndroid(int msg)
    {
        // A new AndroidJavaClass is created for every message.
        AndroidJavaClass jc = new AndroidJavaClass(androidPkg);
        jc.CallStatic("saveParam", msg);
    }
}
