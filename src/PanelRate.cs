/*
 * Rating prompt where one to four stars just close it. Five stars record the Rate flag and open
 * the platform rating page.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelRate : PanelBase
{
    public GameObject exitButton;
    public override void OnEnter()
    {
        base.OnEnter();
        // The close button is hidden when DataManager.stage is 54.
        exitButton.SetActive(DataManager.stage != 54);
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    public void Star1_4()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.ExitPanel();
    }

    public void Star5()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PlayerPrefs.SetInt("Rate", 1);
        SystemPorting.Open5Star();
        PanelManager.instance.ExitPanel();
    }
}
