/*
 * Drives the running game through typed commands to check its panels: pause, help, language, quit
 * and retry, download, house ad, gold shop, piggy bank, sale, rate, gift and the payouts for
 * bought items. Most tests seed PlayerPrefs and stage status in the callback given to Game.Start,
 * then send command strings through Game.Type, where "wait n" lets game time pass. They read the
 * panel on top of PanelManager's stack through Top. Messages to the Android side are checked in
 * Game.Output, by saveParam number through Sent or by fragment through Game.Saw. Pause is the
 * shared way in to the pause panel from three starting screens.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    /// <summary>
    /// Null when the stack is empty, so a test can assert that every panel has closed; otherwise it
    /// is the last panel entered, read without popping it.
    /// </summary>
    static PanelBase Top => PanelManager.instance.panelStack.Count > 0 ? PanelManager.instance.panelStack.Peek() : null;

    /// <summary>
    /// True when the output holds the Android saveParam message for this number.
    /// </summary>
    static bool Sent(int msg) => Game.Output.Contains("Android: saveParam " + msg);

    /// <summary>
    /// Starts on Main (0), the map (1) or level 1 (2) and opens the pause panel: its button on
    /// Main, the back key elsewhere.
    /// </summary>
    static PanelPause Pause(int screen, Action before = null)
    {
        Game.Start(() =>
        {
            // With 0 the PlayGame command below leads into level 1 instead of the map, which is
            // how screen 2 is reached.
            PlayerPrefs.SetInt("PalyGameTimes", screen == 1 ? 1 : 0);
            // Runs after the flag inside the same setup, so a caller's stored state is in place
            // before the game starts.
            before?.Invoke();
        });
        // Main needs no step; the other two screens are reached by pressing play.
        if (screen > 0)
            Game.Type("MainScene.PlayGame", "wait 1");
        Game.Type(screen == 0 ? "PanelManager.EnterPanel Pause" : "key Escape", "wait 1");
        // Fails at once if anything but the pause panel is on top, and hands back the typed panel
        // for field checks.
        return Assert.IsType<PanelPause>(Top);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void PauseShowsEachScreensButtonsAndResumes(int screen)
    {
        PanelPause pause = Pause(screen);
        // Exactly one exit button shows per screen; the ad slot stays hidden without the stage 8
        // setup used in the house-ad test.
        Assert.Equal(screen == 0, pause.buttonQiutGame.activeSelf);
        Assert.Equal(screen == 1, pause.buttonMainMenu.activeSelf);
        Assert.Equal(screen == 2, pause.buttonQiutLevel.activeSelf);
        Assert.False(pause.AdGo.activeSelf);
        // Resume pops and hides the panel; touch on the board is checked only for the level.
        Game.Type("PanelPause.Resume", "wait 1");
        Assert.Null(Top);
        Assert.False(pause.gameObject.activeSelf);
        if (screen == 2)
            Assert.True(GameManager.instance.canTouch);
    }

    [Fact]
    public void MusicAndSoundSwitchesSetTheVolumes()
    {
        PanelPause pause = Pause(1);
        AudioSource music = Game.Find<AudioSource>("Music");
        // Both switches off set the music volume to 0, and each switch shows its off state.
        Game.Type("PanelPause.ChangeMusicVolume false", "PanelPause.ChangeSoundVolume false");
        Assert.Equal(0, music.volume);
        Assert.True(pause.musicOff.activeSelf && pause.soundOff.activeSelf && !pause.soundOn.activeSelf);
        // Cleared so the Saw checks below see only what follows.
        Game.Output.Clear();
        // With sound off, opening and leaving help plays no sound.
        Game.Type("PanelPause.HelpHints", "wait 1", "PanelHelp.Exit", "wait 1");
        Assert.False(Game.Saw("Sound"));
        // Turning both back on restores the music to 0.8, and the next button plays its click
        // sound.
        Game.Type("PanelPause.ChangeMusicVolume true", "PanelPause.ChangeSoundVolume true", "PanelPause.HelpHints");
        Assert.Equal(0.8f, music.volume);
        Assert.True(Game.Saw("Sound ButtonClick"));
    }

    [Fact]
    public void HelpPagesTurn()
    {
        Pause(2);
        // Two Next presses reach the third page, where Next is hidden.
        Game.Type("PanelPause.HelpHints", "wait 1", "PanelHelp.Next", "PanelHelp.Next");
        PanelHelp help = Assert.IsType<PanelHelp>(Top);
        Assert.True(help.text[2].activeSelf && !help.nextButton.activeSelf);
        // Last steps back to page two, where both arrows show.
        Game.Type("PanelHelp.Last");
        Assert.True(help.text[1].activeSelf && help.nextButton.activeSelf && help.lastButton.activeSelf);
        // Help was stacked over pause, so leaving it puts pause back on top.
        Game.Type("PanelHelp.Exit", "wait 1");
        Assert.IsType<PanelPause>(Top);
    }

    [Fact]
    public void TheLanguagePanelSwitchesTheTextsAndASecondStartKeepsThem()
    {
        PanelPause pause = Pause(2);
        Game.Type("PanelPause.Language", "wait 1");
        Assert.Equal("Language", Top.name);
        // While the language panel is open, the pause panel's canvas stops taking raycasts.
        Assert.False(pause.canvas.blocksRaycasts);
        // Leaving without a choice keeps the English title.
        Game.Type("PanelManager.ExitPanel", "wait 1");
        Assert.Same(pause, Top);
        Assert.Equal("Pause", Game.Find<Text>("Title").text);
        // Choosing Spanish closes the language panel and re-texts both the pause title and the
        // level label at once.
        Game.Type("PanelPause.Language", "wait 1", "PanelLanguage.ChooseLanguage Spanish", "wait 1");
        Assert.Same(pause, Top);
        Assert.Equal("Pausa", Game.Find<Text>("Title").text);
        Assert.Equal("Nivel - 1", GameUIManager.instance.level.GetComponent<Text>().text);
        // A second start must keep the stored choice: the main screen's first text is in Spanish.
        Game.Start(again: true);
        Assert.Equal("Jugar", Game.Find<MainScene>().GetComponentsInChildren<Text>().First().text);
    }

    [Fact]
    public void QuitLevelSpendsALifeThenRetryAndMainMenu()
    {
        Pause(2);
        // The confirm dialog leads to the retry panel for level 1.
        Game.Type("PanelPause.QiutLevel", "wait 1", "PanelQuitLevel.OK", "wait 1");
        Assert.Equal("Level 1", Assert.IsType<PanelRetry>(Top).levelText.text);
        // Retry reloads the level with one life below the maximum.
        Game.Type("PanelRetry.Retry", "wait 2");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        Assert.Equal(DataManager.GetSteengthMax() - 1, DataManager.GetStrengthCount());
        Assert.Equal("Level", Top.name);
        // Two back presses lead from the level's start panel to pause, whose main-menu button
        // returns to the Main scene.
        Game.Type("key Escape", "wait 1", "key Escape", "wait 1", "PanelPause.MainMenu", "wait 1");
        Assert.Equal(SceneType.Main, SceneManager.instance.nowScene);
        Assert.True(SceneManager.instance.mainGo[0].activeSelf);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void QuitGameShowsTheDownloadAdFromStage8ElseTheExitDialog(bool stage8)
    {
        // Stores false for stage 8 when the case is true, the same value the house-ad and rate
        // tests store; then quit game opens the Download panel, otherwise pause stays on top and
        // saveParam 2 is sent.
        Pause(0, () => DataManager.SetStageStatus(8, !stage8));
        Game.Type("PanelPause.QiutGame", "wait 1");
        Assert.Equal(stage8 ? "Download" : "Pause", Top.name);
        Assert.Equal(!stage8, Sent(2));
    }

    [Fact]
    public void HouseAdFromTheAdServerOpensAndTurnsAfterAMinute()
    {
        const string first = "http://market.example/details?id=com.example.farmsort";
        const string second = "http://market.example/details?id=com.example.cardsort";
        PanelPause pause = Pause(0, () => DataManager.SetStageStatus(8, false));
        // With that stage setting, the pause panel has loaded its ad, shows it and has saved its
        // picture under the persistent data path.
        Assert.True(pause.isLoaded && pause.AdGo.activeSelf);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "com.example.farmsortPause.png")));
        // Opening the ad sends its link to OpenURL and sets a PlayerPrefs flag keyed by that link.
        Game.Type("PanelPause.OpenAD");
        Assert.True(Game.Saw("OpenURL " + first));
        Assert.Equal(1, PlayerPrefs.GetInt(first));
        // Moving the stored hour back one makes the ad turn, so reopening pause opens the second
        // link.
        PlayerPrefs.SetInt("PauseADHour", DateTime.Now.Hour - 1);
        Game.Type("PanelPause.Resume", "wait 1", "PanelManager.EnterPanel Pause", "wait 1", "PanelPause.OpenAD");
        Assert.True(Game.Saw("OpenURL " + second));
    }

    [Theory]
    [InlineData(29)]
    [InlineData(30)]
    public void GoldShopAndPiggyBankShowTheirValuesAndLeaveBuyingToBilling(int piggy)
    {
        Game.Start(() =>
        {
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            // With PiggyBankTip set, the bank opens on TextGo[0], not on the tip text TextGo[1]
            // that shows after a passed level.
            PlayerPrefs.SetInt("PiggyBankTip", 1);
            PlayerPrefs.SetInt("PiggyBankGold", piggy);
            DataManager.SetStageStatus(7, false);
        });
        Game.Type("MainScene.PlayGame", "wait 1", "PiggyBankIcon.Enter", "wait 1");
        Assert.Equal(piggy.ToString(), Game.Find<PiggyBankIcon>().countText.text);
        PanelPiggyBank bank = Assert.IsType<PanelPiggyBank>(Top);
        Assert.True(bank.TextGo[0].activeSelf);
        Assert.Equal(piggy.ToString(), bank.goldCountText.text);
        Game.Type("PanelPiggyBank.Exit", "wait 1", "Gold.ButtonAdd", "wait 1");
        PanelGoldShop shop = Assert.IsType<PanelGoldShop>(Top);
        // Six packs with fixed values and dollar prices, plus the gift at $1.99.
        Assert.Equal(new[] { "15", "50", "100", "250", "500", "1000" }, shop.goldValue.Select(t => t.text));
        Assert.Equal(new[] { "$1.99", "$5.99", "$9.99", "$22.99", "$39.99", "$79.99" }, shop.goldPrice.Select(t => t.text));
        Assert.Equal("$1.99", shop.giftPriceText.text);
        // These buttons only send purchase messages: 53 and 58 in both cases, and 64 only with 30
        // gold in the bank, not 29. No gold is credited and the shop stays on top.
        Game.Type("PanelGoldShop.Buy 3", "PanelGoldShop.BuyPiggyBank", "PanelGoldShop.giftButton");
        Assert.True(Sent(53) && Sent(58));
        Assert.Equal(piggy >= 30, Sent(64));
        Assert.Equal(0, DataManager.GetGoldCount());
        Assert.Same(shop, Top);
    }

    [Fact]
    public void PassingALevelFillsThePiggyBankWhichOpensItsTip()
    {
        Game.Start(() =>
        {
            PlayerPrefs.SetInt("PiggyBankGold", 25);
            DataManager.SetStageStatus(7, false);
        });
        // Starting from 25, passing stage 1 with its winning touches brings the bank to 32, adding
        // 7.
        Game.Type("MainScene.PlayGame", "wait 2", "tap 2 0 2", "tap 1 1 1", "tap 0 2 0", "tap 1 1 3", "tap 0 2 2", "wait 8");
        Assert.Equal(32, DataManager.GetPiggyBankGoldCount());
        PanelPiggyBank bank = Assert.IsType<PanelPiggyBank>(Top);
        // Here the bank opens by itself on TextGo[1].
        Assert.True(bank.TextGo[1].activeSelf && !bank.TextGo[0].activeSelf);
        // Buying sends 64 but leaves both the count and the panel as they were.
        Game.Type("PanelPiggyBank.Buy", "wait 1");
        Assert.True(Sent(64));
        Assert.Equal(32, DataManager.GetPiggyBankGoldCount());
        Assert.Same(bank, Top);
    }

    [Theory]
    [InlineData(0, 0, 0, false)]
    [InlineData(30, 0, 0, true)]
    [InlineData(30, 1, 0, false)]
    [InlineData(50, 1, 0, true)]
    [InlineData(50, 0, 1, false)]
    public void AnEndedSaleRestartsOnceAtStage30AndOnceAtStage50(int stage, int reset30, int bought, bool restarts)
    {
        Game.Start(() => PlayerPrefs.SetInt("PalyGameTimes", 1));
        // Marks stage 30 for case 30, stages 30 and 50 for case 50, and nothing for case 0.
        for (int s = 30; s <= stage; s += 20)
            DataManager.SetStageStatus(s, false);
        PlayerPrefs.SetInt("ResetSaleOffInLevel30", reset30);
        PlayerPrefs.SetInt("HaveBoughtGold", bought);
        // A two-second timer runs out within the three-second wait, so the sale has ended: zeros
        // on the timer, SaleOff 1 and its image hidden.
        PlayerPrefs.SetInt("SaleTimerHour", 0);
        PlayerPrefs.SetInt("SaleTimerSecond", 2);
        Game.Type("MainScene.PlayGame", "wait 3");
        SaleOff sale = Game.Find<SaleOff>();
        Assert.Equal("00:00:00", sale.timer[0].text);
        Assert.Equal(1, PlayerPrefs.GetInt("SaleOff"));
        Assert.False(sale.image[0].enabled);
        // After a return through the main menu, the cases show a restart at stage 30 unless
        // ResetSaleOffInLevel30 is set, and at stage 50 unless gold was bought. A restart sets a
        // one-hour timer and makes the sale buyable, which sends 57.
        Game.Type("key Escape", "wait 1", "PanelPause.MainMenu", "wait 1", "MainScene.PlayGame", "wait 2");
        Assert.Equal(restarts, sale.image[0].enabled);
        Assert.Equal(restarts ? 1 : 0, PlayerPrefs.GetInt("SaleTimerHour"));
        if (restarts)
            Game.Type("PanelManager.EnterPanel SaleOff", "wait 1", "PanelSaleOff.Buy");
        Assert.Equal(restarts, Sent(57));
    }

    [Theory]
    [InlineData("Star5", 1)]
    [InlineData("Star1_4", 0)]
    public void RatePanelOpensOnTheFirstReturnFromTheFarm(string star, int rate)
    {
        Game.Start(() =>
        {
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            DataManager.SetStageStatus(8, false);
        });
        // After one trip to the farm and back, the back key leaves the rate panel on top.
        Game.Type("MainScene.PlayGame", "wait 1", "FeedIcon.EnterFeedScene", "wait 2", "BackLevel.BackToLevelScene", "wait 2", "key Escape", "wait 1");
        Assert.IsType<PanelRate>(Top);
        // Five stars stores Rate 1 and sends 30, while one to four stores 0 and sends nothing;
        // either way a second return opens no panel.
        Game.Type("PanelRate." + star, "wait 1", "FeedIcon.EnterFeedScene", "wait 2", "BackLevel.BackToLevelScene", "wait 2");
        Assert.Null(Top);
        Assert.Equal(rate, PlayerPrefs.GetInt("Rate"));
        Assert.Equal(rate == 1, Sent(30));
    }

    [Fact]
    public void GiftVideoPaysOneGold()
    {
        Game.Start(() => PlayerPrefs.SetInt("PalyGameTimes", 1));
        // Watching the video sends 8 and shows the bonus panel.
        Game.Type("MainScene.PlayGame", "wait 1", "PanelManager.EnterPanel Gift", "wait 1", "PanelGift.Watch", "wait 1");
        Assert.True(Sent(8));
        Assert.IsType<PanelGiftBonus>(Top);
        // Collect typed twice still pays a single gold and closes the panel.
        Game.Type("PanelGiftBonus.Collect", "PanelGiftBonus.Collect", "wait 2");
        Assert.Equal(1, DataManager.GetGoldCount());
        Assert.Null(Top);
    }

    [Fact]
    public void TheGoldGetPanelClosedByHandLeavesTheShopOpen()
    {
        Game.Start(() => PlayerPrefs.SetInt("PalyGameTimes", 1));
        Game.Type("MainScene.PlayGame", "wait 1", "Gold.ButtonAdd", "wait 1");
        // Reports item 2 bought straight through SystemNotify; closing the gold-get panel by hand
        // after 1.6 s leaves the shop beneath it.
        Game.Find<SystemNotify>().notifyItemBought("2");
        Game.Type("wait 1.6", "PanelGoldGet.Exit", "wait 1");
        Assert.IsType<PanelGoldShop>(Top);
    }

    [Theory]
    [InlineData("2", 0, 50, "GoldGet", 0, 0)]
    [InlineData("7", 0, 60, "SaleOffBonus", 2, 0)]
    [InlineData("8", 0, 20, "BigGiftBonusGet", 1, 0)]
    [InlineData("11", 3, 250, "BigGiftBonusGet", 5, 6)]
    [InlineData("13", 5, 1000, "BigGiftBonusGet", 20, 24)]
    [InlineData("14", 0, 40, "GoldGet", 0, 0)]
    public void BoughtItemsPayOut(string item, int tier, int gold, string panel, int tools, int unlimitedHours)
    {
        Game.Start(() =>
        {
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            PlayerPrefs.SetInt("IsBigGiftBought", tier);
            // The bank holds 40, so item 14 can pay it out and the other items can be seen to
            // leave it alone.
            PlayerPrefs.SetInt("PiggyBankGold", 40);
        });
        Game.Type("MainScene.PlayGame", "wait 1", "Gold.ButtonAdd", "wait 1");
        Game.Find<SystemNotify>().notifyItemBought(item);
        Game.Type("wait 1");
        // Item 14 opens the piggy bank bonus panel, which pays only once GetBonus is pressed.
        if (item == "14")
            Game.Type("PanelPiggyBankBonus.GetBonus");
        Assert.Equal(panel, Top.name);
        Assert.Equal(gold, DataManager.GetGoldCount());
        Assert.Equal(tools, DataManager.GetToolCount(0));
        // Undo starts at 2 and gains the same count as tool 0, except that item 7 adds none.
        Assert.Equal(2 + (item == "7" ? 0 : tools), DataManager.GetUnDoCount());
        // Each purchase shown on the big-gift panel raises the tier by one.
        Assert.Equal(tier + (panel == "BigGiftBonusGet" ? 1 : 0), PlayerPrefs.GetInt("IsBigGiftBought"));
        Assert.Equal(1, PlayerPrefs.GetInt("HaveBoughtGold"));
        DateTime now = DateTime.Now;
        // Seconds left of a 24-hour span counted from the stored unlimited-life time; e.g. a
        // stored time 18 hours back gives 86400 - 64800 = 21600, six hours.
        int left = 86400 - ((now.DayOfYear - PlayerPrefs.GetInt("UnLimitLife_Day")) * 86400 + (now.Hour - PlayerPrefs.GetInt("UnLimitLife_Hour")) * 3600
            + (now.Minute - PlayerPrefs.GetInt("UnLimitLife_Minute")) * 60 + now.Second - PlayerPrefs.GetInt("UnLimitLife_Second"));
        if (unlimitedHours > 0)
            Assert.InRange(left, unlimitedHours * 3600 - 5, unlimitedHours * 3600);
        DataManager.ChangeStrengthCount(-1);
        // While unlimited life runs, a spent life is not taken off.
        Assert.Equal(DataManager.GetSteengthMax() - (unlimitedHours > 0 ? 0 : 1), DataManager.GetStrengthCount());
        if (panel == "GoldGet")
        {
            Assert.Equal(gold.ToString(), Game.Find<PanelGoldGet>().goldValueText.text);
            // Item 14 empties the bank; the other gold items leave its 40.
            Assert.Equal(item == "14" ? 0 : 40, DataManager.GetPiggyBankGoldCount());
            // The gold-get panel closes by itself within two seconds, back to the shop.
            Game.Type("wait 2");
            Assert.IsType<PanelGoldShop>(Top);
        }
    }
}
