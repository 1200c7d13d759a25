using UnityEngine;

/// <summary>
/// The language choice over the pause panel: each button passes its language's name as the saved
/// "Language" preference spells it.
/// </summary>
public class PanelLanguage : PanelBase
{
    public void ChooseLanguage(string language)
    {
        PlayerPrefs.SetString("Language", language);
        DataManager.OnChangeLanguage();
        PanelManager.instance.ExitPanel();
    }
}
