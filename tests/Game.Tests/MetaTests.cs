/*
 * Tests of the game's other systems cover the life timer, unlimited-life days, lose reporting,
 * currency displays, removal of static event handlers, language texts and fonts, the ad
 * configuration and full-screen ad rule, banner slots, cross-promotion icons, the more-games and
 * download panels, and debug keys. Most tests start through Game.Start and read the platform calls
 * the game reports through Game.Output. Stamp writes saved times as five separate fields, and
 * StartWithAdConfig points the ad requests at a temporary folder. xUnit builds a new instance for
 * each test, so the constructor and Dispose wrap every test, saving and then restoring the system
 * language and the AD_SERVERS variable that some tests change.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MetaTests : IDisposable
{
    readonly string servers;

    public MetaTests()
    {
        // Prepare runs before AD_SERVERS is read, so the value saved here is the one the game
        // setup left.
        Program.Prepare();
        servers = Environment.GetEnvironmentVariable("AD_SERVERS");
    }

    public void Dispose()
    {
        Application.systemLanguage = SystemLanguage.English;
        Environment.SetEnvironmentVariable("AD_SERVERS", servers);
    }

    // Level 1 won (5, 6, 7, 8, 9 from the table) or stuck (the hand, then 10 and 11).
    static readonly string[] win = { "MainScene.PlayGame", "wait 2", "tap 2 0 2", "tap 1 1 1", "tap 0 2 0", "tap 1 1 3", "tap 0 2 2", "wait 5" };
    /// <summary>
    /// Eight taps on the hand and two moves leave level 1 without a winning move, which brings up
    /// the continue panel.
    /// </summary>
    static readonly string[] stuck = { "MainScene.PlayGame", "wait 2", "tap hand", "tap hand", "tap hand", "tap hand", "tap hand", "tap hand", "tap hand", "tap hand", "tap 2 0 6", "tap 1 1 5", "wait 2" };

    // Saves the time hoursAgo as the stamp prefix + Year/Day/Hour/Minute/Second.
    static void Stamp(string prefix, double hoursAgo)
    {
        // Year, day, hour, minute and second all come from one DateTime, so going back across
        // midnight or a new year shifts every field together: 20/60 hours stamps 20 minutes ago.
        DateTime t = DateTime.Now.AddHours(-hoursAgo);
        PlayerPrefs.SetInt(prefix + "Year", t.Year);
        PlayerPrefs.SetInt(prefix + "Day", t.DayOfYear);
        PlayerPrefs.SetInt(prefix + "Hour", t.Hour);
        PlayerPrefs.SetInt(prefix + "Minute", t.Minute);
        PlayerPrefs.SetInt(prefix + "Second", t.Second);
    }

    static void StartOnTheMap(bool level8)
    {
        Game.Start(() =>
        {
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            // With level8 true, stage 8 is marked open.
            DataManager.SetStageStatus(8, !level8);
        });
        Game.Type("MainScene.PlayGame", "wait 1");
    }

    static T In<T>(GameObject go) where T : Component
    {
        // Inactive children are searched too, and the first match is taken.
        return go.GetComponentsInChildren<T>(true)[0];
    }

    static bool Sent(int message)
    {
        // An exact match, so "saveParam 3" won't match "saveParam 30001".
        return Game.Output.Contains("Android: saveParam " + message);
    }

    // Ad servers that hold only the ad config reply (null: none, the request fails).
    void StartWithAdConfig(string reply)
    {
        // Request paths resolve under this folder by host name, so a null reply leaves the config
        // file missing and the request fails. AD_SERVERS is set before Game.Start because the
        // config is requested at startup.
        string dir = Directory.CreateTempSubdirectory("ads").FullName;
        Directory.CreateDirectory(dir + "/www.adconfig.example/ad");
        if (reply != null)
            File.WriteAllText(dir + "/www.adconfig.example/ad/get_ad_config.php", reply);
        Environment.SetEnvironmentVariable("AD_SERVERS", dir);
        Game.Start();
    }

    [Fact]
    public void LivesComeBackByTheSavedClockUntilFull()
    {
        StartOnTheMap(false);
        PlayerPrefs.SetInt("Strength", 2);
        // Two lives stamped 20 minutes ago become 3 with 10:00 left on the countdown. The 09:58
        // and 09:59 cases allow for the second the wait takes.
        Stamp("Strength", 20 / 60.0);
        Game.Type("wait 1");
        Strength strength = Strength.instance;
        Assert.Equal("3", strength.strengthText.text);
        Assert.Matches("^(10:00|09:5[89])$", strength.timerText.text);
        Assert.False(strength.fullText.activeSelf);

        Stamp("Strength", 1);
        // An hour back fills all 5 lives: the full label replaces the timer, and the saved timer
        // seconds are back at 60.
        Game.Type("wait 1");
        Assert.Equal("5", strength.strengthText.text);
        Assert.True(strength.fullText.activeSelf && !strength.timerText.gameObject.activeSelf);
        Assert.Equal(60, PlayerPrefs.GetInt("StrengthTimerSecond"));

        // A time saved last year, on a later day of the year than today.
        PlayerPrefs.SetInt("Strength", 2);
        Stamp("Strength", 364 * 24);
        Game.Type("wait 1");
        Assert.Equal("5", strength.strengthText.text);
    }

    [Fact]
    public void UnlimitedLivesCountDownADayAndShowAgainAfterAPurchase()
    {
        StartOnTheMap(true);
        Stamp("UnLimitLife_", 1);
        Game.Type("wait 1");
        Strength strength = Strength.instance;
        ShowUnlimitedTime unlimited = In<ShowUnlimitedTime>(strength.gameObject);
        // A day stamped one hour ago hides the first icon and shows 23 hours left, so a day lasts
        // 24 hours.
        Assert.False(strength.icon[0].activeSelf);
        Assert.True(unlimited.gameObject.activeInHierarchy);
        Assert.Matches("^(23:00:00|22:59:5[89])$", unlimited.time.text);

        // The day is over: the countdown hides; a bought day shows it again on the map's return.
        Stamp("UnLimitLife_", 25);
        Game.Type("wait 1");
        Assert.False(unlimited.gameObject.activeInHierarchy);
        // Item "13" is a bought day; the trip to the farm and back lets the map show the countdown
        // again, now at a fresh 24 hours.
        Game.Find<SystemNotify>().notifyItemBought("13");
        Game.Type("PanelManager.ExitPanel", "FeedIcon.EnterFeedScene", "wait 1", "BackLevel.BackToLevelScene", "wait 1");
        Assert.True(unlimited.gameObject.activeInHierarchy);
        Assert.Matches("^(24:00:00|23:59:5[89])$", unlimited.time.text);

        // A day bought last year is over too.
        Stamp("UnLimitLife_", 364 * 24);
        Game.Type("wait 1");
        Assert.False(unlimited.gameObject.activeInHierarchy);
        // Any change to the life count refreshes the display, which shows the icon again once the
        // day is over.
        DataManager.ChangeStrengthCount(0);
        Assert.True(strength.icon[0].activeSelf);
    }

    [Theory]
    [InlineData(null, 4)]
    [InlineData(23.0, 5)]
    [InlineData(364 * 24.0, 4)]
    public void LosingReportsOnceAndSpendsALifeOutsideAnUnlimitedDay(double? unlimitedHoursAgo, int lives)
    {
        Game.Start();
        if (unlimitedHoursAgo != null)
            Stamp("UnLimitLife_", unlimitedHoursAgo.Value);
        Game.Type(stuck.Append("PanelContinue.Fail").ToArray());
        // Losing sends 20001, and 40001 is sent exactly once.
        Assert.True(Sent(20001));
        Assert.Single(Game.Output, line => line.EndsWith("saveParam 40001"));
        Assert.IsType<PanelFail>(PanelManager.instance.panelStack.Peek());
        // 5 lives lose one (4), except inside an unlimited day stamped 23 hours ago; a day stamped
        // 364 days back has ended.
        Assert.Equal(lives.ToString(), Game.Find<PanelFail>().heartCount.text);
    }

    [Fact]
    public void GoldSilverAndCapacityFollowTheirChanges()
    {
        StartOnTheMap(true);
        DataManager.ChangeGoldCount(999);
        Assert.Equal("999", In<Gold>(SceneManager.instance.levelGo[0]).goldText.text);

        Game.Type("FeedIcon.EnterFeedScene", "wait 1", "FeedController.AnimalButton");
        GameObject feed = SceneManager.instance.feedGo[0];
        Assert.Equal("0/1", In<Capacity>(feed).capacityText.text);
        // The animal costs 5 gold (999 gives 994). Food 0 costs 50 silver that the player doesn't
        // have, so one gold is borrowed: gold 993 and silver 1000 - 50 = 950.
        Game.Type("FeedController.BuyAnimal 0", "wait 1", "FeedController.FoodButton", "FeedController.BuyFood 0");
        Assert.Equal(("1/1", "993", "950"), (In<Capacity>(feed).capacityText.text, In<Gold>(feed).goldText.text, In<Sliver>(feed).sliverText.text));
    }

    [Fact]
    public void DestroyedObjectsLeaveTheStaticEvents()
    {
        Game.Start(() =>
        {
            DataManager.SetStageStatus(7, false);
            DataManager.SetStageStatus(8, false);
            PlayerPrefs.SetInt("PiggyBankTip", 1);
        });
        // The route passes through the play, retry, level, gold shop, piggy bank and farm screens
        // so that their objects add handlers to static events.
        Game.Type("MainScene.PlayGame", "wait 3", "key Escape", "wait 1", "PanelPause.QiutLevel", "wait 1", "PanelQuitLevel.OK", "wait 1",
            "PanelRetry.Retry", "wait 2", "PanelLevel.Exit", "wait 1", "Gold.ButtonAdd", "wait 1", "PanelGoldShop.Exit", "wait 1",
            "PiggyBankIcon.Enter", "wait 1", "PanelPiggyBank.Exit", "wait 1", "FeedIcon.EnterFeedScene", "wait 2");
        // Collects the type names of every Unity object that a static delegate field anywhere in
        // the game assembly calls.
        Func<string[]> handlers = () => typeof(DataManager).Assembly.GetTypes()
            .SelectMany(t => t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            .Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType))
            .SelectMany(f => ((Delegate)f.GetValue(null))?.GetInvocationList() ?? new Delegate[0])
            .Where(d => d.Target is UnityEngine.Object).Select(d => d.Target.GetType().Name).ToArray();
        Assert.Subset(handlers().ToHashSet(), new[] { "Capacity", "ChangePosByLanguage", "Gold", "Language", "MainScene", "MenuButton",
            "PanelGoldShop", "PanelPause", "PanelPiggyBank", "PiggyBankIcon", "Sliver", "Strength", "UI_Level" }.ToHashSet());
        // After every root is destroyed and a frame has passed, no static event may still call any
        // of those objects.
        foreach (GameObject root in Scene.Roots)
            UnityEngine.Object.Destroy(root);
        Game.Type("wait 1");
        Assert.Empty(handlers());
    }

    [Fact]
    public void TextsFollowTheSavedLanguageAndItsChange()
    {
        Application.systemLanguage = SystemLanguage.Spanish;
        Game.Start();
        // On a wiped save the system language is saved as the game's language.
        Assert.Equal("Spanish", PlayerPrefs.GetString("Language"));
        ChangePosByLanguage play = Game.Find<ChangePosByLanguage>();
        Assert.Equal("Jugar", play.GetComponent<Text>().text);
        Game.Type("MainScene.PlayGame", "wait 2", "key Escape", "wait 1", "PanelPause.QiutLevel", "wait 1", "PanelQuitLevel.OK", "wait 1");
        Text level = GameUIManager.instance.level.GetComponent<Text>();
        Assert.Equal(("Nivel - 1", "Nivel 1"), (level.text, Game.Find<PanelRetry>().levelText.text));

        // Russian uses entry 10 of both the pos array and the language sprites, as the checks
        // below show, so moving pos[10] shows up only after the change.
        play.pos[10] = new Vector3(7, 0, 0);
        PlayerPrefs.SetString("Language", "Russian");
        // Saving a new language alone doesn't update the texts; this call makes every listener
        // redraw.
        DataManager.OnChangeLanguage();
        Assert.Equal(("Играть", 7f), (play.GetComponent<Text>().text, play.transform.localPosition.x));
        Assert.Equal("Уровень - 1", level.text);
        PanelPause pause = Game.Find<PanelPause>();
        Assert.Same(pause.languageSprite[10], pause.languageImag.sprite);
    }

    [Fact]
    public void ThePassPanelCountsTheScoreInTheSavedLanguageAndFont()
    {
        Game.Start();
        PlayerPrefs.SetString("Language", "Indian");
        Game.Type(win);
        Game.Type("wait 2");
        PanelPass pass = Game.Find<PanelPass>();
        // The score is padded to five digits, and the Indian texts take the second font.
        Assert.Equal(("स्तर 1", "स्कोर : 05000"), (pass.levelText.text, pass.scoreText.text));
        Assert.Same(pass.font[1], pass.levelText.font);
    }

    [Fact]
    public void TextsFollowTheSystemLanguageWhenNoneIsSaved()
    {
        Application.systemLanguage = SystemLanguage.French;
        Game.Start(() =>
        {
            // Unlike the Spanish case, First is already 1 and no language is saved, yet the texts
            // still follow the French system language.
            PlayerPrefs.SetInt("First", 1);
            PlayerPrefs.SetInt("Strength", 5);
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            DataManager.SetStageStatus(1, false);
        });
        Game.Type("MainScene.PlayGame", "wait 1", "LevelButton.EnterLevel 1", "wait 1");
        Assert.Equal("Jouer", Game.Find<ChangePosByLanguage>().GetComponent<Text>().text);
        Assert.Equal("Niveau 1", Game.Find<PanelLevel>("Level").levelText.text);
    }

    static (bool, int, int, int, int, int) AdConfig()
    {
        // These six fields are in the same order as the '*'-separated parts of the config reply.
        return (DataManager.showFullAd, DataManager.showFullAdRate, DataManager.showFullAdLevel, DataManager.showDownloadAdRate, DataManager.showDownloadAdLevel, DataManager.showAdTime);
    }

    [Fact]
    public void AdConfigReplySetsTheFullScreenAdRuleThatAWinMeets()
    {
        // The six parts parse in order to show, rate, level, download rate, download level and
        // hours.
        StartWithAdConfig("true*1*1*4*12*0");
        Assert.Equal((true, 1, 1, 4, 12, 0), AdConfig());
        Game.Type(win.Append("PanelPass.Share").ToArray());
        // After the win, 30001, 3 (the full-screen ad) and 1 are all sent.
        Assert.True(Sent(30001) && Sent(3) && Sent(1));
    }

    [Theory]
    [InlineData("")]
    [InlineData(null)]
    public void AdConfigFallsBackToDefaultsOnAnEmptyReplyOrAFailedRequest(string reply)
    {
        StartWithAdConfig(reply);
        // An empty reply and a failed request both leave these defaults.
        Assert.Equal((true, 3, 8, 3, 10, 1), AdConfig());
    }

    [Theory]
    [InlineData(true, 2, true, 2, true, 0)]
    [InlineData(true, 2, true, 0, false, 1)]
    [InlineData(true, 2, false, 2, false, 3)]
    [InlineData(true, 0, true, 2, false, 2)]
    [InlineData(false, 2, true, 2, false, 2)]
    public void FullScreenAdNeedsTheRateTheLevelAndTheHoursSinceFirstStart(bool show, int hours, bool level8, int count, bool ad, int countAfter)
    {
        // Row by row: with all conditions met and a count of 2, the ad shows and the count resets
        // to 0. A count of 0 only rises to 1. With stage 8 locked the count rises from 2 to 3
        // without an ad, and with 0 hours or show off it stays at 2.
        Game.Start(() => DataManager.SetStageStatus(8, !level8));
        Stamp("AdTime", hours);
        DataManager.showFullAd = show;
        DataManager.showFullAdCount = count;
        SystemPorting.OpenFullScreenAd();
        Assert.Equal(ad, Sent(3));
        Assert.Equal(countAfter, DataManager.showFullAdCount);
    }

    [Fact]
    public void BannerSlotsOpenAndClose()
    {
        // No button or script of the game opens a slot: the test calls them as the code outside does.
        Game.Start();
        ADManager ad = ADManager.instance;
        Transform ads = ad.transform;
        var slots = new (string name, Action<bool> open)[] { ("Left", ad.OpenLeft), ("Mid", ad.OpenMid), ("Small", ad.OpenSmall) };
        foreach (var slot in slots)
        {
            slot.open(true);
            // Each slot adds a clone of its prefab as the last child.
            Assert.Equal("AD" + slot.name + "(Clone)", ads.GetChild(ads.childCount - 1).name);
        }
        // The third child is the Small slot.
        Assert.Equal(new Vector3(0, -567, 0), ads.GetChild(2).localPosition);
        foreach (var slot in slots)
            slot.open(false);
        // Closing removes the slots only once host time runs on.
        Host.Run(0.5f);
        Assert.Equal(0, ads.childCount);
    }

    // With stored, the first icon lies in Resources already, where a download stores it.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CrossPromoIconShowsAGameOpensItAndTurnsToTheNext(bool stored)
    {
        // Writing into Resources under the test binaries stands for an icon a download has already
        // stored, and finally removes it so other tests start without it.
        string icon0 = Path.Combine(AppContext.BaseDirectory, "Resources", "Icon0.png");
        if (stored)
            File.Copy(Path.Combine(servers, "www.ads.example", "img", "icon.png"), icon0, true);
        try
        {
            Game.Start(() => DataManager.SetStageStatus(8, false));
            LoadIcon icon = Game.Find<LoadIcon>();
            // The icon and its tip show whether the image was stored or fetched.
            Assert.True(icon.image[0].enabled);
            Assert.True(icon.tip.activeSelf);
            // A tap opens the first game's store page and hides the tip.
            Game.Type("LoadIcon.button");
            Assert.True(Game.Saw("OpenURL http://market.example/details?id=com.example.game1"));
            Assert.False(icon.tip.activeSelf);
            // After 45 seconds the icon shows the next game, and the next tap opens its page.
            Game.Type("wait 45", "LoadIcon.button");
            Assert.True(Game.Saw("OpenURL http://market.example/details?id=com.example.game2"));
        }
        finally
        {
            File.Delete(icon0);
        }
    }

    [Fact]
    public void MoreGamesPanelShowsIconsNewOnesFirstAndCountsThem()
    {
        const string game = "http://market.example/details?id=com.example.game";
        Game.Start(() =>
        {
            DataManager.SetStageStatus(8, false);
            // The saved key is the game's full store link, which marks game 1 as already opened,
            // so 4 of the games count as new.
            PlayerPrefs.SetInt(game + 1, 1);
        });
        MainScene main = Game.Find<MainScene>();
        Assert.Equal("4", main.moreGameText.text);
        Game.Type("MainScene.MoreGame", "wait 1");
        PanelMoreGame more = Game.Find<PanelMoreGame>();
        Assert.Equal("4", more.count.text);
        // Opened games go last, so game 1 sits in slot 4, which has no mark.
        Assert.False(more.mark[4].activeSelf);
        // Slot 4 opens game 1, which was already seen and leaves the count alone; slot 0 opens
        // game 2 and lowers both counts to 3.
        Game.Type("PanelMoreGame.DownLoad 4", "PanelMoreGame.DownLoad 0");
        Assert.True(Game.Saw("OpenURL " + game + 1) && Game.Saw("OpenURL " + game + 2));
        Assert.Equal(("3", "3"), (more.count.text, main.moreGameText.text));
        Assert.False(more.mark[0].activeSelf);
    }

    [Fact]
    public void DownloadAdShowsOnQuitAndTurnsToTheNextGame()
    {
        Game.Start(() => DataManager.SetStageStatus(8, false));
        // Quitting from the pause panel opens the download ad panel, with its image stored under
        // the persistent data path.
        Game.Type("PanelManager.EnterPanel Pause", "wait 1", "PanelPause.QiutGame", "wait 1");
        PanelDownload download = Game.Find<PanelDownload>();
        Assert.True(download.cancel.activeSelf);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "com.example.farmsortDownLoad.png")));
        // A touch on the ad image.
        Game.Type("PanelDownload.adbutton");
        Assert.True(Game.Saw("OpenURL http://market.example/details?id=com.example.farmsort"));
        // After Cancel, the next quit shows the next game's ad.
        Game.Type("PanelDownload.Cancel", "wait 1", "PanelPause.QiutGame", "wait 1", "PanelDownload.adbutton");
        Assert.True(Game.Saw("OpenURL http://market.example/details?id=com.example.cardsort"));
        Game.Type("PanelDownload.ExitButton");
        Assert.True(Game.Saw("Application.Quit"));
    }

    [Fact]
    public void KeysBackEraseAndBoxBonus()
    {
        Game.Start();
        Game.Type("key Escape");
        // Escape on the title sends 2.
        Assert.True(Sent(2));
        // G and D are test-mode keys.
        Game.Type("key G", "key D");
        // Outside test mode G and D change nothing; First is already 1 after the start.
        Assert.Equal((0, 0, 1), (DataManager.GetGoldCount(), DataManager.GetToolCount(0), PlayerPrefs.GetInt("First")));
        DataManager.isTest = true;
        // In test mode A opens the box bonus panel, which closes itself and pays 10 gold and one
        // of tool 0.
        Game.Type("key A");
        Assert.IsType<PanelBoxBonusPanel>(PanelManager.instance.panelStack.Peek());
        Game.Type("wait 3");
        Assert.Empty(PanelManager.instance.panelStack);
        Assert.Equal((10, 1), (DataManager.GetGoldCount(), DataManager.GetToolCount(0)));
        Game.Type("key G");
        // G adds 999 gold and 9 of tool 0, and D sets First back to 0.
        Assert.Equal((1009, 10), (DataManager.GetGoldCount(), DataManager.GetToolCount(0)));
        Game.Type("key D");
        Assert.Equal(0, PlayerPrefs.GetInt("First"));
    }
}
