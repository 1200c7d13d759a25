/*
 * Shows a gift panel whose Watch button pops it from the panel manager, hides it at once and opens
 * a video ad; in test mode gold is also granted directly.
 */
using UnityEngine;
using DG.Tweening;

public class PanelGift : PanelBase
{
    public override void OnEnter()
    {
        base.OnEnter();
    }

    //点击退出键，关闭面板
    public void Exit()
    {
        PanelManager.instance.ExitPanel();

    }
    public void Watch()
    {
        Exit();
        // Stops any tween on panel so nothing changes its scale after the reset below.
        panel.DOKill();

        gameObject.SetActive(false);
        panel.transform.localScale = Vector3.one;

        AudioManager.instance.PlaySound(SoundName.ButtonClick);

        if (DataManager.isTest)
        {
            GameObject.Find("SystemNotify").GetComponent<SystemNotify>().addGold(string.Empty);   
        }

        SystemPorting.OpenVideoAd(); //调用插件方法来显示视频
    }
}
