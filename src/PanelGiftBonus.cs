/*
 * Pays the video bonus gold when Collect is pressed, animates three coins flying from goldPos to
 * the gold counter of the current scene, then closes the panel. OnEnter clears isCollected so each
 * opening can pay once. AddGold starts PlaySound alongside it, timed so the sounds match the coins
 * landing.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class PanelGiftBonus : PanelBase 
{
    public GameObject goldPosLevel;
    public GameObject goldPosPlay;
    public GameObject goldPos;
    public GameObject goldPrefab;
    /// <summary>
    /// Set by Collect and cleared only by OnEnter.
    /// </summary>
    bool isCollected;

    public override void OnEnter()
    {
        isCollected = false;
        base.OnEnter();
    }

    //点击退出键，关闭面板
    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    public void Collect()
    {
        // The bonus is paid once a visit of the panel.
        if (isCollected) return;
        isCollected = true;
        AudioManager.instance.PlaySound(SoundName.ButtonClick);

        // The gold is credited at once, before any coin moves, so the coins are only visual.
        DataManager.ChangeGoldCount(DataManager.videoBonusGoldValue);

        StartCoroutine(AddGold());
    }
    IEnumerator AddGold()
    {
        StartCoroutine(PlaySound());

        for (int i = 0; i < 3; i++)
        {
            // Stays at the origin if the scene is neither Level nor Play.
            Vector3 goldEndPos = Vector3.zero;
            if (SceneManager.instance.nowScene == SceneType.Level)
            {
                goldEndPos = goldPosLevel.transform.position;
            }
            if (SceneManager.instance.nowScene == SceneType.Play)
            {
                goldEndPos = goldPosPlay.transform.position;
            }

            GameObject goldTemp = Instantiate(goldPrefab);
            // Parented to the panel so the coin draws inside it; the 0.8 s Destroy matches the 0.8
            // s path duration.
            goldTemp.transform.SetParent(transform);
            goldTemp.transform.position = goldPos.transform.position;
            goldTemp.transform.localScale = Vector3.one * 1.2f;
            // The two random arguments give each coin a different curve.
            Vector3[] path = MyTool.GetCurve(goldTemp.transform.position, goldEndPos, Random.Range(0.3f, 0.8f), 10, Random.Range(-1f, 1f) > 0f);
            goldTemp.transform.DOPath(path, 0.8f, PathType.CatmullRom, PathMode.Full3D).Play();
            Destroy(goldTemp, 0.8f);
            yield return new WaitForSeconds(0.1f);
        }

        // Last coin starts at 0.2 s and lands at 1.0 s; waiting 0.6 s more starts closing the
        // panel at 0.9 s, and it hides at 1.4 s, after all coins arrive.
        yield return new WaitForSeconds(0.6f);
        Exit();
    }
    IEnumerator PlaySound()
    {
        // The first coin lands at 0.8 s, so the first sound plays just after it; the 0.1 s steps
        // mirror the coin spawn interval.
        yield return new WaitForSeconds(0.81f);
        for (int i = 0; i < 3; i++)
        {
            AudioManager.instance.PlaySound(SoundName.GoldCollcet);
            yield return new WaitForSeconds(0.1f);
        }
    }
}
