/*
 * Sets a Text's font and string from per-language arrays. The stored "Language" preference selects
 * the slot. When it matches none of the names, the system language is used instead, falling back
 * to slot 0. The text is set in Start and again on each OnChangeLanguage event, and the suffix s
 * is appended every time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Language : MonoBehaviour
{
    Text text;
    /// <summary>
    /// Slots run from English at 0 to Italian at 11, so both arrays need at least twelve entries in
    /// the same order.
    /// </summary>
    public Font[] textFont;
    public string[] textValue;
    /// <summary>
    /// Suffix appended after the localized text; a null value leaves the text unchanged.
    /// </summary>
    internal string s = null;
    void Start() {
        text = GetComponent<Text>();
        ShowLanguage();
        // Subscribed after the first display, and OnDestroy removes it.
        DataManager.OnChangeLanguage += ShowLanguage;
    }
    void OnDestroy() {
        DataManager.OnChangeLanguage -= ShowLanguage;
    }

    /// <summary>
    /// Public and callable before Start, so the Text component is fetched here if it is still
    /// unset.
    /// </summary>
    public void ShowLanguage() {
        if (text == null) {
            text = GetComponent<Text>();
        }
        switch (PlayerPrefs.GetString("Language")) {
            case "English":
                text.font = textFont[0];
                text.text = textValue[0];
                break;
            case "Spanish":
                text.font = textFont[1];
                text.text = textValue[1];
                break;
            case "Portuguese":
                text.font = textFont[2];
                text.text = textValue[2];
                break;
            case "Arabic":
                text.font = textFont[3];
                text.text = textValue[3];
                break;
            case "French":
                text.font = textFont[4];
                text.text = textValue[4];
                break;
            case "Japanese":
                text.font = textFont[5];
                text.text = textValue[5];
                break;
            case "German":
                text.font = textFont[6];
                text.text = textValue[6];
                break;
            case "Korean":
                text.font = textFont[7];
                text.text = textValue[7];
                break;
            case "Chinese":
                text.font = textFont[8];
                text.text = textValue[8];
                break;
            case "Indian":
                text.font = textFont[9];
                text.text = textValue[9];
                break;
            case "Russian":
                text.font = textFont[10];
                text.text = textValue[10];
                break;
            case "Italian":
                text.font = textFont[11];
                text.text = textValue[11];
                break;
            default:
                // Only the stored name "Indian" selects slot 9. Chinese Simplified and every
                // system language not listed here use slot 0.
                switch (Application.systemLanguage) {
                    case SystemLanguage.Spanish:
                        text.font = textFont[1];
                        text.text = textValue[1];
                        break;
                    case SystemLanguage.Portuguese:
                        text.font = textFont[2];
                        text.text = textValue[2];
                        break;
                    case SystemLanguage.Arabic:
                        text.font = textFont[3];
                        text.text = textValue[3];
                        break;
                    case SystemLanguage.French:
                        text.font = textFont[4];
                        text.text = textValue[4];
                        break;
                    case SystemLanguage.Japanese:
                        text.font = textFont[5];
                        text.text = textValue[5];
                        break;
                    case SystemLanguage.German:
                        text.font = textFont[6];
                        text.text = textValue[6];
                        break;
                    case SystemLanguage.Korean:
                        text.font = textFont[7];
                        text.text = textValue[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        text.font = textFont[8];
                        text.text = textValue[8];
                        break;
                    case SystemLanguage.Russian:
                        text.font = textFont[10];
                        text.text = textValue[10];
                        break;
                    case SystemLanguage.Italian:
                        text.font = textFont[11];
                        text.text = textValue[11];
                        break;
                    default:
                        text.font = textFont[0];
                        text.text = textValue[0];
                        break;
                }
                break;
        }
        // Applied after every branch, so a suffix set by other code survives language changes. For
        // example, textValue "Level" with s " 5" shows "Level 5".
        text.text += s;
    }
}
