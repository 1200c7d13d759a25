/*
 * Keeps goldText equal to DataManager's gold count by redrawing on every OnGoldChange event and
 * once in Start. Its add button opens the gold shop.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Gold : MonoBehaviour
{
    public Text goldText;

    bool ani;

    void Awake() {
        // Subscribed in Awake and removed in OnDestroy, so no event reaches a destroyed text.
        DataManager.OnGoldChange += ShowGold;
    }
    void OnDestroy() {
        DataManager.OnGoldChange -= ShowGold;
    }
    void Start() {
        ShowGold();
    }
    void ShowGold() {
        goldText.text = DataManager.GetGoldCount().ToString();
    }
    public void ButtonAdd() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        PanelManager.instance.EnterPanel(PanelType.GoldShop);
    }
}
