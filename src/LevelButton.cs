/*
 * Draws one stage button on the level map and opens that stage's panel. index must be set before
 * ShowStatus is called. ShowStatus picks the normal or hard look, whether the button can be
 * clicked, the outline color and the stars, and wires the click to EnterLevel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour
{
    internal int index;

    public Image buttonImage;
    public Sprite[] buttonSprite;
    public Text numText;
    public float width;
    public GameObject[] star;
    public Color[] color;
    bool canClick;
    bool isHardLevel;

    public void ShowStatus() {
        isHardLevel = false;
        // A stage counts as hard when its index appears in DataManager.hardLevel.
        for (int i = 0; i < DataManager.hardLevel.Length; i++) {
            if (index == DataManager.hardLevel[i]) {
                isHardLevel = true;
                break;
            }
        }
        if (isHardLevel) {
            transform.GetChild(1).transform.localPosition = new Vector3(-2, 4, 0);
        } else {
            transform.GetChild(1).transform.localPosition = new Vector3(-1, 9, 0);
        }

        buttonImage = GetComponent<Image>();
        // When GetStageStatus is false, the stage is clickable with sprite 1, or 3 when hard. When
        // it is true, the button uses sprite 0 or 2 and cannot be clicked. Test mode is the
        // exception: it uses the clickable sprite, but the outline keeps color[1].
        if (!DataManager.GetStageStatus(index)) {
            canClick = true;
            buttonImage.sprite = buttonSprite[1 + (isHardLevel ? 2 : 0)];
            if (isHardLevel) {
                numText.GetComponent<Outline>().effectColor = color[2];
            } else {
                numText.GetComponent<Outline>().effectColor = color[0];
            }
        } else {
            numText.GetComponent<Outline>().effectColor = color[1];
            buttonImage.sprite = buttonSprite[isHardLevel ? 2 : 0];
            canClick = false;
            if (DataManager.isTest) {
                canClick = true;
                buttonImage.sprite = buttonSprite[1 + (isHardLevel ? 2 : 0)];
            }
        }
        buttonImage.SetNativeSize();
        numText.text = index.ToString();
        for (int i = 0; i < 3; i++) {
            // Star i shows when i is below the stored count, so 2 stars light stars 0 and 1.
            star[i].SetActive(i < DataManager.GetStageStars(index));
        }
        // Listeners are cleared first so repeated ShowStatus calls do not stack EnterLevel.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(EnterLevel);
    }

    public void EnterLevel() {
        if (!canClick) {
            return;
        }
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        // stage is set before the panel opens so the panel can read which stage was picked.
        DataManager.stage = index;
        if (isHardLevel) {
            PanelManager.instance.EnterPanel(PanelType.LevelHard);
        } else {
            PanelManager.instance.EnterPanel(PanelType.Level);
        }
    }
    /// <summary>
    /// Skips both the click sound and the canClick check.
    /// </summary>
    public void EnterLevelWithoutSound() {
        DataManager.stage = index;
        if (isHardLevel) {
            PanelManager.instance.EnterPanel(PanelType.LevelHard);
        } else {
            PanelManager.instance.EnterPanel(PanelType.Level);
        }
    }
}
