/*
 * Confirms leaving a level: OK recycles the cards, closes this panel and opens the retry panel 0.2
 * seconds later, while Cancel only closes.
 */
using System.Collections;
using UnityEngine;

public class PanelQuitLevel : PanelBase
{
    public override void OnEnter()
    {
        base.OnEnter();
    }

    public void Exit()
    {
        PanelManager.instance.ExitPanel();
    }

    public void OK()
    {
        GameManager.instance.RecycleAllCard();
        AudioManager.instance.PlaySound(SoundName.ButtonClick);
        Exit();
        StartCoroutine(EnterRetry());
    }

    IEnumerator EnterRetry()
    {
        yield return new WaitForSeconds(0.2f);
        PanelManager.instance.EnterPanel(PanelType.Retry);
    }

    /// <summary>
    /// Closes the panel, waits 0.4 seconds and loads the Level scene from Play.
    /// </summary>
    IEnumerator QuitLevel()
    {
        Exit();
        yield return new WaitForSeconds((float)0.4);
        SceneManager.instance.LoadScene(SceneType.Play, SceneType.Level);
    }

    public void Cancel()
    {
        Exit();
    }
}
