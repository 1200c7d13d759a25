/*
 * Controls the button that leads to the feed scene, along with its pointer animation. On enable,
 * the button is shown and clickable only while GetStageStatus(8) is false, and the icons sit lower
 * when it shows. Test mode forces the shown layout. ShowAni and HideAni start and stop a looping
 * pulse on icon together with a mask.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FeedIcon : MonoBehaviour
{
    public GameObject[] icons;
    Image image;
    Button button;
    public GameObject icon;
    public GameObject mask;
    void OnEnable() {
        image = GetComponent<Image>();
        button = GetComponent<Button>();
        image.enabled = !DataManager.GetStageStatus(8);
        button.enabled = !DataManager.GetStageStatus(8);
        for (int i = 0; i < icons.Length; i++) {
            // y is 880 when the button shows and 1020 when it is hidden.
            icons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, image.enabled ? 880 : 1020);
        }
        if (DataManager.isTest) {
            image.enabled = true;
            button.enabled = true;
            for (int i = 0; i < icons.Length; i++) {
                icons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, 880);
            }
        }
    }
    public void EnterFeedScene() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Level, SceneType.Feed);
        // Stops the pointer pulse after the scene load is requested.
        HideAni();
    }
    public void ShowAni() {
        icon.SetActive(true);
        mask.SetActive(true);
        // Scales up to 1.1 and back in 0.5 s steps, repeating forever because the loop count is
        // -1.
        icon.transform.DOScale(Vector3.one * 1.1f, 0.5f).Play().SetLoops(-1, LoopType.Yoyo);
        for (int i = 0; i < icons.Length; i++) {
            icons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, 880);
        }
    }
    public void HideAni() {
        icon.SetActive(false);
        mask.SetActive(false);
        // Ends the endless pulse of ShowAni before scaling back.
        icon.transform.DOKill();
        icon.transform.DOScale(Vector3.one * 1, 0.5f).Play();
    }
}
