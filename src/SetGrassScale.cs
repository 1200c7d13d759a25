/*
 * Stretches the object's existing scale by the parent canvas size against a 720x1280 reference,
 * 0.05 s after Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetGrassScale : MonoBehaviour {
    private void Start()
    {
        Invoke("ShowScale",0.05f);
    }
    void ShowScale()
    {
        CanvasScaler canvas = GetComponentInParent<CanvasScaler>();
        float canvasWidth = canvas.GetComponent<RectTransform>().sizeDelta.x;
        float canvasHigh = canvas.GetComponent<RectTransform>().sizeDelta.y;
        // Example: a 1080x1920 canvas multiplies both axes by 1.5.
        float scaleX = transform.localScale.x * canvasWidth / 720;
        float scaleY = transform.localScale.y * canvasHigh / 1280;
        transform.localScale = new Vector3(scaleX, scaleY, 1);
    }
}
