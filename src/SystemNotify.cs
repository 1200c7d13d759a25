/*
 * Handles string notifications: a video-ready flag switches the gift objects on or off, and a
 * bought item index grants gold, tools, undo counts or unlimited lives and opens the matching
 * panel. The ready flag is static and so shared by every instance, and test mode forces it on at
 * start. Once a purchase is handled, the static OnBought action is invoked.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SystemNotify : MonoBehaviour
{
    public static bool isVideoReady=false;
    public GameObject[] gift;
    public static Action OnBought;
    void Start()
    {
        if (DataManager.isTest)
        {
            isVideoReady = true;
        }
        SetGift();
    }
    void SetGift()
    {
        for (int i = 0; i < gift.Length; i++)
        {
            gift[i].SetActive(isVideoReady);
        }
    }
    public void notifyVideoReady(string param)
    {
        // An empty param keeps the previous flag but still refreshes the gifts; "1" sets ready,
        // any other number clears it, and non-numeric text makes int.Parse throw.
        if (param.Length > 0)
        {
            if (int.Parse(param) == 1)
            {
                isVideoReady = true;   
            }
            else
            {
                isVideoReady = false;
            }
        }
        SetGift();
    }
    public void notifyItemBought(string result)
    {
        PlayerPrefs.SetInt("HaveBoughtGold",1);
        // Indexes below 7 read goldShopValue[index - 1], so item 1 reads element 0; 7 adds two of
        // tool 0 to the gold; 8 to 13 are the big gift; 14 only opens a panel.
        int itemIndex = int.Parse(result);
        if (itemIndex<7)
        {
            int gold = DataManager.goldShopValue[itemIndex - 1];
            DataManager.ChangeGoldCount(gold);
            PanelGoldGet.goldValue = gold;
            PanelManager.instance.EnterPanel(PanelType.GoldGet);
        }else if (itemIndex > 7&& itemIndex <= 13)
        {
            // The big gift tier is the number of big gifts bought so far; gold and tools read the
            // same tier because the counter is raised only after both, so tier 0 reads
            // giftGoldValue[0] and giftToolValue[0] and then becomes 1.
            DataManager.ChangeGoldCount(DataManager.giftGoldValue[PlayerPrefs.GetInt("IsBigGiftBought")]);
            PanelManager.instance.EnterPanel(PanelType.BigGiftBonusGet);
        }else if (itemIndex == 14)
        {
            PanelManager.instance.EnterPanel(PanelType.PiggyBankBonus);
        }
        if (itemIndex == 7)
        {
            int gold = DataManager.goldShopValue[itemIndex - 1];
            DataManager.ChangeGoldCount(gold);
            PanelGoldGet.goldValue = gold;
            DataManager.ChangeToolCount(0, 2);
            PanelManager.instance.EnterPanel(PanelType.SaleOffBonus);
        }
        if (itemIndex>=8 && itemIndex <= 13)
        {
            // Grants the tier amount to tool indexes 0 to 5 and the same amount of undos.
            for (int i = 0; i < 6; i++)
            {
                DataManager.ChangeToolCount(i, DataManager.giftToolValue[PlayerPrefs.GetInt("IsBigGiftBought")]);
            }
            DataManager.ChangeUnDoCount(DataManager.giftToolValue[PlayerPrefs.GetInt("IsBigGiftBought")]);
            PlayerPrefs.SetInt("IsBigGiftBought", PlayerPrefs.GetInt("IsBigGiftBought")+1);
        }
        if (itemIndex == 11)
        {
            // Items 11 to 13 also write the unlimited-life stamp; Strength treats it as active for
            // 24 hours, so backdating it 18 or 12 hours leaves 6 or 12 hours, and item 13 gives
            // the full 24.
            PlayerPrefs.SetInt("UnLimitLife_Day", DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("UnLimitLife_Hour", DateTime.Now.Hour-18);
            PlayerPrefs.SetInt("UnLimitLife_Minute", DateTime.Now.Minute);
            PlayerPrefs.SetInt("UnLimitLife_Second", DateTime.Now.Second);
        }
        if (itemIndex == 12)
        {
            PlayerPrefs.SetInt("UnLimitLife_Day", DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("UnLimitLife_Hour", DateTime.Now.Hour-12);
            PlayerPrefs.SetInt("UnLimitLife_Minute", DateTime.Now.Minute);
            PlayerPrefs.SetInt("UnLimitLife_Second", DateTime.Now.Second);
        }
        if (itemIndex == 13)
        {
            PlayerPrefs.SetInt("UnLimitLife_Day", DateTime.Now.DayOfYear);
            PlayerPrefs.SetInt("UnLimitLife_Hour", DateTime.Now.Hour);
            PlayerPrefs.SetInt("UnLimitLife_Minute", DateTime.Now.Minute);
            PlayerPrefs.SetInt("UnLimitLife_Second", DateTime.Now.Second);
        }
        if (OnBought!=null)
        {
            OnBought();
        }
    }
    public void addGold(string param)
    {
        PanelManager.instance.EnterPanel(PanelType.GiftBonus);
    }
   
}
