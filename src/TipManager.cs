/*
 * Runs the tutorial highlights during play. A mask image fades in to dim the board, highlighted
 * cards or target-slot canvases move to the Tip sorting layer, and pooled light objects mark
 * positions with fading sprites. Each Show method has a matching exit; ExitTip first hands off to
 * the save area or combo exit when their flag is set. tipCards collects every raised card until
 * ResetData clears it, and the exits move all of them back to the Card layer. Lights from
 * ShowTool2Tip are kept in their own list, so only EixtTool2Tip recycles them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TipManager : MonoBehaviour
{
    public static TipManager instance;

    public Image mask;
    /// <summary>
    /// Lights currently shown by ShowTip and ShowSaveAreaTip; every exit recycles them and clears
    /// the list.
    /// </summary>
    private List<GameObject> tipLightList = new List<GameObject>();

    public GameObject tipLightPrefab;
    /// <summary>
    /// Hidden lights ready for reuse. GetTipLight pops from this stack and RecycleTipLight pushes
    /// back onto it.
    /// </summary>
    private Stack<GameObject> tipLightPool = new Stack<GameObject>();

    public GameObject scaleTip;

    private List<GameObject> tipCards = new List<GameObject>();
    private List<GameObject> tool2TipLight = new List<GameObject>();

    /// <summary>
    /// Set by ShowSaveAreaTip and ShowComboTip so that ExitTip and Update route to the matching
    /// exit.
    /// </summary>
    private bool isSaveAreaTip;
    private bool isComboTip;

    /// <summary>
    /// The blue tip runs in two steps, buleTipGo1 first and then buleTipGo2, each ended by a click
    /// in Update.
    /// </summary>
    private bool isBlueTip;
    public GameObject buleTipGo1;
    public GameObject buleTipGo2;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The first target card slot: 1, or 2 behind the combo slot when the level has a combo goal.
    /// </summary>
    int FirstCardSlot
    {
        get { return GameManager.instance.targetCombo > 0 ? 2 : 1; }
    }

    void Update()
    {
        // Any mouse press ends the combo tip, taking the same path as ExitTip.
        if (isComboTip && Input.GetMouseButtonDown(0))
        {
            isComboTip = false;
            ExitComboTip();
        }
        // Each press advances the blue tip: the first press swaps to the second panel and the
        // second press ends it.
        if (isBlueTip && Input.GetMouseButtonDown(0))
        {
            ExitBlueTip();
        }
    }

    /// <summary>
    /// cards and pos are parallel arrays, so pos must have at least cards.Length entries. Cards
    /// move to the Tip layer with colliders on. Only the first light shows child 0 and pulses
    /// forever; the others fade in once, because a single yoyo loop plays only the forward half.
    /// </summary>
    public void ShowTip(GameObject[] cards, Vector3[] pos)
    {

        tipCards.AddRange(cards);

        for (int i = 0; i < cards.Length; i++)
        {
            SpriteRenderer[] g = cards[i].GetComponentsInChildren<SpriteRenderer>();
            for (int j = 0; j < g.Length; j++)
            {
                g[j].sortingLayerName = "Tip";
                g[j].sortingOrder = 2;
            }
        }

        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);

        for (int i = 0; i < cards.Length; i++)
        {
            cards[i].GetComponent<BoxCollider>().enabled = true;
            GameObject tipLight = GetTipLight();
            tipLight.transform.GetChild(0).gameObject.SetActive(i == 0);
            // The light matches the card's world scale and, on child 1, the card's rotation.
            tipLight.transform.localScale = cards[i].transform.lossyScale;
            tipLight.SetActive(true);
            tipLight.transform.position = pos[i];

            tipLight.transform.GetChild(1).transform.eulerAngles = cards[i].transform.eulerAngles;
            tipLightList.Add(tipLight);

            tipLight.transform.GetChild(1).GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(i == 0 ? -1 : 1, LoopType.Yoyo).Play();
        }


    }

    /// <summary>
    /// With isFade, the mask fades to 0 and hides; without it, the mask stays at 0.5 alpha and
    /// active. canTouch sets every card's enabled state, and the cards return to the Card layer
    /// only when the fade completes, while the lights are recycled at once. If a save area or combo
    /// tip is active, that exit runs instead and both arguments are ignored.
    /// </summary>
    public void ExitTip(bool canTouch, bool isFade)
    {
        if (isSaveAreaTip)
        {
            isSaveAreaTip = false;
            ExitSaveAreaTip();
            return;
        }
        if (isComboTip)
        {
            isComboTip = false;
            ExitComboTip();
            return;
        }

        mask.DOFade(isFade ? 0 : 0.5f, 0.25f).Play().OnComplete(() =>
        {
            mask.gameObject.SetActive(!isFade);

            for (int i = 0; i < GameManager.instance.allCardList.Count; i++)
            {
                GameManager.instance.allCardList[i].enabled = canTouch;
            }
            for (int j = 0; j < tipCards.Count; j++)
            {
                SpriteRenderer[] g = tipCards[j].GetComponentsInChildren<SpriteRenderer>();
                for (int k = 0; k < g.Length; k++)
                {
                    g[k].sortingLayerName = "Card";
                    g[k].sortingOrder = 0;
                }
            }
        });
        for (int i = 0; i < tipLightList.Count; i++)
        {
            RecycleTipLight(tipLightList[i]);
        }
        tipLightList.Clear();
    }

    public void ShowSaveAreaTip()
    {
        isSaveAreaTip = true;

        // Peek on an empty usedCardList throws, so a used card must exist. Two lights are shown:
        // one at usedPos without child 0 that fades in once, and one at savePos with child 0 that
        // pulses until the exit.
        var card = GameManager.instance.usedCardList.Peek();
        tipCards.Add(card);
        SpriteRenderer[] g = card.GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < g.Length; i++)
        {
            g[i].sortingLayerName = "Tip";
            g[i].sortingOrder = 2;
        }

        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);

        card.GetComponent<BoxCollider>().enabled = true;
        GameObject tipLight = GetTipLight();
        tipLight.transform.GetChild(0).gameObject.SetActive(false);
        tipLight.transform.localScale = card.transform.lossyScale;
        tipLight.SetActive(true);
        tipLight.transform.position = GameManager.instance.usedPos;
        tipLightList.Add(tipLight);
        tipLight.transform.GetChild(1).transform.eulerAngles = new Vector3(0, 180, 0);
        tipLight.transform.GetChild(1).GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(1, LoopType.Yoyo).Play();

        GameObject tipLight2 = GetTipLight();
        tipLight2.transform.GetChild(0).gameObject.SetActive(true);
        tipLight2.transform.localScale = card.transform.lossyScale;
        tipLight2.SetActive(true);
        tipLight2.transform.position = GameManager.instance.savePos;
        tipLightList.Add(tipLight2);
        tipLight2.transform.GetChild(1).transform.eulerAngles = new Vector3(0, 180, 0);
        tipLight2.transform.GetChild(1).GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).Play();

    }

    /// <summary>
    /// The mask stays at 0.5 alpha and active, and the cards' enabled states are left as they are;
    /// only the layers and lights are restored.
    /// </summary>
    public void ExitSaveAreaTip()
    {
        mask.DOFade(0.5f, 0.25f).Play().OnComplete(() =>
        {
            for (int j = 0; j < tipCards.Count; j++)
            {
                SpriteRenderer[] g = tipCards[j].GetComponentsInChildren<SpriteRenderer>();
                for (int k = 0; k < g.Length; k++)
                {
                    g[k].sortingLayerName = "Card";
                    g[k].sortingOrder = 0;
                }
            }
        });
        for (int i = 0; i < tipLightList.Count; i++)
        {
            RecycleTipLight(tipLightList[i]);
        }
        tipLightList.Clear();
    }

    /// <summary>
    /// Raises slot 0 of the target row above the mask; no cards or lights are added.
    /// </summary>
    public void ShowComboTip(GameObject[] cards, Vector3[] pos, bool isCanHideComboTip)
    {
        isComboTip = true;

        Canvas go1 = GameUIManager.instance.cardTarget.targetSlot[0].GetComponent<Canvas>();
        go1.sortingLayerName = "Tip";
        go1.sortingOrder = 5;

        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);
    }

    public void ExitComboTip()
    {
        // Slot 0 goes back to the Default layer and keeps its order of 5.
        Canvas go1 = GameUIManager.instance.cardTarget.targetSlot[0].GetComponent<Canvas>();
        go1.sortingLayerName = "Default";
        go1.sortingOrder = 5;

        // Once the mask has faded out, all cards are enabled, whatever canTouch value an ExitTip
        // call carried.
        mask.DOFade(0, 0.25f).Play().OnComplete(() =>
        {
            for (int i = 0; i < GameManager.instance.allCardList.Count; i++)
            {
                GameManager.instance.allCardList[i].enabled = true;
            }
            for (int j = 0; j < tipCards.Count; j++)
            {
                SpriteRenderer[] g = tipCards[j].GetComponentsInChildren<SpriteRenderer>();
                for (int k = 0; k < g.Length; k++)
                {
                    g[k].sortingLayerName = "Card";
                    g[k].sortingOrder = 0;
                }
            }
            mask.gameObject.SetActive(false);
        });
        for (int i = 0; i < tipLightList.Count; i++)
        {
            RecycleTipLight(tipLightList[i]);
        }
        tipLightList.Clear();
    }

    public void ShowBlueTip()
    {
        // Raises the first card slot (1 or 2, from FirstCardSlot) above the mask together with the
        // first panel.
        isBlueTip = true;
        buleTipGo1.SetActive(true);
        Canvas go1 = GameUIManager.instance.cardTarget.targetSlot[FirstCardSlot].GetComponent<Canvas>();
        go1.sortingLayerName = "Tip";
        go1.sortingOrder = 5;
        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);
    }

    public void ExitBlueTip()
    {
        if (buleTipGo1.activeSelf)
        {
            buleTipGo1.SetActive(false);
            buleTipGo2.SetActive(true);
            Canvas go1 = GameUIManager.instance.cardTarget.targetSlot[FirstCardSlot].GetComponent<Canvas>();
            go1.sortingLayerName = "Default";
            go1.sortingOrder = 5;

            // Target slots start after slot 0 and the blue cards: blueCardCount 2 and targetCard 3
            // give slots 3, 4 and 5, or 4, 5 and 6 with a combo target (slot 1 is then hidden).
            for (int i = FirstCardSlot + GameManager.instance.blueCardCount; i < FirstCardSlot + GameManager.instance.blueCardCount + GameManager.instance.targetCard; i++)
            {
                Canvas go = GameUIManager.instance.cardTarget.targetSlot[i].GetComponent<Canvas>();
                go.sortingLayerName="Tip";
                go.sortingOrder = 5;
            }
        }
        else
        {
            isBlueTip = false;
            buleTipGo2.SetActive(false);
            // Second step: the panel hides at once, and the target slots return to Default after
            // the mask has faded.
            mask.DOFade(0, 0.25f).Play().OnComplete(() =>
            {
                for (int i = FirstCardSlot + GameManager.instance.blueCardCount; i < FirstCardSlot + GameManager.instance.blueCardCount + GameManager.instance.targetCard; i++)
                {
                    Canvas go = GameUIManager.instance.cardTarget.targetSlot[i].GetComponent<Canvas>();
                    go.sortingLayerName = "Default";
                    go.sortingOrder = 5;
                }
                mask.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Pooled lights come back inactive with alpha 0, so callers activate and place them; new
    /// lights come straight from the prefab.
    /// </summary>
    private GameObject GetTipLight()
    {
        if (tipLightPool.Count > 0)
            return tipLightPool.Pop();
        return Instantiate(tipLightPrefab);
    }

    private void RecycleTipLight(GameObject tipLight)
    {
        // Kills tweens on the root renderer and on the faded light (child 1), hides the light,
        // resets its position, rotation and the alpha of both to 0, then returns it to the pool.
        tipLight.GetComponent<SpriteRenderer>().DOKill();
        tipLight.transform.GetChild(1).GetComponent<SpriteRenderer>().DOKill();
        tipLight.SetActive(false);
        tipLight.transform.position = new Vector3(0, 1000, 0);
        tipLight.transform.eulerAngles = new Vector3(0, -180, 0);
        tipLight.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        tipLight.transform.GetChild(1).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        tipLightPool.Push(tipLight);
    }

    /// <summary>
    /// Restores state without tweens: hides the mask and scale tip, enables all cards, returns
    /// raised cards to the Card layer, and empties tipCards and tipLightList. The tip flags and the
    /// tool2 lights are left as they are.
    /// </summary>
    public void ResetData()
    {
        mask.gameObject.SetActive(false);
        for (int i = 0; i < GameManager.instance.allCardList.Count; i++)
        {
            GameManager.instance.allCardList[i].enabled = true;
        }
        for (int j = 0; j < tipCards.Count; j++)
        {
            SpriteRenderer[] g = tipCards[j].GetComponentsInChildren<SpriteRenderer>();
            for (int k = 0; k < g.Length; k++)
            {
                g[k].sortingLayerName = "Card";
                g[k].sortingOrder = 0;
            }
        }

        for (int i = 0; i < tipLightList.Count; i++)
        {
            RecycleTipLight(tipLightList[i]);
        }
        tipLightList.Clear();

        tipCards.Clear();

        mask.gameObject.SetActive(false);

        scaleTip.SetActive(false);
    }

    /// <summary>
    /// Each card gets a pulsing light at its own position and rotation, with child 1's local
    /// rotation zeroed and child 0 hidden. The cards join tipCards on the Tip layer and their
    /// colliders are enabled.
    /// </summary>
    public void ShowTool2Tip(List<GameObject> cards)
    {
        for (int i = 0; i < cards.Count; i++)
        {
            GameObject tipLight = GetTipLight();
            tipLight.transform.GetChild(1).transform.localEulerAngles = Vector3.zero;
            tipLight.transform.GetChild(0).gameObject.SetActive(false);
            tipLight.transform.localScale = cards[i].transform.lossyScale;
            tipLight.SetActive(true);
            tipLight.transform.position = cards[i].transform.position;
            tipLight.transform.rotation = cards[i].transform.rotation;
            tool2TipLight.Add(tipLight);

            tipLight.transform.GetChild(1).GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).Play();
        }

        tipCards.AddRange(cards);

        for (int i = 0; i < cards.Count; i++)
        {
            SpriteRenderer[] g = cards[i].GetComponentsInChildren<SpriteRenderer>();
            for (int j = 0; j < g.Length; j++)
            {
                g[j].sortingLayerName = "Tip";
                g[j].sortingOrder = 2;
            }
        }

        mask.DOFade(0.5f, 0.5f).Play();
        mask.gameObject.SetActive(true);

        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// ExitTip(true, true) fades the mask, enables all cards and restores the layers; the tool2
    /// lights, which ExitTip does not hold, are recycled here. If a save area or combo flag is set,
    /// ExitTip takes that exit instead, but these lights are still recycled.
    /// </summary>
    public void EixtTool2Tip()
    {
        ExitTip(true, true);
        for (int i = 0; i < tool2TipLight.Count; i++)
        {
            RecycleTipLight(tool2TipLight[i]);
        }
        tool2TipLight.Clear();
    }

    /// <summary>
    /// Showing resets the mask to transparent black so it fades up to 0.5 from nothing. Hiding
    /// turns the mask and scale tip off at once, without a fade.
    /// </summary>
    public void ShowScaleTip(bool show)
    {
        if (show)
        {
            mask.color = new Color(0, 0, 0, 0);
            mask.DOFade(0.5f, 0.5f).Play();
        }
        mask.gameObject.SetActive(show);
        scaleTip.SetActive(show);
    }
}
