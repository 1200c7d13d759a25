/*
 * Pages through help tips: a static tipIndex picks the sprite and the single active text object,
 * and Next and Last step it with clamping while the arrow buttons hide at either end. Because the
 * index is static, the panel reopens on the last tip shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelHelp : PanelBase 
{
    public Image tipImage;
    public Sprite[] tipSprite;
    public GameObject[] text;
    public GameObject lastButton;
    public GameObject nextButton;

    private static int tipIndex = 0;

    public override void OnEnter()
    {
        ShowTip();
        base.OnEnter();
    }
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    void ShowTip()
    {
        tipImage.sprite = tipSprite[tipIndex];
        tipImage.SetNativeSize();

        for (int i = 0; i < text.Length; i++)
        {
            text[i].SetActive(i == tipIndex);
        }
        nextButton.SetActive(tipIndex != text.Length - 1);
        lastButton.SetActive(tipIndex != 0);
    }
    public void Next()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);

        tipIndex++;
        // Clamps to the last index; tipSprite is indexed the same way.
        if (tipIndex >= text.Length - 1)
        {
            tipIndex = text.Length - 1;
        }
        ShowTip();
    }
    public void Last()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);

        tipIndex--;
        if (tipIndex <= 0)
        {
            tipIndex = 0;
        }
        ShowTip();
    }
}
