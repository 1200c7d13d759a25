using DG.Tweening;
using UnityEngine;

public class ButtonAni : MonoBehaviour
{
    public Vector3 targetScale;
    public float time;
    public Ease ease;
    // Start is called before the first frame update
    void Start()
    {
        
            // -1 loops forever, and Yoyo scales back to the start each cycle, giving a pulse.
            transform.DOScale(targetScale, time).SetEase(ease).Play().SetLoops(-1,LoopType.Yoyo);
        
    }
}
