/*
 * Animates a cow on a Spine UI skeleton from its Animal status. MoveAni recomputes a wait from the
 * distance to the next target. It then loops a stand or hungry clip, or walks there, and schedules
 * its own next pass. FeedAni briefly overrides it with an eating clip.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class Animal_cow : Animal
{
    public override IEnumerator MoveAni()
    {
        transform.DOKill();
        var targetPos = GetMoveTarget();
        var aniController = GetComponent<SkeletonGraphic>();
        var time = Vector3.Distance(transform.localPosition, targetPos) / 15;
        
        switch (GetAnimalStatus())
        {
            case AnimalStatus.Hungry:
                // Idle states wait a fifth of the walk time here, so a 5 s walk distance becomes 1
                // s.
                time /= 5;
                // SetAnimation swaps to the hungry clip at once, whereas the Collect case queues
                // its clip after whatever is playing.
                aniController.AnimationState.SetAnimation(0, "cowsHangry", true);
                break;
            case AnimalStatus.Collect:
                time /= 5;
                aniController.AnimationState.AddAnimation(0, "cowsStand", true, 0);
                break;
            case AnimalStatus.Producing:
                aniController.AnimationState.SetAnimation(0, "cowsWalk", true);
                transform.DOLocalMove(targetPos, time).Play();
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
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "cowsStandEat", true);
        yield return new WaitForSeconds(2.5f);
        GetComponent<SkeletonGraphic>().timeScale = 1f;
        StartCoroutine(MoveAni());
        feedGo.SetActive(false);
    }
}
