/*
 * Pays out the piggy bank by adding all its gold to the player and showing that amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelPiggyBankBonus : PanelBase
{
    public override void OnEnter()
    {
        base.OnEnter();
    }

    public void GetBonus()
    {
        PanelManager.instance.ExitPanel();
        DataManager.ChangeGoldCount(DataManager.GetPiggyBankGoldCount());
        PanelGoldGet.goldValue = DataManager.GetPiggyBankGoldCount();
        PanelManager.instance.EnterPanel(PanelType.GoldGet);
        // The reset comes last because both lines above read the count.
        DataManager.SetPiggyBankGoldCount(0);
    }
}
