/*
 * Slides a level-goal banner in from above and back out with DOTween, choosing which goal slot to
 * show from GameManager's blue card count and target combo. The combo goal sentence is formatted
 * into eleven languages in an array, and ShowLanguage picks an entry from the saved "Language"
 * preference, or from the device language when the preference is missing or unrecognised.
 * ShowStartTip fills the array before animating; ShowLanguage only reads it, so when called on its
 * own it shows the texts from the last fill.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StartTip : MonoBehaviour
{
    public GameObject normalSlot;
    public GameObject comboSlot;
    public GameObject blueSlot;
    public GameObject comboText;
    public Font indan;
    public Font normal;
    /// <summary>
    /// Indexes 0 to 10 line up with the cases in ShowLanguage.
    /// </summary>
    string[] textValue=new string[11];
    public void ShowStartTip(int count)
    {
        // For non-negative counts exactly one slot is active: blue cards above zero win, then a
        // positive combo target, else the normal slot; for example blueCardCount 0 and targetCombo
        // 5 show only comboSlot.
        normalSlot.SetActive(GameManager.instance.blueCardCount <= 0 && GameManager.instance.targetCombo <= 0);
        comboSlot.SetActive(GameManager.instance.targetCombo > 0 && GameManager.instance.blueCardCount == 0);
        blueSlot.SetActive(GameManager.instance.blueCardCount > 0);
        ShowTarget();
        // Placing the banner at y 1000 first makes the move slide it down to y 80, and the punch
        // adds a short bounce once it arrives.
        transform.localPosition=new Vector3(0,1000,0);
        transform.DOLocalMove(new Vector3(0, 80),0.7f).SetEase(Ease.OutQuad).Play().OnComplete(()=>
        {
            transform.DOPunchPosition(new Vector3(0, 10), 0.5f, 4,1).Play();
        });
    }
    public void HideStartTip()
    {
        // Moves the banner back up to y 1000, ending at x 26 rather than 0.
        transform.DOLocalMove(new Vector3(26, 1000), 0.5f).SetEase(Ease.InBack).Play() ;
    }
    void ShowTarget()
    {
        // The value fills {0} in each sentence; a target of 5 gives "Collect 5 cards in a row." at
        // index 0.
        int val = GameManager.instance.targetCombo;
        textValue[0] = string.Format("Collect {0} cards in a row.", val);
        textValue[1] = string.Format("Recoger {0} tarjetas en una fila.", val);
        textValue[2] = string.Format("Recolha {0} cartões em uma fileira.", val);
        textValue[3] = string.Format("جمع {0} البطاقات في صف واحد.", val);
        textValue[4] = string.Format("Recueillir les {0} cartes dans une rangée.", val);
        textValue[5] = string.Format("行の{0}のカードを集めます。", val);
        textValue[6] = string.Format("Sammeln Sie {0} Karten in einer Reihe.", val);
        textValue[7] = string.Format("행에서 {0} 카드를 수집합니다.", val);
        textValue[8] = string.Format("一步之內收集{0}張牌", val);
        textValue[9] = string.Format("एक पंक्ति में {0} कार्ड एकत्र।", val);
        textValue[10] = string.Format("Соберите {0} карты подряд.", val);
        ShowLanguage();
    }
    public void ShowLanguage()
    {
        Text text = comboText.GetComponent<Text>();
        // The font is reset on every call, so the special font set for "Indian" does not carry
        // over to another language.
        text.font =normal;
        switch (PlayerPrefs.GetString("Language"))
        {
            case "English":
                text.text = textValue[0];
                break;
            case "Spanish":
                text.text = textValue[1];
                break;
            case "Portuguese":
                text.text = textValue[2];
                break;
            case "Arabic":
                text.text = textValue[3];
                break;
            case "French":
                text.text = textValue[4];
                break;
            case "Japanese":
                text.text = textValue[5];
                break;
            case "German":
                text.text = textValue[6];
                break;
            case "Korean":
                text.text = textValue[7];
                break;
            case "Chinese":
                text.text = textValue[8];
                break;
            // Only this case swaps the font; the device-language fallback never selects index 9.
            case "Indian":
                text.text = textValue[9];
                text.font = indan;
                break;
            case "Russian":
                text.text = textValue[10];
                break;
            // Device languages not listed below, including ChineseSimplified, fall through to
            // English at index 0.
            default:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        text.text = textValue[1];
                        break;
                    case SystemLanguage.Portuguese:
                        text.text = textValue[2];
                        break;
                    case SystemLanguage.Arabic:
                        text.text = textValue[3];
                        break;
                    case SystemLanguage.French:
                        text.text = textValue[4];
                        break;
                    case SystemLanguage.Japanese:
                        text.text = textValue[5];
                        break;
                    case SystemLanguage.German:
                        text.text = textValue[6];
                        break;
                    case SystemLanguage.Korean:
                        text.text = textValue[7];
                        break;
                    case SystemLanguage.ChineseTraditional:
                        text.text = textValue[8];
                        break;
                    case SystemLanguage.Russian:
                        text.text = textValue[10];
                        break;
                    default:
                        text.text = textValue[0];
                        break;
                }
                break;
        }
    }
}
