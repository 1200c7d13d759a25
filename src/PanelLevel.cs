using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Level and LevelHard panels: the chosen stage, the three pre-level tools (DataManager tools
/// 3 to 5) and Play. A tool can be chosen once it is unlocked and owned; Play spends the chosen
/// ones and enters the Play screen, or opens the lives shop when no life is left.
/// </summary>
public class PanelLevel : PanelBase
{
    public static bool[] isUseLevelTool = new bool[3];

    public Font[] font;
    public Text levelText;
    public GameObject[] toolLock;
    public Text[] toolCount;
    public GameObject[] toolChoose;

    // Same order as the texts of PanelRetry.ShowLevel; index 9 (Indian) takes font[1].
    private static string[] language = { "English", "Spanish", "Portuguese", "Arabic", "French", "Japanese", "German", "Korean", "Chinese", "Indian", "Russian", "Italian" };
    private static string[] levelName = { "Level {0}", "Nivel {0}", "Nível {0}", "مستوى {0}", "Niveau {0}", "レベル{0}", "Level {0}", "레벨 {0}", "關卡 {0}", "स्तर {0}", "Уровень {0}", "Livello {0}" };

    public override void OnEnter()
    {
        base.OnEnter();
        ShowLevel();
        ShowTool();
    }

    public void ShowLevel()
    {
        int index = Array.IndexOf(language, PlayerPrefs.GetString("Language"));
        if (index < 0)
            index = Math.Max(0, Array.IndexOf(language, Application.systemLanguage.ToString()));
        levelText.font = font[index == 9 ? 1 : 0];
        levelText.text = string.Format(levelName[index], DataManager.stage);
    }

    public void ShowTool()
    {
        for (int i = 0; i < isUseLevelTool.Length; i++)
        {
            bool isLock = DataManager.GetToolStatus(i + 3);
            toolLock[i].SetActive(isLock);
            toolCount[i].gameObject.SetActive(!isLock);
            toolCount[i].text = DataManager.GetToolCount(i + 3).ToString();
            toolChoose[i].SetActive(isUseLevelTool[i]);
        }
    }

    public void ChooseTool(int index)
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        if (DataManager.GetToolStatus(index + 3) || DataManager.GetToolCount(index + 3) <= 0)
            return;
        isUseLevelTool[index] = !isUseLevelTool[index];
        ShowTool();
    }

    public void Play()
    {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // Seconds since the UnLimitLife stamp, as DataManager.ChangeStrengthCount counts them.
        int span = (DateTime.Now.DayOfYear - PlayerPrefs.GetInt("UnLimitLife_Day")) * 24 * 60 * 60
            + (DateTime.Now.Hour - PlayerPrefs.GetInt("UnLimitLife_Hour")) * 60 * 60
            + (DateTime.Now.Minute - PlayerPrefs.GetInt("UnLimitLife_Minute")) * 60
            + (DateTime.Now.Second - PlayerPrefs.GetInt("UnLimitLife_Second"));
        if (span < 0)
            span += DataManager.DaysOfLastYear() * 24 * 60 * 60;
        if (DataManager.GetStrengthCount() <= 0 && span >= 24 * 60 * 60)
        {
            PanelManager.instance.EnterPanel(PanelType.LivesShop);
            return;
        }
        for (int i = 0; i < isUseLevelTool.Length; i++)
        {
            if (isUseLevelTool[i])
                DataManager.ChangeToolCount(i + 3, -1);
        }
        SceneManager.instance.LoadScene(SceneType.Level, SceneType.Play);
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }
}
