using UnityEngine;

/// <summary>
/// The Play screen's UI parts that GameManager drives.
/// </summary>
public class GameUIManager : MonoBehaviour
{
    public static GameUIManager instance;

    public UI_CardTarget cardTarget;
    public UI_Combo combo;
    public UI_ScoreTarget scoreTarget;
    public UI_SaveArea saveArea;
    public UI_Level level;
    public StartTip startTip;
    public ShowNumber score;

    void Awake()
    {
        instance = this;
    }
}
