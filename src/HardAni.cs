/*
 * Plays an entry effect each time the object is enabled. The object starts hidden at double size.
 * After a 0.5 s delay it appears, shrinks to normal size over 0.25 s, and ends with a short punch.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class HardAni : MonoBehaviour
{
    public Image image;
    public Text text;

    void OnEnable() {
        image.enabled = false;
        text.enabled = false;
        transform.localScale = Vector3.one * 2;
        transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.InQuad).Play().SetDelay(0.5f).OnStart(() => { image.enabled = true; text.enabled = true; }).OnComplete(() => { transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1).Play(); });

    }
}
