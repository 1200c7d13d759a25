/*
 * Runs a panda's status-driven Spine UI animation loop. Each MoveAni pass kills running transform
 * tweens, picks a clip, moves only in the Producing state and restarts after its computed wait.
 * FeedAni temporarily replaces that cycle with a slowed looping clip.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class Animal_Panda : Animal
{
    public override IEnumerator MoveAni()
    {
        // Stops any unfinished move tween so that a restarted pass does not compete with an
        // earlier one for the position.
        transform.DOKill();
        var targetPos = GetMoveTarget();
        var aniController = GetComponent<SkeletonGraphic>();
        var time = Vector3.Distance(transform.localPosition, targetPos) / 15;
        
        switch (GetAnimalStatus())
        {
            case AnimalStatus.Hungry:
                time /= 4;
                aniController.AnimationState.AddAnimation(0, "panda_hungry3", true, 0);
                break;
            case AnimalStatus.Collect:
                time /= 4;
                // Both clips are queued after the current one: panda_hungry1 plays once, then
                // panda_hungry2 loops.
                aniController.AnimationState.AddAnimation(0, "panda_hungry1", false, 0);
                aniController.AnimationState.AddAnimation(0, "panda_hungry2", true, 0);
                break;
            case AnimalStatus.Producing:
                aniController.AnimationState.SetAnimation(0, "panda_walk", true);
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
        // The skeleton plays at three-quarter speed; the 2.5 s wait below is not stretched by this
        // setting.
        GetComponent<SkeletonGraphic>().timeScale = 0.75f;
        GetComponent<SkeletonGraphic>().AnimationState.SetAnimation(0, "panda_hungry3", true);
        yield return new WaitForSeconds(2.5f);
        GetComponent<SkeletonGraphic>().timeScale = 1f;
        StartCoroutine(MoveAni());
        feedGo.SetActive(false);
    }
}
