/*
 * Drives a sheep's Spine UI animation through the same cycle as the other animals, using its own
 * clip names. Each MoveAni pass ends by starting a new coroutine rather than looping, so the next
 * pass reads the status and target afresh. FeedAni shows feedGo during a slowed eating clip.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Animal_sheep : Animal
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
                time /= 4;
                aniController.AnimationState.SetAnimation(0, "sheepHangry", true);
                break;
            case AnimalStatus.Collect:
                time /= 4;
                aniController.AnimationState.AddAnimation(0, "sheepStand", true, 0);
                break;
            case AnimalStatus.Producing:
                aniController.AnimationState.SetAnimation(0, "sheepWalk", true);
                transform.DOLocalMove(targetPos, time).Play();
                transform.localScale = new Vector3(targetPos.x < transform.localPosition.x ? Mathf.Abs(transform.localScale.x)  :  -Mathf.Abs(transform.localScale.x),transform.localScale.y,1f);
                break;
        }
        
        yield return new WaitForSeconds(time);
        // Starts the next pass after the wait; this coroutine then finishes.
        StartCoroutine(MoveAni());
        
    }

    public override IEnumerator FeedAni()
    {
        feedGo.SetActive(true);
        GetComponent<SkeletonGraphic>().timeScale = 0.75f;
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "sheepStandEat", true);
        yield return new WaitForSeconds(2.5f);
        GetComponent<SkeletonGraphic>().timeScale = 1f;
        // Resumes the move cycle before feedGo is hidden; timeScale was restored first so walking
        // runs at normal speed.
        StartCoroutine(MoveAni());
        feedGo.SetActive(false);
    }
}
