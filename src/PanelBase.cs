using UnityEngine;
using DG.Tweening;

/// <summary>
/// Base of every panel. PanelManager calls OnEnter, OnExit, OnPause, OnResume and OnLoadScene;
/// sequence holds one entry animation per button.
/// </summary>
public class PanelBase : MonoBehaviour
{
    public Transform panel;
    public GameObject[] button;
    public Sequence[] sequence;
    public CanvasGroup canvas;
    public GameObject[] particle;
    internal bool isGetData;

    public virtual void GetData()
    {
        isGetData = true;
        sequence = new Sequence[button.Length];
    }

    /// <summary>
    /// Shows the panel: it grows from nothing and its buttons pop in one after another.
    /// </summary>
    public virtual void OnEnter()
    {
        if (!isGetData)
            GetData();
        if (canvas == null)
            canvas = GetComponent<CanvasGroup>();
        gameObject.SetActive(true);
        panel.DOComplete();
        panel.localScale = Vector3.zero;
        panel.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack).Play();
        for (int i = 0; i < button.Length; i++)
        {
            GameObject temp = button[i];
            temp.transform.localScale = Vector3.zero;
            sequence[i] = DOTween.Sequence();
            sequence[i].AppendInterval(0.2f + 0.1f * i);
            sequence[i].Append(temp.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack));
            sequence[i].OnComplete(() => { temp.transform.localScale = Vector3.one; });
            sequence[i].Play();
        }
    }

    /// <summary>
    /// Hides the panel once it has shrunk away.
    /// </summary>
    public virtual void OnExit()
    {
        for (int i = 0; i < sequence.Length; i++)
            sequence[i].Complete();
        panel.DOKill();
        panel.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).Play().OnComplete(() =>
        {
            panel.localScale = Vector3.one;
            gameObject.SetActive(false);
        });
    }

    public virtual void OnPause()
    {
        if (canvas != null)
            canvas.blocksRaycasts = false;
    }

    public virtual void OnResume()
    {
        if (canvas != null)
            canvas.blocksRaycasts = true;
    }

    public virtual void OnLoadScene()
    {
        panel.DOKill();
        panel.localScale = Vector3.one;
        gameObject.SetActive(false);
    }
}
