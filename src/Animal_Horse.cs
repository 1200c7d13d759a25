/*
 * Loops a horse's Spine UI animation according to the status it gets from the Animal base class.
 * MoveAni plays a clip and tweens toward the target only while producing. It then waits and starts
 * a fresh copy of itself. FeedAni shows the feed object, plays an eating clip, then hands control
 * back to MoveAni.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Animal_Horse : Animal
{
    public override IEnumerator MoveAni()
    {
        transform.DOKill();
        var targetPos = GetMoveTarget();
        var aniController = GetComponent<SkeletonGraphic>();
        // Seconds at 15 local units per second, so a 60-unit distance gives 4 s.
        var time = Vector3.Distance(transform.localPosition, targetPos) / 15;
        
        switch (GetAnimalStatus())
        {
            case AnimalStatus.Hungry:
                // No movement happens here, so the wait shrinks to a quarter: 4 s becomes 1 s.
                time /= 4;
                aniController.AnimationState.AddAnimation(0, "horse_hungry", true, 0);
                break;
            case AnimalStatus.Collect:
                time /= 4;
                aniController.AnimationState.AddAnimation(0, "horse_stand", true, 0);
                break;
            case AnimalStatus.Producing:
                aniController.AnimationState.SetAnimation(0, "horse_walk", true);
                transform.DOLocalMove(targetPos, time).Play();
                // Keeps a positive x scale when heading left and negates it when heading right; z
                // is forced to 1.
                transform.localScale = new Vector3(targetPos.x < transform.localPosition.x ? Mathf.Abs(transform.localScale.x)  :  -Mathf.Abs(transform.localScale.x),transform.localScale.y,1f);
                break;
        }
        
        yield return new WaitForSeconds(time);
        StartCoroutine(MoveAni());
        
    }

    public override IEnumerator FeedAni()
    {
        feedGo.SetActive(true);
        GetComponent<SkeletonGraphic>().timeScale = 0.75f;
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "horse_eat", true);
        yield return new WaitForSeconds(2.5f);
        GetComponent<SkeletonGraphic>().timeScale = 1f;
        StartCoroutine(MoveAni());
        feedGo.SetActive(false);
    }

    
}
