/*
 * Shows the failed level's number in the player's language and offers exit or retry. Both close
 * the panel, recycle all cards, take one strength and reload the Level scene; Retry also sets
 * LevelButtonManager.isRetry first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PanelRetry : PanelBase
{
    public Font[] font;
    public Text levelText;

    public override void OnEnter()
    {
        base.OnEnter();
        ShowLevel();
    }

    /// <summary>
    /// Builds the label in twelve languages, using 12 of str's 16 slots, then picks one by the
    /// saved language name or else the device language. The index order differs from PanelPause's
    /// flag sprites: here Chinese is 8 and Indian is 9.
    /// </summary>
    public void ShowLevel()
    {
        string[] str = new string[16];
        str[0] = string.Format("Level {0}", DataManager.stage);
        str[1] = string.Format("Nivel {0}", DataManager.stage);
        str[2] = string.Format("Nível {0}", DataManager.stage);
        str[3] = string.Format("مستوى {0}", DataManager.stage);
        str[4] = string.Format("Niveau {0}", DataManager.stage);
        str[5] = string.Format("レベル{0}", DataManager.stage);
        str[6] = string.Format("Level {0}", DataManager.stage);
        str[7] = string.Format("레벨 {0}", DataManager.stage);
        str[8] = string.Format("關卡 {0}", DataManager.stage);
        str[9] = string.Format("स्तर {0}", DataManager.stage);
        str[10] = string.Format("Уровень {0}", DataManager.stage);
        str[11] = string.Format("Livello {0}", DataManager.stage);


        // The font is reset on every call so a label shown earlier in font 1 does not keep it;
        // only the Indian text switches to font 1.
        levelText.font = font[0];
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                levelText.text = str[0];
                break;
            case "Spanish":
                levelText.text = str[1];
                break;
            case "Portuguese":
                levelText.text = str[2];
                break;
            case "Arabic":
                levelText.text = str[3];
                break;
            case "French":
                levelText.text = str[4];
                break;
            case "Japanese":
                levelText.text = str[5];
                break;
            case "German":
                // German reuses the English wording.
                levelText.text = str[6];
                break;
            case "Korean":
                levelText.text = str[7];
                break;
            case "Chinese":
                levelText.text = str[8];
                break;
            case "Indian":
                levelText.text = str[9];
                levelText.font = font[1];
                break;
            case "Russian":
                levelText.text = str[10];
                break;
            case "Italian":
                levelText.text = str[11];
                break;
            default:
                // The device-language fallback has no Indian case, so font 1 is never chosen here.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        levelText.text = str[1];
                        break;
                    case SystemLanguage.Portuguese:
                        levelText.text = str[2];
                        break;
                    case SystemLanguage.Arabic:
                        levelText.text = str[3];
                        break;
                    case SystemLanguage.French:
                        levelText.text = str[4];
                        break;
                    case SystemLanguage.Japanese:
                        levelText.text = str[5];
                        break;
                    case SystemLanguage.German:
                        levelText.text = str[6];
                        break;
                    case SystemLanguage.Korean:
                        levelText.text = str[7];
                        break;
                    case SystemLanguage.Chinese:
                        levelText.text = str[8];
                        break;
                    case SystemLanguage.Russian:
                        levelText.text = str[10];
                        break;
                    case SystemLanguage.Italian:
                        levelText.text = str[11];
                        break;
                    default:
                        levelText.text = str[0];
                        break;
                }
                break;
        }
    }

    public void Exit()
    {
        StartCoroutine(QuitLevel());
    }

    public void Retry()
    {
        // Set before the coroutine starts, so it is already in place when the Level scene loads.
        LevelButtonManager.isRetry = true;
        StartCoroutine(QuitLevel());
    }

    /// <summary>
    /// Closes the panel, recycles the cards and takes one strength at once, then waits 0.4 seconds
    /// before loading Level from Play. Exit and Retry share this path, so both cost one strength.
    /// </summary>
    IEnumerator QuitLevel()
    {
        PanelManager.instance.ExitPanel();
        GameManager.instance.RecycleAllCard();
        DataManager.ChangeStrengthCount(-1);
        yield return new WaitForSeconds((float)0.4);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }
}
