/*
 * Shows the piggy bank's gold count and swaps the buy button's look by threshold. Buying item 14
 * starts only once 30 or more gold is saved, and the view refreshes whenever DataManager reports a
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPiggyBank : PanelBase
{
    public GameObject[] TextGo;
    public Text goldCountText;

    public Image buttonImage;
    public Sprite[] buttonSprite;

    /// <summary>
    /// One-shot flags: OnEnter shows each text whose flag is set and then clears it. TextGo must
    /// not have more than 3 entries.
    /// </summary>
    public static bool[] showText = new bool[3];

    public GameObject fullText;
    public override void GetData()
    {
        base.GetData();
        DataManager.OnPiggyBankGoldChange += ShowCount;
    }

    void OnDestroy()
    {
        DataManager.OnPiggyBankGoldChange -= ShowCount;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        ShowCount();
        for (int i = 0; i < TextGo.Length; i++)
        {
            TextGo[i].SetActive(showText[i]);
            showText[i] = false;
        }
    }

    void ShowCount()
    {
        goldCountText.text = DataManager.GetPiggyBankGoldCount().ToString();
        // Sprite 1 is used from 30 gold up and sprite 0 below; the full notice appears from 60.
        buttonImage.sprite = buttonSprite[DataManager.GetPiggyBankGoldCount() >= 30 ? 1 : 0];
        buttonImage.SetNativeSize();
        fullText.SetActive(DataManager.GetPiggyBankGoldCount() >= 60);
    }

    public void Buy()
    {
        if (DataManager.GetPiggyBankGoldCount() >= 30)
        {
            AudioManager.instance.PlaySound(SoundName.ButtonClick);
            if (DataManager.isTest)
            {
                GameObject.Find("SystemNotify").GetComponent<SystemNotify>().notifyItemBought("14");
            }
            SystemPorting.BuyItem(14);
        }
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
