using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a level on the Play screen. The rules:
/// 1. Initialize deals Resources/Levels/&lt;stage&gt;.txt; a stage without its own layout plays the
///    numbered ones in turn (stage 6 plays 1 when 1 to 5 are shipped). A layout gives the hand size,
///    the hand's faces (the first starts the used pile; missing ones are random), the target score,
///    the combo goal (0: none) and, per layer from the bottom up, rows of Card.SetCard kinds ("."
///    empty, "kind:face" fixes the face 0 to 12). A card lies on the cards of the layer below within
///    one row and one column. Gold cards on the table are the card goal, blue cards the blue goal.
///    Pre-level tools: tool 3 gives three more hand cards, tool 4 sweeps bandage, moss, vine and leaf
///    off the table, tool 5 puts a joker on top of the hand.
/// 2. A touch on the hand pile turns its top card onto the used pile and ends the combo.
/// 3. A table card can be taken when no card lies on it, it is face-up, no overlay blocks it and it is
///    one above or below the used card (king and ace join), or either is a joker. It goes onto the
///    used pile, raises the combo and scores 100 times its place in the combo.
/// 4. Overlays: a taken key opens every lock of its colour; each card taken from the table counts
///    every chain and kelp down by one; bandage, moss, vine and leaf go when a card at most two rows
///    and two columns away on their layer is taken; an up card (upDownValue 0) can be taken only one
///    above the used card, a down card (1) only one below; moss/vine up/down cards first lose the
///    moss or vine and then stay up/down cards.
/// 5. Win when every gold and blue card is taken and the combo goal is reached: each hand card left
///    scores 500, then 1 star, 2 from the target score, 3 from twice the target score. Winning a stage
///    of DataManager.toolUnlockLevel unlocks the tool of that index.
/// 6. Stuck when the hand is empty and no table card fits the used card or the parked one: the
///    Continue panel offers the first of tools 0 to 2 the player owns (Use spends one), otherwise five
///    hand cards and a joker for 6 gold. Leaving it fails the level.
/// 7. Tools: 0 adds PanelContinue.tool[0] hand cards, 1 puts a joker on the used pile, 2 (UseTool3)
///    cuts uncovered table cards away, goal cards first. Combo bonuses add cards on top of the hand.
/// 8. From stage 5 the used pile's top card can be parked in the save slot (touch the used pile) and
///    brought back (touch the slot).
/// 9. Tips, once each: the playable cards on stage 1, the first combo goal, the first blue goal, the
///    first up/down cards (scale tip), the save slot. The next touch closes a tip.
/// 10. ResetData clears goals, counters and the Play UI and returns the cards to the pool.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    /// <summary>
    /// 1 where a table card lies, by layer, row and column.
    /// </summary>
    public static int[,,] map = new int[0, 0, 0];
    public static Card[,,] tableCardIsPressedList = new Card[0, 0, 0];
    /// <summary>
    /// The count a kelp starts from; Card.kelpSprite needs as many entries.
    /// </summary>
    public static int kelpMax = 3;

    private const float cellWidth = 1f;
    private const float cellHeight = 1.5f;
    private const int saveAreaStage = 5;
    private const int handCardScore = 500;

    public GameObject cardPrefab;
    /// <summary>
    /// The table's top row is centred on this object; the piles lie at these points.
    /// </summary>
    public Vector3 handPos;
    public Vector3 usedPos;
    public Vector3 savePos;

    public bool canTouch;
    public bool isGameOver;

    /// <summary>
    /// The colliders of the cards dealt in this level; a disabled one takes no touch.
    /// </summary>
    public List<BoxCollider> allCardList = new List<BoxCollider>();
    public List<GameObject> tableCardList = new List<GameObject>();
    public List<GameObject> handCardList = new List<GameObject>();
    public Stack<GameObject> usedCardList = new Stack<GameObject>();
    private GameObject saveCard;
    private Stack<Card> cardPool = new Stack<Card>();

    public int targetCard;
    public int currentTargetCard;
    public int targetCombo;
    public int currentTargetCombo;
    public int currentCombo;
    public int blueCardCount;
    public int currentBlueCard;
    private int targetScore;
    public int currentScore;
    public int currentStarCount;

    private bool isSaveArea;
    private bool isStuck;
    private enum Tip { None, Card, Combo, Scale, Save }
    private Tip tip;

    void Awake()
    {
        instance = this;
    }

    public void Initialize()
    {
        DataManager.isEndGame = false;
        SystemPorting.EnterStage(DataManager.stage);
        // Counters start at 0 or were reset by ResetData when the last level was left.
        isGameOver = false;
        isSaveArea = DataManager.stage >= saveAreaStage;

        Deal(LevelText());

        GameUIManager ui = GameUIManager.instance;
        StartCoroutine(ui.cardTarget.Initialize(targetCombo, targetCard));
        ui.scoreTarget.Initialize(targetScore);
        ui.level.Initialize();
        ui.combo.ResetData();
        ui.score.ShowNumberValue(0);
        StartCoroutine(StartLevel());
    }

    private string LevelText()
    {
        TextAsset level = Resources.Load<TextAsset>("Levels/" + DataManager.stage);
        if (level == null)
        {
            int count = 0;
            while (Resources.Load<TextAsset>("Levels/" + (count + 1)) != null)
                count++;
            level = Resources.Load<TextAsset>("Levels/" + ((DataManager.stage - 1) % count + 1));
        }
        return level.text;
    }

    private void Deal(string level)
    {
        List<List<string[]>> layers = new List<List<string[]>>();
        string[] faces = new string[1];
        int handCount = 0;
        targetCombo = 0;
        foreach (string line in level.Split('\n'))
        {
            string[] word = line.Split(new char[] { ' ', '\t', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0 || word[0].StartsWith("#"))
                continue;
            switch (word[0])
            {
                case "hand":
                    handCount = int.Parse(word[1]);
                    break;
                case "faces":
                    faces = word;
                    break;
                case "score":
                    targetScore = int.Parse(word[1]);
                    break;
                case "combo":
                    targetCombo = int.Parse(word[1]);
                    break;
                case "layer":
                    layers.Add(new List<string[]>());
                    break;
                default:
                    layers[layers.Count - 1].Add(word);
                    break;
            }
        }

        int rows = 0;
        int columns = 0;
        foreach (List<string[]> layer in layers)
        {
            rows = Mathf.Max(rows, layer.Count);
            foreach (string[] row in layer)
                columns = Mathf.Max(columns, row.Length);
        }
        map = new int[layers.Count, rows, columns];
        tableCardIsPressedList = new Card[layers.Count, rows, columns];
        targetCard = 0;
        blueCardCount = 0;
        for (int x = 0; x < layers.Count; x++)
        {
            for (int y = 0; y < layers[x].Count; y++)
            {
                for (int z = 0; z < layers[x][y].Length; z++)
                {
                    if (layers[x][y][z] == ".")
                        continue;
                    string[] part = layers[x][y][z].Split(':');
                    Card card = NewCard(int.Parse(part[0]));
                    if (part.Length > 1)
                        card.SetValue(int.Parse(part[1]));
                    card.x = x;
                    card.y = y;
                    card.z = z;
                    card.SetLayer(x);
                    card.transform.position = transform.position + new Vector3((z - (columns - 1) / 2f) * cellWidth, -y * cellHeight, -x * DataManager.cardHigh);
                    map[x, y, z] = 1;
                    tableCardIsPressedList[x, y, z] = card;
                    tableCardList.Add(card.gameObject);
                    if (card.isGold)
                        targetCard++;
                    if (card.isBlue)
                        blueCardCount++;
                }
            }
        }
        foreach (GameObject go in tableCardList)
            go.GetComponent<Card>().SetSelfPressed(0, false);

        if (PanelLevel.isUseLevelTool[0])
        {
            PanelLevel.isUseLevelTool[0] = false;
            for (int i = 0; i < 3; i++)
                AddHandCard(NewCard(-1));
        }
        // The hand is stacked from its last card up, so faces[1] ends on top.
        for (int i = handCount; i >= 1; i--)
        {
            Card card = NewCard(-1);
            if (i < faces.Length)
                card.SetValue(int.Parse(faces[i]));
            AddHandCard(card);
        }
        TurnHandCard();
        if (PanelLevel.isUseLevelTool[2])
        {
            PanelLevel.isUseLevelTool[2] = false;
            AddHandCard(NewCard(5));
        }
        Debug.Log("Deal " + tableCardList.Count + " table cards and " + handCardList.Count + " hand cards; goals: " + targetCard + " gold, " + blueCardCount + " blue, combo " + targetCombo + ", score " + targetScore);
    }

    /// <summary>
    /// A pooled card dealt as kind, face-up or face-down as the kind says.
    /// </summary>
    private Card NewCard(int kind)
    {
        Card card = cardPool.Count > 0 ? cardPool.Pop() : Instantiate(cardPrefab).GetComponent<Card>();
        card.gameObject.SetActive(true);
        card.transform.SetParent(transform);
        card.SetCard(kind);
        card.transform.eulerAngles = new Vector3(0, card.isBack ? 180 : 0, 0);
        card.ShowDir(!card.isBack);
        allCardList.Add(card.GetComponent<BoxCollider>());
        return card;
    }

    private void AddHandCard(Card card)
    {
        card.transform.eulerAngles = new Vector3(0, 180, 0);
        card.ShowDir(false);
        card.transform.position = handPos + new Vector3(0.1f * handCardList.Count, 0, -0.01f * handCardList.Count);
        handCardList.Add(card.gameObject);
    }

    private IEnumerator StartLevel()
    {
        GameUIManager ui = GameUIManager.instance;
        ui.startTip.ShowStartTip(targetCard);
        yield return new WaitForSeconds(2);
        ui.startTip.HideStartTip();
        if (PanelLevel.isUseLevelTool[1])
        {
            PanelLevel.isUseLevelTool[1] = false;
            EffectManager.instance.ShowLevelTool1();
            foreach (GameObject go in tableCardList)
                Break(go.GetComponent<Card>());
        }
        if (isSaveArea)
        {
            ui.saveArea.Initialize();
            ui.saveArea.ani.Play();
        }
        yield return new WaitForSeconds(0.5f);
        canTouch = PanelManager.instance.panelStack.Count == 0;
        ShowFirstTip();
    }

    private void ShowFirstTip()
    {
        if (DataManager.stage == 1 && FirstTime("CardTip"))
        {
            List<GameObject> cards = tableCardList.FindAll(go => CanTake(go.GetComponent<Card>()));
            SetCardTouch(false);
            TipManager.instance.ShowTip(cards.ToArray(), cards.ConvertAll(go => go.transform.position).ToArray());
            tip = Tip.Card;
        }
        else if (targetCombo > 0 && FirstTime("ComboTip"))
        {
            TipManager.instance.ShowComboTip(new GameObject[0], new Vector3[0], true);
            tip = Tip.Combo;
        }
        else if (blueCardCount > 0 && FirstTime("BlueTip"))
        {
            TipManager.instance.ShowBlueTip();
        }
        else if (tableCardList.Exists(go => IsUpDown(go.GetComponent<Card>())) && FirstTime("ScaleTip"))
        {
            TipManager.instance.ShowScaleTip(true);
            tip = Tip.Scale;
        }
        else if (isSaveArea && FirstTime("SaveAreaTip"))
        {
            SetCardTouch(false);
            TipManager.instance.ShowSaveAreaTip();
            tip = Tip.Save;
        }
        if (tip != Tip.None)
            Debug.Log(tip + " tip");
    }

    private bool FirstTime(string key)
    {
        if (PlayerPrefs.GetInt(key) != 0)
            return false;
        PlayerPrefs.SetInt(key, 1);
        return true;
    }

    private void SetCardTouch(bool canTouchCard)
    {
        foreach (BoxCollider box in allCardList)
            box.enabled = canTouchCard;
    }

    void Update()
    {
        if (!Input.GetMouseButtonDown(0) || !canTouch || isGameOver)
            return;
        switch (tip)
        {
            case Tip.Scale:
                TipManager.instance.ShowScaleTip(false);
                tip = Tip.None;
                return;
            case Tip.Combo:
                TipManager.instance.ExitTip(true, true);
                tip = Tip.None;
                return;
            case Tip.Save:
                // The save tip closes in two steps, see TipManager.ExitTip; the touch goes on.
                TipManager.instance.ExitTip(true, true);
                TipManager.instance.ExitTip(true, true);
                tip = Tip.None;
                break;
            case Tip.Card:
                TipManager.instance.ExitTip(true, true);
                tip = Tip.None;
                break;
            default:
                // The blue tip closes itself, in two touches.
                if (TipManager.instance.mask.gameObject.activeSelf)
                    return;
                break;
        }

        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            return;
        GameObject go = hit.collider.gameObject;
        if (handCardList.Contains(go))
        {
            TurnHandCard();
            currentCombo = 0;
            GameUIManager.instance.combo.ShowCombo(0, false);
            GameUIManager.instance.cardTarget.ShowTargetCombo();
            CheckGame();
        }
        else if (tableCardList.Contains(go))
        {
            if (CanTake(go.GetComponent<Card>()))
                PickCard(go.GetComponent<Card>());
        }
        else if (go == saveCard)
        {
            Debug.Log("Bring back " + saveCard.GetComponent<Card>().cardValue + " from the save slot");
            MoveToUsed(saveCard.GetComponent<Card>());
            saveCard = null;
        }
        else if (usedCardList.Contains(go) && isSaveArea && saveCard == null)
        {
            saveCard = usedCardList.Pop();
            saveCard.transform.DOMove(savePos, 0.3f).Play();
            Debug.Log("Park " + saveCard.GetComponent<Card>().cardValue + " in the save slot");
        }
    }

    private void TurnHandCard()
    {
        Card card = handCardList[handCardList.Count - 1].GetComponent<Card>();
        handCardList.Remove(card.gameObject);
        MoveToUsed(card);
        Debug.Log("Turn " + card.cardValue + " from the hand");
        card.transform.DORotate(Vector3.zero, 0.3f).Play();
        StartCoroutine(card.ShowDirDelay(true, 0.15f));
    }

    private void MoveToUsed(Card card)
    {
        usedCardList.Push(card.gameObject);
        card.isUsed = true;
        card.SetLayer(usedCardList.Count);
        card.transform.DOMove(usedPos + new Vector3(0, 0, -0.01f * usedCardList.Count), 0.3f).Play();
    }

    private bool CanTake(Card card)
    {
        return !card.isBack && usedCardList.Count > 0 && !card.isPressed && !IsBlocked(card) && Fits(card, usedCardList.Peek().GetComponent<Card>().cardValue);
    }

    private bool Fits(Card card, int usedValue)
    {
        if (card.cardValue == 100 || usedValue == 100)
            return true;
        bool up = card.cardValue == (usedValue + 1) % 13;
        bool down = card.cardValue == (usedValue + 12) % 13;
        if (IsUpDown(card))
            return card.upDownValue == 0 ? up : down;
        return up || down;
    }

    private bool IsUpDown(Card card)
    {
        return card.cardType == CardType.UpDown || card.cardType == CardType.MossUpDown || card.cardType == CardType.VineUpDown;
    }

    private bool IsBlocked(Card card)
    {
        switch (card.cardType)
        {
            case CardType.Bandage:
                return card.isbandage;
            case CardType.Lock:
                return card.isLock;
            case CardType.Moss:
                return card.isMoss;
            case CardType.Vine:
                return card.isVine;
            case CardType.Chain:
                return card.isChain;
            case CardType.Kelp:
                return card.isKelp;
            case CardType.Leaf:
                return card.isLeaf;
            case CardType.MossUpDown:
                return card.isMossUpDown;
            case CardType.VineUpDown:
                return card.isVineUpDown;
        }
        return false;
    }

    private void PickCard(Card card)
    {
        Vector3 pos = card.transform.position;
        TakeFromTable(card);
        MoveToUsed(card);
        currentCombo++;
        GameUIManager.instance.combo.ShowCombo(currentCombo, true);
        currentScore += 100 * currentCombo;
        EffectManager.instance.ShowPickCardScoreEffect(100 * currentCombo, pos, 1, 1);
        GameUIManager.instance.score.ShowNumberValue(currentScore);
        Debug.Log("Take " + card.cardValue + " at " + card.x + " " + card.y + " " + card.z + ": combo " + currentCombo + ", score " + currentScore);
        if (currentTargetCombo < targetCombo && currentCombo >= targetCombo)
            currentTargetCombo = currentCombo;
        GameUIManager.instance.cardTarget.ShowTargetCombo();
        GameUIManager.instance.scoreTarget.TargetComplete(currentScore >= targetScore);
        CheckGame();
    }

    /// <summary>
    /// What taking a card off the table does, by touch or by knife: the cards below are uncovered,
    /// the goals counted and the overlays it affects updated.
    /// </summary>
    private void TakeFromTable(Card card)
    {
        tableCardList.Remove(card.gameObject);
        card.SetOtherPressed(true);
        if (card.isGold)
        {
            currentTargetCard++;
            GameUIManager.instance.cardTarget.ShowMark(currentTargetCard, true);
        }
        if (card.isBlue)
        {
            currentBlueCard++;
            GameUIManager.instance.cardTarget.ShowBlue(currentBlueCard, true);
        }
        if (card.cardType == CardType.Key && card.isKey)
        {
            int colour = card.specialValue;
            card.SetKey(false, true, colour);
            foreach (GameObject go in tableCardList)
            {
                Card other = go.GetComponent<Card>();
                if (other.cardType == CardType.Lock && other.isLock && other.specialValue == colour)
                    other.SetLock(false, true, colour);
            }
        }
        foreach (GameObject go in tableCardList)
        {
            Card other = go.GetComponent<Card>();
            if (other.cardType == CardType.Chain && other.isChain)
                other.SetChain(other.specialValue - 1);
            if (other.cardType == CardType.Kelp && other.isKelp)
                other.SetKelp(other.specialValue - 1);
            if (other.x == card.x && Mathf.Abs(other.y - card.y) <= 2 && Mathf.Abs(other.z - card.z) <= 2)
                Break(other);
        }
    }

    /// <summary>
    /// Removes a bandage, moss, vine or leaf; a moss/vine up/down card is left an up/down card.
    /// </summary>
    private void Break(Card card)
    {
        switch (card.cardType)
        {
            case CardType.Bandage:
                if (card.isbandage)
                    card.SetBandage(false, true);
                break;
            case CardType.Moss:
                if (card.isMoss)
                    card.SetMoss(false, true, card.specialValue);
                break;
            case CardType.Vine:
                if (card.isVine)
                    card.SetVine(false, true, card.specialValue);
                break;
            case CardType.Leaf:
                if (card.isLeaf)
                    card.SetLeaf(false, true, card.specialValue);
                break;
            case CardType.MossUpDown:
                card.SetMossUpDown(false, false, card.specialValue, card.upDownValue);
                card.cardType = CardType.UpDown;
                card.SetUpDown(true, false, card.upDownValue);
                break;
            case CardType.VineUpDown:
                card.SetVineUpDown(false, false, card.specialValue, card.upDownValue);
                card.cardType = CardType.UpDown;
                card.SetUpDown(true, false, card.upDownValue);
                break;
        }
    }

    private void CheckGame()
    {
        if (isGameOver)
            return;
        if (currentTargetCard >= targetCard && currentBlueCard >= blueCardCount && currentTargetCombo >= targetCombo)
            StartCoroutine(Win());
        else if (!isStuck && IsStuck())
            StartCoroutine(Stuck());
    }

    private bool IsStuck()
    {
        if (handCardList.Count > 0)
            return false;
        foreach (GameObject go in tableCardList)
        {
            Card card = go.GetComponent<Card>();
            if (card.isPressed || IsBlocked(card))
                continue;
            if (usedCardList.Count > 0 && Fits(card, usedCardList.Peek().GetComponent<Card>().cardValue))
                return false;
            if (saveCard != null && Fits(card, saveCard.GetComponent<Card>().cardValue))
                return false;
        }
        return true;
    }

    private IEnumerator Stuck()
    {
        isStuck = true;
        canTouch = false;
        yield return new WaitForSeconds(1);
        int[] amount = { 5, 1, 3 };
        int owned = -1;
        for (int i = 0; i < 3 && owned < 0; i++)
        {
            if (DataManager.GetToolCount(i) > 0)
                owned = i;
        }
        for (int i = 0; i < 3; i++)
            PanelContinue.tool[i] = owned < 0 ? (i < 2 ? amount[i] : 0) : (i == owned ? amount[i] : 0);
        PanelContinue.useTool = owned >= 0;
        PanelContinue.price = 6;
        PanelManager.instance.EnterPanel(PanelType.Continue);
    }

    private IEnumerator Win()
    {
        isGameOver = true;
        canTouch = false;
        yield return new WaitForSeconds(1);
        while (handCardList.Count > 0)
        {
            Vector3 pos = handCardList[handCardList.Count - 1].transform.position;
            TurnHandCard();
            currentScore += handCardScore;
            EffectManager.instance.ShowHandCardScoreEffect(handCardScore, pos, 1, 1);
            GameUIManager.instance.score.ShowNumberValue(currentScore);
            yield return new WaitForSeconds(0.2f);
        }
        GameUIManager.instance.scoreTarget.TargetComplete(currentScore >= targetScore);
        currentStarCount = currentScore >= 2 * targetScore ? 3 : currentScore >= targetScore ? 2 : 1;
        yield return new WaitForSeconds(0.5f);
        PanelManager.instance.EnterPanel(PanelType.Pass);

        int tool = Array.IndexOf(DataManager.toolUnlockLevel, DataManager.stage);
        if (tool >= 0 && DataManager.GetToolStatus(tool))
        {
            DataManager.SetToolStatus(tool, false);
            yield return new WaitForSeconds(1);
            PanelManager.instance.EnterPanel(PanelType.ToolUnLock);
            EffectManager.instance.ShowToolUnLockEffect(tool, PanelManager.instance.transform.position, 1, 0.5f, false);
        }
    }

    public IEnumerator Fail()
    {
        isGameOver = true;
        canTouch = false;
        // PanelManager takes no new panel within half a second of the last one.
        yield return new WaitForSeconds(0.5f);
        PanelManager.instance.EnterPanel(PanelType.Fail);
    }

    /// <summary>
    /// A tool from the Continue panel; the amounts are PanelContinue.tool's.
    /// </summary>
    public void UseTool(int index)
    {
        // Use leaves the Continue panel on the stack; play goes on without it.
        PanelManager.instance.panelStack.Clear();
        if (index == 2)
        {
            StartCoroutine(UseTool3(PanelContinue.tool[2], 0, 1));
            return;
        }
        for (int i = 0; i < PanelContinue.tool[index]; i++)
        {
            if (index == 0)
            {
                AddHandCard(NewCard(-1));
            }
            else
            {
                Card joker = NewCard(5);
                joker.transform.position = usedPos + new Vector3(0, 3, 0);
                MoveToUsed(joker);
                EffectManager.instance.ShowJokerLight(0.3f);
            }
        }
        isStuck = false;
        canTouch = true;
        CheckGame();
    }

    /// <summary>
    /// The knife: after delay seconds it cuts count uncovered table cards, goal cards first, each
    /// taking time seconds.
    /// </summary>
    public IEnumerator UseTool3(int count, int delay, int time)
    {
        canTouch = false;
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < count; i++)
        {
            Card card = null;
            foreach (GameObject go in tableCardList)
            {
                Card c = go.GetComponent<Card>();
                if (!c.isPressed && (card == null || (c.isGold || c.isBlue) && !card.isGold && !card.isBlue))
                    card = c;
            }
            if (card == null)
                break;
            TipManager.instance.ShowTool2Tip(new List<GameObject> { card.gameObject });
            EffectManager.instance.ShowTool2AniEffect(card.transform.position, time);
            AudioManager.instance.PlaySound(SoundName.Knife);
            yield return new WaitForSeconds(time);
            TipManager.instance.EixtTool2Tip();
            Debug.Log("Knife cuts " + card.cardValue + " at " + card.x + " " + card.y + " " + card.z);
            TakeFromTable(card);
            card.transform.DOMoveY(card.transform.position.y - 20, 0.5f).Play().OnComplete(() => card.gameObject.SetActive(false));
        }
        isStuck = false;
        canTouch = true;
        CheckGame();
    }

    /// <summary>
    /// Deals count cards of the Card.SetCard kind on top of the hand.
    /// </summary>
    public IEnumerator ComboBonusNormal(int count, int kind)
    {
        for (int i = 0; i < count; i++)
        {
            AddHandCard(NewCard(kind));
            AudioManager.instance.PlaySound(SoundName.BonusGet);
            yield return new WaitForSeconds(0.2f);
        }
    }

    public IEnumerator ComboBonusJoker(int count)
    {
        return ComboBonusNormal(count, 5);
    }

    public void ResetData()
    {
        targetCard = 0;
        currentTargetCard = 0;
        targetCombo = 0;
        currentTargetCombo = 0;
        currentCombo = 0;
        blueCardCount = 0;
        currentBlueCard = 0;
        targetScore = 0;
        currentScore = 0;
        currentStarCount = 0;
        canTouch = false;
        isStuck = false;
        tip = Tip.None;
        GameUIManager ui = GameUIManager.instance;
        ui.cardTarget.ResetData();
        ui.combo.ResetData();
        ui.scoreTarget.ResetData();
        ui.saveArea.ResetData();
        TipManager.instance.ResetData();
        RecycleAllCard();
    }

    public void RecycleAllCard()
    {
        StopAllCoroutines();
        foreach (BoxCollider box in allCardList)
        {
            Card card = box.GetComponent<Card>();
            card.transform.DOKill();
            foreach (SpriteRenderer sprite in card.GetComponentsInChildren<SpriteRenderer>(true))
                sprite.DOKill();
            card.OnRecycle();
            cardPool.Push(card);
        }
        allCardList.Clear();
        tableCardList.Clear();
        handCardList.Clear();
        usedCardList.Clear();
        saveCard = null;
    }
}
