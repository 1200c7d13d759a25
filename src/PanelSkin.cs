/*
 * Skin panel whose only own action closes it.
 */
using UnityEngine;

public class PanelSkin : PanelBase
{
    public override void OnEnter()
    {
        base.OnEnter();
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
