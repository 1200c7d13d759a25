/*
 * Moves this object to one of the preset local positions in pos based on the chosen language, so a
 * layout can shift per language. The stored "Language" preference is checked first. When it
 * matches none of the listed names, the device's system language decides. The position is applied
 * once in Start and again each time DataManager raises OnChangeLanguage.
 */
using UnityEngine;

public class ChangePosByLanguage : MonoBehaviour {
    /// <summary>
    /// One local position per language slot, from English at 0 to Russian at 10, so the array needs
    /// at least eleven entries.
    /// </summary>
    public Vector3[] pos;
    void Start() {
        // Subscribed here and removed in OnDestroy, so a destroyed object stops receiving language
        // events.
        DataManager.OnChangeLanguage += ChangePos;
        ChangePos();
    }
    void OnDestroy() {
        DataManager.OnChangeLanguage -= ChangePos;
    }
    /// <summary>
    /// An unset preference reads as an empty string, which matches no case and falls through to the
    /// system-language branch.
    /// </summary>
    void ChangePos() {
        switch (PlayerPrefs.GetString("Language")) {
            case "English":
                transform.localPosition = pos[0];
                break;
            case "Spanish":
                transform.localPosition = pos[1];
                break;
            case "Portuguese":
                transform.localPosition = pos[2];
                break;
            case "Arabic":
                transform.localPosition = pos[3];
                break;
            case "French":
                transform.localPosition = pos[4];
                break;
            case "Japanese":
                transform.localPosition = pos[5];
                break;
            case "German":
                transform.localPosition = pos[6];
                break;
            case "Korean":
                transform.localPosition = pos[7];
                break;
            case "Chinese":
                transform.localPosition = pos[8];
                break;
            case "Indian":
                transform.localPosition = pos[9];
                break;
            case "Russian":
                transform.localPosition = pos[10];
                break;
            default:
                // Only the stored name "Indian" selects slot 9. Chinese Simplified and every
                // system language not listed here use slot 0.
                switch (Application.systemLanguage) {
                    case SystemLanguage.Spanish:
                        transform.localPosition = pos[1];
                        break;
                    case SystemLanguage.Portuguese:
                        transform.localPosition = pos[2];
                        break;
                    case SystemLanguage.Arabic:
                        transform.localPosition = pos[3];
                        break;
                    case SystemLanguage.French:
                        transform.localPosition = pos[4];
                        break;
                    case SystemLanguage.Japanese:
                        transform.localPosition = pos[5];
                        break;
                    case SystemLanguage.German:
                        transform.localPosition = pos[6];
                        break;
                    case SystemLanguage.Korean:
                        transform.localPosition = pos[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        transform.localPosition = pos[8];
                        break;
                    case SystemLanguage.Russian:
                        transform.localPosition = pos[10];
                        break;
                    default:
                        transform.localPosition = pos[0];
                        break;
                }
                break;
        }
    }
}
