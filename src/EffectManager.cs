/*
 * Spawns short-lived visual effects: floating score numbers, a tool jump animation, a tool-unlock
 * icon flying to a target, a joker light and a sweeping level banner. Each method instantiates a
 * prefab, drives it with DOTween tweens started by Play(), and removes it with a timed Destroy or
 * on tween completion. Callers reach it through the static instance set in Awake. It reads
 * GameManager.instance for the blue-card count and used position, and parents unlock icons under
 * PanelManager.instance.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EffectManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it is null until this component has awakened.
    /// </summary>
    public static EffectManager instance;

    public GameObject scorePrefab;
    public GameObject scoreBluePrefab;
    public GameObject tool2AniPrefab;

    public GameObject toolUnLockPrefab;
    public Sprite[] toolSprite;

    public GameObject jokerLightPrefab;

    public GameObject levelTool1Prefab;

    public GameObject passGameHandEffect;
    public GameObject passGameBossEffect;

    public GameObject goldAddEffect;

    private void Awake()
    {
        instance = this;
    }

    public void ShowPickCardScoreEffect(int scoreValue, Vector3 pos, float moveDis, float time)
    {
        GameObject temp;
        // The blue prefab is used only while currentBlueCard is positive; the fadeTime overload
        // always uses scorePrefab.
        if (GameManager.instance.currentBlueCard > 0)
        {
            temp = Instantiate(scoreBluePrefab);
        }
        else
        {
            temp = Instantiate(scorePrefab);
        }
        
        temp.transform.position = pos;
        Num_ShowScore num_Show = temp.GetComponent<Num_ShowScore>();
        num_Show.ShowScore(scoreValue, true);
        temp.transform.DOMoveY(temp.transform.position.y + moveDis, time).SetEase(Ease.OutQuad).Play();
        for (int i = 0; i < num_Show.image.Length; i++)
        {
            // The fade starts halfway and lasts half of time, so with time 1 the number rises over
            // 0–1s, fades over 0.5–1s and is destroyed at 1s.
            num_Show.image[i].DOFade(0, time / 2).Play().SetDelay(time / 2);
        }
        Destroy(temp, time);
    }

    public void ShowPickCardScoreEffect(int scoreValue, Vector3 pos, float moveDis, float time, float fadeTime)
    {
        GameObject temp = Instantiate(scorePrefab);
        
        temp.transform.position = pos;
        Num_ShowScore num_Show = temp.GetComponent<Num_ShowScore>();
        num_Show.ShowScore(scoreValue, true);
        temp.transform.DOMoveY(temp.transform.position.y + moveDis, time).SetEase(Ease.OutQuad).Play();
        for (int i = 0; i < num_Show.image.Length; i++)
        {
            // The fade waits fadeTime and then lasts fadeTime: with time 1 and fadeTime 0.4 it
            // fades over 0.4–0.8s, and the object is destroyed at 1.4s.
            num_Show.image[i].DOFade(0, fadeTime).Play().SetDelay(fadeTime);
        }
        Destroy(temp, time + fadeTime);
    }

    public void ShowHandCardScoreEffect(int scoreValue, Vector3 pos, float moveDis, float time)
    {
        GameObject temp;
        temp = Instantiate(scorePrefab);
        // Hand scores are drawn at 1.5x scale, call ShowScore with false, and rise linearly rather
        // than easing out.
        temp.transform.localScale = Vector3.one * 1.5f;
        temp.transform.position = pos;
        Num_ShowScore num_Show = temp.GetComponent<Num_ShowScore>();
        num_Show.ShowScore(scoreValue, false);
        temp.transform.DOMoveY(temp.transform.position.y + moveDis, time).SetEase(Ease.Linear).Play();
        for (int i = 0; i < num_Show.image.Length; i++)
        {
            num_Show.image[i].DOFade(0, time * 0.5f).SetDelay(time / 2).Play().SetEase(Ease.InQuad);
        }
        Destroy(temp, time);
    }

    public void ShowTool2AniEffect(Vector3 pos, float time)
    {
        // Shifts the landing point; the object spawns 2 units right of it and jumps one arc onto
        // it while turning 60 degrees on local z.
        pos += new Vector3(3, -2.5f, 0);
        GameObject tool2Ani = Instantiate(tool2AniPrefab, pos + new Vector3(2, 0, 0), Quaternion.identity);
        tool2Ani.transform.DOJump(pos, pos.y + 2, 1, time).Play();
        tool2Ani.transform.DORotate(new Vector3(0, 0, 60), time, RotateMode.LocalAxisAdd).SetEase(Ease.InBack).Play();
        // The extra 0.3s keeps it visible briefly after the tweens end.
        Destroy(tool2Ani, time + 0.3f);
    }

    public void ShowToolUnLockEffect(int toolIndex, Vector3 endPos, float aniTime, float delayTime , bool isHigh)
    {
        GameObject temp = Instantiate(toolUnLockPrefab);
        // toolIndex must index toolSprite; SetNativeSize sizes the Image to that sprite.
        temp.GetComponent<Image>().sprite = toolSprite[toolIndex];
        temp.GetComponent<Image>().SetNativeSize();
        // Parenting first makes the following localPosition relative to the panel;
        // SetAsLastSibling draws it above its siblings.
        temp.transform.SetParent(PanelManager.instance.transform);
        temp.transform.SetAsLastSibling();
        if (!isHigh)
        {
            temp.transform.localPosition = new Vector3(0, 118, 0);
        }
        else
        {
            temp.transform.localPosition = new Vector3(0, 238, 0);
        }
        
        temp.transform.localScale = Vector3.one;
        temp.transform.DOScale(Vector3.one * (toolIndex < 3? 0.35f : 0.35f), aniTime).SetDelay(delayTime).Play();
        // The move and scale share duration and delay, and the object is destroyed when the move
        // completes.
        temp.transform.DOMove(endPos, aniTime).SetDelay(delayTime).SetEase(Ease.OutQuad).Play().OnComplete(() =>
        {
            Destroy(temp);
        });
        
    }

    public void ShowJokerLight(float time)
    {
        StartCoroutine(ShowJokerLightDelay(time));
    }

    IEnumerator ShowJokerLightDelay(float time)
    {
        yield return new WaitForSeconds(time);
        GameObject temp = Instantiate(jokerLightPrefab);
        // usedPos is read after the wait, not at call time; the light is not destroyed here.
        temp.transform.position = GameManager.instance.usedPos + new Vector3(-0.07f, 0, 0);
    }

    public void ShowLevelTool1()
    {
        GameObject temp = Instantiate(levelTool1Prefab);
        temp.transform.position = new Vector3(12, 2.8f, 0);
        // Sweeps from x 12 to -15 in one second, then is destroyed two seconds after arriving.
        temp.transform.DOMoveX(-15, 1).SetEase(Ease.Linear).Play().OnComplete(()=> { Destroy(temp, 2); });
    }

    /// <summary>
    /// Hides the effect after two seconds by moving it to y 1000 and deactivating it, without
    /// destroying it.
    /// </summary>
    IEnumerator RecyclePickEffect(GameObject effect)
    {
        yield return new WaitForSeconds(2);
        effect.transform.position = new Vector3(0, 1000, 0);
        effect.SetActive(false);
    }
}
