/*
 * Plays a bonus sound, writes the static goldValue into the text and closes itself after 2 s or on
 * Exit. OnExit shrinks the panel to zero over 0.5 s with an InBack ease, then restores its scale
 * and deactivates it, and completes each tween in sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class PanelGoldGet : PanelBase 
{
    /// <summary>
    /// Static and read only in ShowGoldValue, so it must hold the amount before OnEnter runs.
    /// </summary>
    public static int goldValue;
    public Text goldValueText;

    public override void OnEnter()
    {
        AudioManager.instance.PlaySound(SoundName.BonusGet);

        ShowGoldValue();

        base.OnEnter();
        // Closes after 2 s unless the panel was already closed or another panel is above it.
        StartCoroutine(AutoExit());
    }
    public void ShowGoldValue()
    {
        goldValueText.text = goldValue.ToString();
    }

    //点击退出键，关闭面板
    public void Exit()
    {
        PanelManager.instance.ExitPanel();

    }


    public override void OnExit()
    {
        panel.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).Play()
            .OnComplete(() =>
        {
            panel.transform.localScale = Vector3.one;
            gameObject.SetActive(false);
        });
        foreach (var item in sequence)
        {
            item.Complete();
        }
    }

    public IEnumerator AutoExit()
    {
        yield return new WaitForSeconds(2f);
        // The stack check keeps the timer from closing a different panel that is now on top.
        if (gameObject.activeSelf && PanelManager.instance.panelStack.Count > 0 && PanelManager.instance.panelStack.Peek() == this)
        {
            Exit();
        }
    }
}
