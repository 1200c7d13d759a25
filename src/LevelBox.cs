using UnityEngine;

/// <summary>
/// A treasure box on the map. Once its level is passed (the next stage unlocked), the first
/// ShowBox hands its bonus to PanelBoxBonusPanel and returns true; a PlayerPrefs flag keeps it
/// from paying twice.
/// </summary>
public class LevelBox : MonoBehaviour
{
    public int level;
    /// <summary>
    /// Gold, tools 0 to 2, and an animal type (1-based, 0 for none), as PanelBoxBonusPanel.bonus.
    /// </summary>
    public int[] bonus = new int[5];

    public bool ShowBox()
    {
        if (DataManager.GetStageStatus(level + 1) || PlayerPrefs.GetInt("LevelBox" + level) == 1)
            return false;
        PlayerPrefs.SetInt("LevelBox" + level, 1);
        PanelBoxBonusPanel.bonus = bonus;
        return true;
    }
}
