/*
 * These xUnit tests boot the game with Game.Start, which can take a callback that sets PlayerPrefs
 * first. Game.Type then feeds scripted handler calls, key presses and waits. Each test checks the
 * current scene, saved data, the panel stack or the harness's Output log. Every test calls
 * Game.Start before any other input.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartSavesFirstRunValuesShowsMainAndReadsTheAdConfig()
    {
        Game.Start();
        Assert.Equal(1, PlayerPrefs.GetInt("First"));
        // On a first start the strength count is expected to be already filled to its maximum.
        Assert.Equal(DataManager.GetSteengthMax(), DataManager.GetStrengthCount());
        Assert.False(DataManager.GetStageStatus(1));
        Assert.True(SceneManager.instance.mainGo[0].activeSelf);
        Assert.False(SceneManager.instance.levelGo[0].activeSelf);
        Assert.Equal(SceneType.Main, SceneManager.instance.nowScene);
        // stubs/AdServers answers "true*3*8*3*10*1".
        Assert.Equal(8, DataManager.showFullAdLevel);
        // These two values match the third and fifth fields of the stubbed ad answer quoted above.
        Assert.Equal(10, DataManager.showDownloadAdLevel);
        Assert.DoesNotContain(Game.Output, line => line.StartsWith("Exception"));
    }

    [Fact]
    public void PlayButtonDealsLevelOneFirstThenOpensTheMap()
    {
        Game.Start();
        Game.Type("MainScene.PlayGame", "wait 2");
        Assert.Equal(SceneType.Play, SceneManager.instance.nowScene);
        // Without a PalyGameTimes setup, the first Play press goes straight into stage 1 instead
        // of the map.
        Assert.Equal(1, DataManager.stage);
        Assert.True(Game.Saw("saveParam 20001"));
        Assert.NotEmpty(GameManager.instance.tableCardList);

        // Leave level 1 for the map, then go to the title through the pause menu and press Play.
        Game.Type("key Escape", "wait 1", "PanelPause.QiutLevel", "wait 1", "PanelQuitLevel.OK", "wait 1", "PanelRetry.Exit", "wait 2");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        Game.Type("key Escape", "wait 1", "PanelPause.MainMenu", "wait 1");
        Assert.Equal(SceneType.Main, SceneManager.instance.nowScene);
        Game.Type("MainScene.PlayGame", "wait 1");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        Assert.True(SceneManager.instance.levelGo[0].activeSelf);
        Assert.False(SceneManager.instance.playGo[0].activeSelf);
    }

    [Fact]
    public void TheTitleLogoComesBackToItsPlaceAfterTheMap()
    {
        // Setting PalyGameTimes to 1 before start makes PlayGame open the level map, unlike the
        // first-play path above.
        Game.Start(() => PlayerPrefs.SetInt("PalyGameTimes", 1));
        Transform logo = Game.Find<UI_MainSceneAni>().logo.transform;
        // Left for the map and back at once, while the logo bobs well below its place.
        Game.Type("MainScene.PlayGame", "key Escape", "PanelPause.MainMenu", "wait 0.7");
        // After the 0.7 second wait the logo must sit between -5 and 0, not at the low point of
        // its bob.
        Assert.InRange(logo.localPosition.y, -5f, 0f);
    }

    [Fact]
    public void BackKeyOpensPauseOnTheMapAndClosesTheTopPanel()
    {
        Game.Start(() => PlayerPrefs.SetInt("PalyGameTimes", 1));
        Game.Type("MainScene.PlayGame", "wait 1", "key Escape", "wait 1");
        PanelBase pause = PanelManager.instance.panelStack.Peek();
        Assert.IsType<PanelPause>(pause);
        Assert.True(pause.gameObject.activeSelf);

        Game.Type("key Escape", "wait 1");
        // The second Escape pops the pause panel, so the stack is empty and the panel is hidden.
        Assert.Empty(PanelManager.instance.panelStack);
        Assert.False(pause.gameObject.activeSelf);
    }

    [Fact]
    public void APressWithoutAShownButtonForThatHandlerIsRefused()
    {
        Game.Start(() => PlayerPrefs.SetInt("PalyGameTimes", 1));
        int gold = DataManager.GetGoldCount();
        Game.Type("PanelManager.EnterPanel PiggyBankBonus", "MainScene.PlayGame", "wait 1", "LevelButton.EnterLevelWithoutSound 9",
            "LevelButton.EnterLevel 9", "Gold.ButtonAdd", "wait 1", "PanelGoldShop.Buy 14");
        // Refused presses change nothing: GoldShop is the only open panel, stage 9 was not entered
        // and gold is unchanged.
        Assert.Equal(3, Game.Output.Count(line => line.StartsWith("refused: no button calls")));
        Assert.Equal("GoldShop", PanelManager.instance.panelStack.Single().name);
        Assert.NotEqual(9, DataManager.stage);
        Assert.Equal(gold, DataManager.GetGoldCount());
        Assert.False(Game.Saw("saveParam 64"));
    }
}
