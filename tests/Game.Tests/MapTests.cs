/*
 * Tests of the level map check which three 22-level sections are placed for the highest open
 * level, the sprites, stars and light on level buttons, and how a drag recycles a section. They
 * also cover the level panels with their tools and lives, the return to the map after a win, map
 * boxes, and the order in which Next opens a single pending panel. Each test starts from a wiped
 * save through StartWith, which opens stages by setting their status to false. It then reads the
 * scene through Game.Find and PanelManager's panel stack.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Starts on a save with stages 1..open unlocked (the title's Play button then opens the map).
    /// </summary>
    static void StartWith(int open, System.Action before = null)
    {
        Game.Start(() =>
        {
            // Status false means open, so stages 1 to open are available. Level open is the
            // highest open level.
            for (int i = 1; i <= open; i++)
                DataManager.SetStageStatus(i, false);
            // A nonzero play count makes the title's Play button open the map.
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            before?.Invoke();
        });
    }

    static LevelButton Button(int level)
    {
        // Inactive buttons are skipped, so a level hidden from the map can't be found here.
        return Game.Find<LevelButtonManager>().GetComponentsInChildren<LevelButton>().First(b => b.index == level);
    }

    static string Sections()
    {
        // Each section is named by the index of its first button, inactive ones included, and the
        // names are joined in ascending order, for example "67 89 111".
        return string.Join(" ", Game.Find<LevelButtonManager>().mapSliced.Select(s => s.GetComponentsInChildren<LevelButton>(true))
            .Select(b => b.First().index).OrderBy(i => i));
    }

    static string Panels()
    {
        // Stack enumeration runs from the top down, so the panel opened last comes first.
        return string.Join(",", PanelManager.instance.panelStack.Select(p => p.name));
    }

    [Fact]
    public void MapShowsStarsLocksHardLevelsAndTheLightAndScrollingRecyclesASection()
    {
        StartWith(100, () =>
        {
            DataManager.SetStageStars(99, 2);
            DataManager.SetStageStars(100, 3);
            // Marking boxes 3 to 20 as collected keeps any box panel from covering the map.
            for (int box = 3; box <= 20; box++)
                PlayerPrefs.SetInt("LevelBox" + box, 1);
        });
        Game.Type("MainScene.PlayGame", "wait 2");
        // With level 100 the highest open level, the map holds the sections starting at 67, 89 and
        // 111, which are 22 levels each.
        Assert.Equal("67 89 111", Sections());
        // Sprites: 0 locked, 1 open, 2 locked hard, 3 open hard.
        LevelButton hard = Button(100);
        // 100 is a hard level and open, 99 an open normal level, 101 a locked normal level and 119
        // a locked hard level.
        Assert.Same(hard.buttonSprite[3], hard.buttonImage.sprite);
        Assert.Equal(3, hard.star.Count(s => s.activeSelf));
        Assert.Same(Button(99).buttonSprite[1], Button(99).buttonImage.sprite);
        Assert.Equal(2, Button(99).star.Count(s => s.activeSelf));
        Assert.Same(Button(101).buttonSprite[0], Button(101).buttonImage.sprite);
        Assert.Same(Button(119).buttonSprite[2], Button(119).buttonImage.sprite);
        // The light sits on the highest open level's button, with both it and its first child
        // active.
        GameObject light = Game.Find<MapSliced>().light;
        Assert.Same(hard.transform, light.transform.parent);
        Assert.True(light.activeSelf && light.transform.GetChild(0).gameObject.activeSelf);

        // Dragging towards the higher levels moves the lowest section a page up; back again.
        Game.Type("scroll -1600");
        Assert.Equal("89 111 133", Sections());
        Game.Type("scroll 1600");
        Assert.Equal("67 89 111", Sections());
    }

    [Theory]
    [InlineData(1, "0 0 1")]
    [InlineData(45, "1 23 45")]
    [InlineData(66, "23 45 67")]
    [InlineData(130, "89 111 133")]
    [InlineData(500, "463 485 507")]
    public void MapOpensOnThePageAndSectionsOfTheHighestOpenLevel(int open, string sections)
    {
        StartWith(open, () =>
        {
            for (int box = 3; box <= 20; box++)
                PlayerPrefs.SetInt("LevelBox" + box, 1);
        });
        Game.Type("MainScene.PlayGame");
        // Sections below level 1 are numbered 0; levels outside 1..500 are hidden.
        Assert.Equal(sections, Sections());
        Assert.Same(Button(open).transform, Game.Find<MapSliced>().light.transform.parent);
        // The level is on the 1280 tall screen; a multiple of 66 opens on the next page's first.
        Assert.InRange(Button(open % 66 == 0 ? open + 1 : open).transform.position.y, -640, 640);
        // Only active buttons are searched, so hidden out-of-range buttons may exist.
        Assert.DoesNotContain(Game.Find<LevelButtonManager>().GetComponentsInChildren<LevelButton>(), b => b.index < 1 || b.index > 500);
    }

    [Fact]
    public void ChoosingAnOpenLevelOpensItsPanelAndPlayEntersWithTheChosenTools()
    {
        StartWith(16, () =>
        {
            PlayerPrefs.SetInt("LevelBox3", 1);
            PlayerPrefs.SetInt("LevelBox10", 1);
            PlayerPrefs.SetInt("PiggyBankTip", 1);
            // Tools 3 and 4 are unlocked, and the player owns 2 of tool 3.
            DataManager.SetToolStatus(3, false);
            DataManager.SetToolStatus(4, false);
        });
        PlayerPrefs.SetInt("Tool3", 2);
        // Level 17 is past the open range, so choosing it opens no panel.
        Game.Type("MainScene.PlayGame", "LevelButton.EnterLevel 17");
        Assert.Empty(PanelManager.instance.panelStack);
        Game.Type("LevelButton.EnterLevel 16");
        // Level 16 is a hard level, so it gets the hard panel.
        Assert.Equal("LevelHard", Panels());
        Game.Type("PanelLevel.Exit", "LevelButton.EnterLevel 5");
        Assert.Equal("Level", Panels());
        Assert.Equal("Level 5", Game.Find<PanelLevel>("Level").levelText.text);
        // Tool 3 is owned, tool 4 unlocked but not owned, tool 5 locked.
        Game.Type("PanelLevel.ChooseTool 0", "PanelLevel.ChooseTool 1", "PanelLevel.ChooseTool 2");
        // Only the owned tool can be selected; choosing the others leaves their flags false.
        Assert.Equal(new[] { true, false, false }, PanelLevel.isUseLevelTool);
        // Play spends one of the chosen tool (2 becomes 1) and clears its flag again.
        Game.Type("PanelLevel.Play", "wait 1");
        Assert.Equal(SceneType.Play, SceneManager.instance.nowScene);
        Assert.Equal(5, DataManager.stage);
        Assert.Equal(1, DataManager.GetToolCount(3));
        Assert.False(PanelLevel.isUseLevelTool[0]);
    }

    [Theory]
    [InlineData(-1, "Level,LivesShop")]
    [InlineData(0, "")]
    [InlineData(364, "Level,LivesShop")]
    public void PlayWithoutALifeOpensTheLivesShopUnlessLivesAreUnlimited(int unlimitedDaysAgo, string panels)
    {
        StartWith(1);
        // No lives are left. Row -1 saves no unlimited stamp, row 0 stamps today at this hour, and
        // row 364 stamps 364 days back, which counts as expired.
        PlayerPrefs.SetInt("Strength", 0);
        if (unlimitedDaysAgo >= 0)
        {
            PlayerPrefs.SetInt("UnLimitLife_Day", System.DateTime.Now.AddDays(-unlimitedDaysAgo).DayOfYear);
            PlayerPrefs.SetInt("UnLimitLife_Hour", System.DateTime.Now.Hour);
        }
        Game.Type("MainScene.PlayGame", "LevelButton.EnterLevel 1", "PanelLevel.Play");
        // Reversed, the stack reads from the bottom up: the lives shop opens over the level panel.
        Assert.Equal(panels, string.Join(",", PanelManager.instance.panelStack.Reverse().Select(p => p.name)));
        Assert.Equal(panels == "" ? SceneType.Play : SceneType.Level, SceneManager.instance.nowScene);
    }

    [Fact]
    public void AfterAWinTheMapAdvancesToTheNextLevelAndOpensItsPanel()
    {
        StartWith(6, () =>
        {
            PlayerPrefs.SetInt("LevelBox3", 1);
            PlayerPrefs.SetInt("PiggyBankTip", 1);
            PlayerPrefs.SetInt("SaveAreaTip", 1);
        });
        // Stage 6 deals stage 1's layout: take 5, 6, 7, 8 and 9.
        Game.Type("MainScene.PlayGame", "LevelButton.EnterLevel 6", "PanelLevel.Play", "wait 3",
            "tap 2 0 2", "tap 1 1 1", "tap 0 2 0", "tap 1 1 3", "tap 0 2 2", "wait 5");
        // Stage 6 unlocks a tool: its panel opens over the Pass panel.
        Game.Type("PanelManager.ExitPanel", "PanelPass.Next");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        Assert.Equal(7, DataManager.stage);
        // The event system stays off while the map moves on to level 7, so input is blocked until
        // the level panel opens.
        Assert.False(Scene.EventSystem.activeSelf);
        Assert.Empty(PanelManager.instance.panelStack);
        Game.Type("wait 1.5");
        Assert.Equal("Level", Panels());
        Assert.Equal("Level 7", Game.Find<PanelLevel>("Level").levelText.text);
        Assert.True(Scene.EventSystem.activeSelf);
    }

    [Fact]
    public void AMapBoxPaysGoldToolsAndAnAnimalOnceAfterItsLevelAndTheBonusPanelClosesItself()
    {
        StartWith(10, () =>
        {
            PlayerPrefs.SetInt("LevelBox3", 1);
            PlayerPrefs.SetInt("PiggyBankTip", 1);
        });
        // Each round leaves the map through the pause menu to the title and opens the map again,
        // so the map's box check runs anew.
        string[] reenter = { "key Escape", "PanelPause.MainMenu", "wait 2", "MainScene.PlayGame" };
        Game.Type("MainScene.PlayGame");
        Assert.Empty(PanelManager.instance.panelStack);
        // Level 10 is passed.
        DataManager.SetStageStatus(11, false);
        Game.Type(reenter);
        Assert.Equal("BoxBonus", Panels());
        // The bonus panel closes on its own within four seconds.
        Game.Type("wait 4");
        Assert.Empty(PanelManager.instance.panelStack);
        // The box at level 10: 20 gold, one of tool 1, a chicken (animal type 1) for the farm.
        Assert.Equal(20, DataManager.GetGoldCount());
        Assert.Equal(1, DataManager.GetToolCount(1));
        Assert.Equal(new[] { 1 }, FeedController.bonus);

        // On the second visit the box doesn't pay again: gold stays at 20 and the bonus queue
        // still holds one entry.
        Game.Type(reenter);
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        Assert.Empty(PanelManager.instance.panelStack);
        Assert.Equal(20, DataManager.GetGoldCount());
        Assert.Single(FeedController.bonus);
    }

    /// <summary>
    /// Every reason from the given one down is pending; Next opens only the first, and the stage
    /// advances only when the next level wins. The download ad is due from its third map visit on.
    /// </summary>
    [Theory]
    [InlineData(0, "BoxBonus")]
    [InlineData(1, "PiggyBank")]
    [InlineData(2, "Rate")]
    [InlineData(3, "Download")]
    [InlineData(3, "Download", 5)]
    [InlineData(4, "SaleOff")]
    [InlineData(5, "Level")]
    [InlineData(6, "LevelHard")]
    public void NextOpensOnePanelByPriority(int first, string panel, int visits = 2)
    {
        StartWith(11, () =>
        {
            PlayerPrefs.SetInt("LevelBox3", 1);
            PlayerPrefs.SetInt("LevelBox10", first > 0 ? 1 : 0);
            PlayerPrefs.SetInt("PiggyBankTip", first > 1 ? 1 : 0);
            // Each reason is switched on for rows from its rank down, so only the reason ranked
            // first should show its panel.
            LevelButtonManager.isRate = first <= 2;
            LevelButtonManager.enterLevelSceneCount = first <= 3 ? visits : 0;
            LevelButtonManager.isSale = first <= 4;
            LevelButtonManager.isEnterNext = first <= 5;
            // Retry is pending in every row. In row 6 it is the only one, so the panel of the
            // current stage 16, a hard level, opens, while row 5's enter-next first advances the
            // stage to 17.
            LevelButtonManager.isRetry = true;
            DataManager.stage = 16;
        });
        // The last ad was shown two hours ago.
        PlayerPrefs.SetInt("AdTimeHour", PlayerPrefs.GetInt("AdTimeHour") - 2);
        Game.Type("MainScene.PlayGame", "wait 2");
        Assert.Equal(panel, Panels());
        Assert.Equal(first == 5 ? 17 : 16, DataManager.stage);
    }
}
