/*
 * Numbers a page of level buttons and moves a highlight onto one of them. SetLevelButton runs on
 * enable and after ChangeButton moves the page. It gives each child LevelButton an index, hides
 * buttons outside 1..levelCount, and tweens the shared light onto the target level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MapSliced : MonoBehaviour
{
    LevelButton[] levelButton;
    public int index;
    public int buttonCount;

    public GameObject light;
    bool isFirst = true;

    void OnEnable()
    {
        SetLevelButton();
    }

    public void SetLevelButton()
    {

        // The target is the highest level whose stage status is false, found by scanning down from
        // levelCount; if every status is true it stays 1.
        int mostLengthLevel = 1;
        for (int i = LevelButtonManager.levelCount; i > 0; i--)
        {
            if (DataManager.GetStageStatus(i) == false)
            {
                mostLengthLevel = i;
                break;
            }
        }

        levelButton = GetComponentsInChildren<LevelButton>(true);
        for (int i = 0; i < levelButton.Length; i++)
        {
            // Each step of index shifts numbering by 66; for example index 2, buttonCount 0 and
            // child 3 give 2*66+0+3+1 = 136.
            levelButton[i].index = index * 66 + buttonCount + i + 1;

            levelButton[i].gameObject.SetActive(levelButton[i].index > 0 && levelButton[i].index <= LevelButtonManager.levelCount);

            if (levelButton[i].index < 0)
            {
                levelButton[i].index = 0;
            }

            levelButton[i].ShowStatus();

            if (levelButton[i].index == mostLengthLevel)
            {
                if (i < 4)
                {
                    isFirst = false;
                    if (i > 0)
                    {
                        // For the first four children the light is snapped onto the previous
                        // button first; SetParent below keeps its world position, so the local
                        // move to zero slides it from there.
                        light.transform.SetParent(levelButton[i - 1].transform);
                        light.transform.localPosition = Vector3.zero;
                    }
                }

                light.SetActive(true);
                light.transform.SetParent(levelButton[i].transform);
                light.transform.localScale = Vector3.one;
                GameObject effect = light.transform.GetChild(0).gameObject;
                effect.SetActive(false);
                light.transform.DOLocalMove(Vector3.zero, 1).Play().SetDelay(0.8f).OnComplete(() =>
                {
                    effect.SetActive(true);
                });
            }
            else if (light.transform.parent == levelButton[i].transform)
            {
                // Hides the light when it sits on a button that is no longer the target.
                light.SetActive(false);
            }
        }
    }

    public void ChangeButton(int x)
    {
        index += x;
        SetLevelButton();
    }
}
