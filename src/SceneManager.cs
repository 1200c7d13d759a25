/*
 * Switches between four screen groups (main, level, play and feed) by activating one group's
 * objects and deactivating another's. Each group's first object holds the Canvas whose sorting
 * order marks the current screen; Awake uses its active state to detect the start screen. The
 * level group's second object holds the LevelButtonManager, which is asked for its next action on
 * entering the level screen. LoadScene sets nowScene at once, while the switch itself runs as a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    public static SceneManager instance;

    public GameObject[] mainGo;
    public GameObject[] levelGo;
    public GameObject[] playGo;
    public GameObject[] feedGo;

    internal SceneType nowScene;

    private void Awake()
    {
        instance = this;

        SetSecneType();
    }

    /// <summary>
    /// Later checks win: if several groups start active, the last one in main, level, play, feed
    /// order sets nowScene. Only a level start calls Next.
    /// </summary>
    private void SetSecneType()
    {
        if (mainGo[0].activeSelf)
            nowScene = SceneType.Main;
        if (levelGo[0].activeSelf)
        {
            nowScene = SceneType.Level;
            // if open game in levelscene , show next button message
            levelGo[1].GetComponent<LevelButtonManager>().Next();
        }
        if (playGo[0].activeSelf)
            nowScene = SceneType.Play;
        if (feedGo[0].activeSelf)
            nowScene = SceneType.Feed;
    }

    public void LoadScene(SceneType fromScene, SceneType toScene)
    {
        nowScene = toScene;

        StartCoroutine(OnLoadScene(fromScene, toScene));
    }

    /// <summary>
    /// PanelManager is told first. The target group is then activated before the source is
    /// deactivated, so on the level path both groups are active during the wait. If fromScene
    /// equals toScene, that group ends up inactive.
    /// </summary>
    private IEnumerator OnLoadScene(SceneType fromScene, SceneType toScene)
    {
        PanelManager.instance.OnLoadScene();

        switch (toScene)
        {
            case SceneType.Main:
                for (int i = 0; i < mainGo.Length; i++)
                    mainGo[i].SetActive(true);
                break;
            case SceneType.Level:
                for (int i = 0; i < levelGo.Length; i++)
                    levelGo[i].SetActive(true);
                yield return new WaitForEndOfFrame();
                break;
            case SceneType.Play:
                for (int i = 0; i < playGo.Length; i++)
                    playGo[i].SetActive(true);

                // Initialize runs only after the play objects are active; ResetData runs when
                // leaving play.
                GameManager.instance.Initialize();
                break;
            case SceneType.Feed:
                for (int i = 0; i < feedGo.Length; i++)
                    feedGo[i].SetActive(true);
                break;
        }

        switch (fromScene)
        {
            case SceneType.Main:
                for (int i = 0; i < mainGo.Length; i++)
                    mainGo[i].SetActive(false);
                break;
            case SceneType.Level:
                for (int i = 0; i < levelGo.Length; i++)
                    levelGo[i].SetActive(false);
                break;
            case SceneType.Play:
                for (int i = 0; i < playGo.Length; i++)
                    playGo[i].SetActive(false);

                GameManager.instance.ResetData();
                break;
            case SceneType.Feed:
                for (int i = 0; i < feedGo.Length; i++)
                    feedGo[i].SetActive(false);
                break;
        }

        // The target canvas sorts at 1 and the other three at -3.
        mainGo[0].GetComponent<Canvas>().sortingOrder = toScene == SceneType.Main ? 1 : -3;
        levelGo[0].GetComponent<Canvas>().sortingOrder = toScene == SceneType.Level ? 1 : -3;
        playGo[0].GetComponent<Canvas>().sortingOrder = toScene == SceneType.Play ? 1 : -3;
        feedGo[0].GetComponent<Canvas>().sortingOrder = toScene == SceneType.Feed ? 1 : -3;

        switch (toScene)
        {
            case SceneType.Main:
                break;
            case SceneType.Level:
                // Next runs after the sort orders are set.
                levelGo[1].GetComponent<LevelButtonManager>().Next();
                break;
            case SceneType.Play:
                break;
        }

        // Shows the rate panel only once ever after returning from feed to level, tracked by a
        // PlayerPrefs flag. It opens after any panel Next opened.
        if (fromScene == SceneType.Feed && toScene == SceneType.Level && PlayerPrefs.GetInt("BackFromFeedRate") == 0)
        {
            PlayerPrefs.SetInt("BackFromFeedRate", 1);
            PanelManager.instance.EnterPanel(PanelType.Rate);
        }
    }

}
