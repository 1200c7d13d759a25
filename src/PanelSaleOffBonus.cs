/*
 * Bonus notice for the sale whose only action closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSaleOffBonus : PanelBase
{
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
