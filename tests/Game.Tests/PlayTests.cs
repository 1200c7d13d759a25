/*
 * Plays stages through typed taps and direct changes to card values, to check the board rules:
 * which table card can be taken, how covered, locked and blocked cards are freed, the goals, the
 * combo, the stars, the tools and parking the used card. Play seeds stored progress and tip flags,
 * enters a stage from the map and waits for the deal. At finds a table card by its "x y z" cell.
 * TapFitting rewrites the used card so the target's value fits before tapping, which lets tests
 * check covering and blocking whatever was dealt. Taps runs a comma list of cells, where "hand"
 * draws from the hand.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    static GameManager Gm => GameManager.instance;

    static Card At(string cell)
    {
        // Null once the card at this cell has left the table, which the tests use as the taken
        // check.
        return Gm.tableCardList.Select(go => go.GetComponent<Card>()).FirstOrDefault(c => c.x + " " + c.y + " " + c.z == cell);
    }

    /// <summary>
    /// Enters the stage from the map, with its first-time tips already seen unless told otherwise.
    /// </summary>
    static void Play(int stage, bool tips = false)
    {
        Game.Start(() =>
        {
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            DataManager.SetStageStatus(stage, false);
            PlayerPrefs.SetInt("LevelBox3", 1);
            // With tips false every listed tip is stored as seen (1), so no tip takes the first
            // touch; true leaves them all to show.
            foreach (string tip in new[] { "CardTip", "ComboTip", "BlueTip", "ScaleTip", "SaveAreaTip" })
                PlayerPrefs.SetInt(tip, tips ? 0 : 1);
        });
        Game.Type("MainScene.PlayGame", "wait 1", "LevelButton.EnterLevel " + stage, "wait 1", "PanelLevel.Play", "wait 3");
    }

    /// <summary>
    /// Turns the used card into one the card at cell fits (one below it, one above for a down
    /// card) and touches the cell; true when the card left the table.
    /// </summary>
    static bool TapFitting(string cell)
    {
        Card card = At(cell);
        // Counts as down only for an up-down kind showing upDownValue 1.
        bool down = card.upDownValue == 1 && (card.cardType == CardType.UpDown || card.cardType == CardType.MossUpDown || card.cardType == CardType.VineUpDown);
        // Values wrap mod 13: for a 0 card the used card becomes (0 + 12) % 13 = 12, one below,
        // and for a down 12 card it becomes (12 + 1) % 13 = 0, one above.
        Gm.usedCardList.Peek().GetComponent<Card>().SetValue((card.cardValue + (down ? 1 : 12)) % 13);
        Game.Type("tap " + cell);
        // A covered or blocked card stays on the table even though its value fits.
        return At(cell) == null;
    }

    static void Taps(string cells)
    {
        // RemoveEmptyEntries lets a list end in a comma or be empty, as the split in
        // ACoveredOrBlockedCardIsFreedByTheRightTakes produces.
        foreach (string cell in cells.Split(',', System.StringSplitOptions.RemoveEmptyEntries))
        {
            if (cell == "hand")
                Game.Type("tap hand");
            else
                Assert.True(TapFitting(cell), cell);
        }
    }

    [Fact]
    public void StageOneIsWonByTouchesAndNextDealsStageTwoFromThePool()
    {
        Game.Start();
        Game.Type("MainScene.PlayGame", "wait 3");
        Assert.True(At("1 1 1").isPressed);
        Game.Type("tap 2 0 2");
        // The first touch closed the card tip: its lights are back in the pool, faded out and still.
        var lights = (Stack<GameObject>)typeof(TipManager).GetField("tipLightPool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TipManager.instance);
        Assert.NotEmpty(lights);
        Assert.All(lights, light => Assert.Equal(0, light.transform.GetChild(1).GetComponent<SpriteRenderer>().color.a));
        Game.Type("tap 1 1 1", "tap 0 2 0", "tap 1 1 3", "tap 0 2 2", "wait 6");
        Assert.IsType<PanelPass>(PanelManager.instance.panelStack.Peek());
        Assert.True(Game.Saw("saveParam 30001"));
        // Five picks in a row (100 to 500) and seven hand cards left at 500 each.
        Assert.Equal(5000, DataManager.GetStageScore(1));
        // The pass also leaves stage 2's status reading false.
        Assert.Equal(3, DataManager.GetStageStars(1));
        Assert.False(DataManager.GetStageStatus(2));

        // The stage 2 deal must reuse only these colliders.
        HashSet<BoxCollider> dealt = new HashSet<BoxCollider>(Gm.allCardList);
        Game.Type("PanelPass.Next", "wait 3");
        Assert.Equal(2, DataManager.stage);
        // Next resets the score and the gold count; stage 2 asks for two gold cards, and touch is
        // back on.
        Assert.Equal(0, Gm.currentScore);
        Assert.Equal(2, Gm.targetCard);
        Assert.Equal(0, Gm.currentTargetCard);
        Assert.True(Gm.allCardList.All(dealt.Contains));
        Assert.True(Gm.canTouch);
    }

    [Fact]
    public void RunningOutOfCardsOffersContinueAndLeavingItFailsWithALifeSpent()
    {
        Play(2, true);
        // Spending the hand brings the continue offer, sent as 40002; leaving it fails the level
        // and spends a life.
        for (int i = 0; i < 8; i++)
            Game.Type("tap hand");
        Game.Type("wait 2");
        Assert.IsType<PanelContinue>(PanelManager.instance.panelStack.Peek());
        Assert.True(Game.Saw("saveParam 40002"));
        Game.Type("PanelContinue.Fail", "wait 2");
        Assert.IsType<PanelFail>(PanelManager.instance.panelStack.Peek());
        Assert.True(Gm.isGameOver);
        Assert.Equal(DataManager.GetSteengthMax() - 1, DataManager.GetStrengthCount());
    }

    [Fact]
    public void HardStageComboOfTwentyDealsABonusCardAndWins()
    {
        Play(16, true);
        Game.Type("tap hand", "tap 3 1 3");
        // The key of colour 0 opens the lock of colour 0 and leaves those of colour 2.
        Assert.False(At("2 2 4").isLock);
        Assert.True(At("0 4 0").isLock);
        Game.Type("tap 3 1 5", "tap 2 2 4", "tap 2 2 2", "tap 1 3 1", "tap 1 3 3", "tap 3 1 7", "tap 2 2 6", "tap 1 3 5", "tap 3 1 9",
            "tap 2 2 8", "tap 1 3 7", "tap 0 4 6", "tap 0 4 4", "tap 2 2 10", "tap 1 3 9", "tap 1 3 11", "tap 0 4 8", "tap 0 4 10");
        // Up to here the taps build a combo of 19 with nine hand cards.
        Assert.Equal(19, Gm.currentCombo);
        Assert.Equal(9, Gm.handCardList.Count);
        // The twentieth pick in a row adds one card to the hand, 9 to 10, and the last pick wins
        // with three stars.
        Game.Type("tap 0 4 12");
        Assert.Equal(10, Gm.handCardList.Count);
        Game.Type("tap 0 4 2", "wait 8");
        Assert.IsType<PanelPass>(PanelManager.instance.panelStack.Peek());
        Assert.Equal(3, DataManager.GetStageStars(16));
    }

    [Fact]
    public void AComboTipClosedUnderThePauseLeavesTheNextTipAlone()
    {
        Game.Start(() =>
        {
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            DataManager.SetStageStatus(3, false);
            DataManager.SetStageStatus(4, false);
            PlayerPrefs.SetInt("LevelBox3", 1);
            // ComboTip and BlueTip are left unseen, so those tips still show.
            foreach (string tip in new[] { "CardTip", "ScaleTip", "SaveAreaTip" })
                PlayerPrefs.SetInt(tip, 1);
        });
        // The hand tap falls while pause is open over stage 3's tip; stage 4 must then still show
        // its blue tip.
        Game.Type("MainScene.PlayGame", "wait 1", "LevelButton.EnterLevel 3", "wait 1", "PanelLevel.Play", "wait 3", "key Escape", "wait 1", "tap hand",
            "PanelPause.QiutLevel", "wait 1", "PanelQuitLevel.OK", "wait 1", "PanelRetry.Retry", "wait 2", "PanelLevel.Exit", "wait 1",
            "LevelButton.EnterLevel 4", "wait 1", "PanelLevel.Play", "wait 3");
        Assert.True(TipManager.instance.buleTipGo1.activeSelf);
        // The blue tip's first touch turns it to its second prompt over the mask.
        Game.Type("tap hand", "wait 1");
        Assert.True(TipManager.instance.buleTipGo2.activeSelf);
        Assert.True(TipManager.instance.mask.gameObject.activeSelf);
    }

    [Fact]
    public void WithAComboGoalTheBlueTargetCardsComeAfterTheComboSlot()
    {
        Play(4);
        UI_CardTarget target = GameUIManager.instance.cardTarget;
        // Initialize is a coroutine; one MoveNext runs it to its first yield, which lays out the
        // target slots for a combo goal of 5.
        target.ResetData();
        IEnumerator deal = target.Initialize(5, Gm.targetCard);
        deal.MoveNext();
        // Slot 0 holds the combo, and the next four are read back as indexes into cardSprite.
        Assert.Equal(new[] { 0, 1, 1, 0 }, target.targetCard.Skip(1).Take(4).Select(c => System.Array.IndexOf(target.cardSprite, c.GetComponent<Image>().sprite)));
    }

    [Theory]
    [InlineData(4, "1 0 7")]
    [InlineData(5, "1 0 3")]
    [InlineData(5, "1 0 7")]
    public void CardsOfALeftLevelGoBackToThePoolWithoutTheirKind(int stage, string cell)
    {
        Play(stage);
        Card card = At(cell);
        // Each cell holds a leaf, moss or vine card in these stages.
        Assert.True(card.isLeaf || card.isMossUpDown || card.isVineUpDown);
        Game.Type("key Escape", "wait 1", "PanelPause.QiutLevel", "wait 1", "PanelQuitLevel.OK", "wait 1", "PanelRetry.Retry", "wait 2");
        Assert.False(card.gameObject.activeSelf);
        // After the retry the card is inactive, with its kind flags and upDownValue cleared.
        Assert.Equal((false, false, false, 0), (card.isLeaf, card.isMossUpDown, card.isVineUpDown, card.upDownValue));
    }

    [Fact]
    public void ACardUncoveredAgainWhileItTurnsEndsFaceUp()
    {
        Play(1);
        Card top = At("2 0 2"), under = At("1 1 3");
        Assert.True(under.isBack && under.isPressed);
        // Taken, put back and taken again at once: the first turn is still under way.
        top.SetOtherPressed(true);
        top.SetOtherPressed(false);
        top.SetOtherPressed(true);
        Game.Type("wait 1");
        Assert.False(under.isBack);
        // The card beneath ends face up, its y rotation back to 0 within one decimal place.
        Assert.Equal(0, under.transform.localEulerAngles.y, 1);
    }

    [Theory]
    [InlineData("Tool0", "Use", 5, 9, false)]
    [InlineData("Tool2", "Use", 0, 6, false)]
    [InlineData("Gold", "Buy", 5, 9, true)]
    public void AToolFromTheContinuePanelLetsPlayGoOn(string pref, string button, int hand, int table, bool joker)
    {
        Play(2);
        // Seven hand taps bring the continue panel.
        for (int i = 0; i < 7; i++)
            Game.Type("tap hand");
        // One tool, or six gold for the buy button, and either must end spent to 0.
        PlayerPrefs.SetInt(pref, pref == "Gold" ? 6 : 1);
        Game.Type("wait 2", "PanelContinue." + button, "wait 4");
        Assert.Equal(0, PlayerPrefs.GetInt(pref));
        // Tool0 and buying add five hand cards; Tool2 adds none and leaves 6 table cards instead
        // of 9; only buying puts a card of value 100 on the used pile.
        Assert.Equal(hand, Gm.handCardList.Count);
        Assert.Equal(table, Gm.tableCardList.Count);
        Assert.Equal(joker, Gm.usedCardList.Peek().GetComponent<Card>().cardValue == 100);
        // The knife cuts the uncovered gold card before other cards.
        Assert.Equal(table < 9 ? 1 : 0, Gm.currentTargetCard);
    }

    [Theory]
    [InlineData(1, "2 0 2", 12, 0, true)]
    [InlineData(1, "2 0 2", 0, 12, true)]
    [InlineData(1, "2 0 2", 4, 6, false)]
    [InlineData(1, "2 0 2", 1000, 7, true)]
    [InlineData(1, "2 0 2", 3, 1000, true)]
    [InlineData(1, "1 1 1", 5, 6, false)]
    [InlineData(2, "1 0 3", 1, 2, true)]
    [InlineData(2, "1 0 3", 3, 2, false)]
    public void ATableCardIsTakenOnlyUncoveredAndOneAboveOrBelowTheUsedCard(int stage, string cell, int used, int value, bool taken)
    {
        Play(stage);
        // Values wrap, so 12 and 0 are neighbours, and a value of 1000 on either card is taken
        // whatever the other holds. Covered 1 1 1 stays, and stage 2's 1 0 3 holding 2 is taken
        // under 1 but not under 3.
        At(cell).SetValue(value);
        Gm.usedCardList.Peek().GetComponent<Card>().SetValue(used);
        Game.Type("tap " + cell);
        Assert.Equal(taken, At(cell) == null);
        // Each take counts one step of the combo.
        Assert.Equal(taken ? 1 : 0, Gm.currentCombo);
    }

    /// <summary>
    /// The card at target stays on the table until the last of the taps frees it.
    /// </summary>
    [Theory]
    [InlineData(1, "0 2 0", "2 0 2,1 1 1")]
    [InlineData(2, "1 0 5", "1 0 7")]
    [InlineData(3, "1 0 5", "1 0 1")]
    [InlineData(3, "1 0 9", "1 0 1,1 0 3,1 0 5,1 0 7")]
    [InlineData(4, "1 0 1", "1 0 3")]
    [InlineData(4, "1 0 5", "1 0 3")]
    [InlineData(4, "1 0 7", "1 0 3,1 0 9")]
    [InlineData(5, "1 0 9", "1 0 1,1 0 3,1 0 5")]
    [InlineData(5, "1 0 3", "1 0 1")]
    [InlineData(5, "1 0 7", "1 0 5")]
    public void ACoveredOrBlockedCardIsFreedByTheRightTakes(int stage, string target, string taps)
    {
        Play(stage);
        // Splits off the last cell: e.g. "1 0 1,1 0 3" gives "1 0 1," then "1 0 3", and a single
        // cell leaves an empty first part.
        int last = taps.LastIndexOf(',') + 1;
        Taps(taps.Substring(0, last));
        // The target must resist a fitting value until the last tap, then be taken.
        Assert.False(TapFitting(target));
        Taps(taps.Substring(last));
        Assert.True(TapFitting(target));
    }

    [Theory]
    [InlineData(3, "1 0 1,1 0 3,hand,1 0 5,1 0 7,hand,1 0 9,0 1 2,0 1 8", "0 1 0,0 1 4")]
    [InlineData(4, "1 0 3,1 0 5,1 0 7,1 0 9,0 1 6,0 1 4,0 1 8", "1 0 1,0 1 0")]
    public void TheLevelIsWonOnlyWhenGoldBlueAndComboGoalsAreMet(int stage, string before, string after)
    {
        Play(stage);
        Taps(before);
        // After the first taps the game goes on and no combo goal is counted yet; the rest end it
        // with every goal count at its target.
        Assert.False(Gm.isGameOver);
        Assert.Equal(0, Gm.currentTargetCombo);
        Taps(after);
        Assert.True(Gm.isGameOver);
        Assert.Equal(Gm.targetCard, Gm.currentTargetCard);
        Assert.Equal(Gm.blueCardCount, Gm.currentBlueCard);
        Assert.Equal(Gm.targetCombo, Gm.currentTargetCombo);
    }

    /// <summary>
    /// Stage 1's five picks score 1500 against a target of 2000; each hand card left adds 500.
    /// </summary>
    [Theory]
    [InlineData(7, 1)]
    [InlineData(6, 2)]
    [InlineData(2, 3)]
    public void StarsCountTheScoreAgainstTheTarget(int handTaps, int stars)
    {
        Play(1);
        // Hand taps come first, then the five picks: 2 taps leave 5 hand cards, 1500 + 2500 = 4000
        // for three stars; 6 leave 1 for 2000 and two stars; 7 leave none for 1500 and one star.
        Taps(string.Concat(Enumerable.Repeat("hand,", handTaps)) + "2 0 2,1 1 1,0 2 0,1 1 3,0 2 2");
        Game.Type("wait 6");
        Assert.Equal(stars, Gm.currentStarCount);
        Assert.Equal(stars, DataManager.GetStageStars(1));
    }

    [Theory]
    [InlineData(4, false)]
    [InlineData(5, true)]
    public void FromStageFiveTheUsedCardCanBeParkedAndBroughtBack(int stage, bool parks)
    {
        Play(stage);
        // Before stage 5, tapping the used card leaves it on the pile; from stage 5 it is parked
        // and tapping save brings it back.
        Game.Type("tap used");
        Assert.Equal(parks ? 0 : 1, Gm.usedCardList.Count);
        Game.Type("tap save");
        Assert.Single(Gm.usedCardList);
    }
}
