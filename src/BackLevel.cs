/*
 * Button handler that plays a click sound, then has the scene manager load the Level scene from
 * Feed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BackLevel : MonoBehaviour {

    /// <summary>
    /// 레벨 씬으로 이동
    /// </summary>
    public void BackToLevelScene() {
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        SceneManager.instance.LoadScene(SceneType.Feed, SceneType.Level);
    }
}
