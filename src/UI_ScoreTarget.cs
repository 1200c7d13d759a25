/*
 * Shows a target score with a completion mark, and animates the mark in when the target is first
 * met.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_ScoreTarget : MonoBehaviour
{
    public Text socreText;
    public GameObject mark;
    
    public void Initialize(int targetScore) {
        mark.SetActive(false);
        socreText.text = targetScore.ToString();
    }

    public void TargetComplete(bool isComplete) {
        if (isComplete) {
            // This only runs while the mark is hidden, so repeated true calls don't restart the
            // tween. The mark starts at scale 3, shrinks to 1 over 0.3s, then gets a small punch.
            if (!mark.activeSelf) {
                //没有激活状态下激活它
                mark.transform.localScale = Vector3.one*3;
                mark.transform
                    .DOScale(Vector3.one, 0.3f)
                    .SetEase(Ease.InCubic)
                    .Play()
                    .OnComplete(()=> {
                        mark.transform.DOPunchScale(Vector3.one*0.1f, 0.5f, 10,1).Play();
                    });
                mark.SetActive(true);
            }
        }else {
            mark.SetActive(false);
        }
    }
    public void ResetData() {
        socreText.text = "0";
        mark.SetActive(false);
    }

}
