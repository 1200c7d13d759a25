/*
 * Plays the sprite array as a looping frame animation on the Image. Each frame shows for time
 * seconds, then the animation waits interval seconds and starts over. With 4 frames, time 0.1 and
 * interval 1, one cycle lasts 1.4 s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImageAni : MonoBehaviour
{
    Image image;
    public Sprite[] sprite;
    public float time;
    public float interval;
    void OnEnable() {
        image = GetComponent<Image>();
        // Deactivation stops the coroutine, so every enable starts a fresh cycle from frame 0.
        StartCoroutine(Ani());
    }
    IEnumerator Ani() {
        for (int i = 0; i < sprite.Length; i++) {
            image.sprite = sprite[i];
            yield return new WaitForSeconds(time);
        }

        yield return new WaitForSeconds(interval);
        StartCoroutine(Ani());
    }

}
