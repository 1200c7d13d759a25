/*
 * xUnit tests for the farm scene drive the game the way a player would, through Game.Start and
 * typed Game.Type commands. Each test seeds the save in the before callback, which Game.Start runs
 * after wiping PlayerPrefs and before building the scene. The tests then check DataManager's
 * counters, the Animal components under FeedController's Farm child, their Spine clips and the top
 * of PanelManager's panel stack. They cover entering and leaving the farm, buying and selling
 * animals against gold and capacity, paying for food in silver that borrows gold, collecting
 * produce, unlocking by stage and queued bonus animals.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class FarmTests
{
    // From the map (stage 8 unlocked shows the farm icon) into the farm.
    static void Farm(Action before = null)
    {
        Game.Start(() =>
        {
            PlayerPrefs.SetInt("PalyGameTimes", 1);
            DataManager.SetStageStatus(8, false);
            // No map box or piggy-bank tip panel covers the farm icon.
            foreach (int box in new[] { 3, 10, 20 })
                PlayerPrefs.SetInt("LevelBox" + box, 1);
            PlayerPrefs.SetInt("PiggyBankTip", 1);
            before?.Invoke();
        });
        // The first wait lets the map come up after Play; the second lets the switch to the farm
        // finish before the test looks at animals.
        Game.Type("MainScene.PlayGame", "wait 1", "FeedIcon.EnterFeedScene", "wait 1");
    }

    // A fed animal whose production started the given minutes ago.
    static void Fed(int type, int index, int minutesAgo)
    {
        DataManager.SetAnimalHungry(type, index, false);
        // ResetAnimalTime stamps the current time; only the minute field is then moved back, so it
        // can drop below zero (minute 5 minus 10 gives -5). The tests expect that to count as 10
        // minutes back, for example GetAnimalTime reading at least 100 after Fed(..., 100).
        DataManager.ResetAnimalTime(type, index);
        string key = type + "Animal" + index + "Time_Minute";
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) - minutesAgo);
    }

    /// <summary>
    /// Lists only active Animal components, in child order, including subclasses such as
    /// Animal_sheep.
    /// </summary>
    static Animal[] Animals => FeedController.instance.transform.Find("Farm").GetComponentsInChildren<Animal>();

    /// <summary>
    /// The name of the animation playing on track 0.
    /// </summary>
    static string Clip(Animal a) => a.GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(0).Animation.Name;

    /// <summary>
    /// Null when no panel is open, otherwise the name of the panel on top of the stack.
    /// </summary>
    static string TopPanel => PanelManager.instance.panelStack.Count == 0 ? null : PanelManager.instance.panelStack.Peek().name;

    [Fact]
    public void EnterTheFarmAnimalsFromSavedCountsWanderAndGoBack()
    {
        Farm(() =>
        {
            // Capacity 2 lets both saved animals, one of type 0 and one of type 2, be placed on
            // entry.
            PlayerPrefs.SetInt("FarmCapacity", 2);
            PlayerPrefs.SetInt("Animal0Count", 1);
            PlayerPrefs.SetInt("Animal2Count", 1);
            Fed(0, 1, 10);
            Fed(2, 1, 10);
        });
        Assert.Equal(SceneType.Feed, SceneManager.instance.nowScene);
        Animal[] animals = Animals;
        // Type 0 is placed first as a plain Animal, and type 2 second as the sheep subclass.
        Assert.Equal(new[] { typeof(Animal), typeof(Animal_sheep) }, animals.Select(a => a.GetType()));
        Assert.Equal("chicken_fly2", Clip(animals[0]));
        Assert.Equal("sheepWalk", Clip(animals[1]));
        // The sheep's walk clip should move it within two seconds.
        Vector3 before = animals[1].transform.localPosition;
        Game.Type("wait 2");
        Assert.NotEqual(before, animals[1].transform.localPosition);

        Game.Type("BackLevel.BackToLevelScene", "wait 1");
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
        // Leaving deactivates the farm's root object instead of destroying it; the identity check
        // further on relies on that.
        Assert.False(SceneManager.instance.feedGo[0].activeSelf);
        // Long enough on the map for the last move to end: only a restarted one moves it now.
        Game.Type("PanelRate.Exit", "wait 30", "FeedIcon.EnterFeedScene", "wait 1");
        before = animals[1].transform.localPosition;
        Game.Type("wait 2");
        // The same Animal instances come back, so re-entering must restart their movement rather
        // than build new animals.
        Assert.Equal(animals, Animals);
        Assert.NotEqual(before, animals[1].transform.localPosition);
        // Any exception the game logged appears in Output as a line that starts with "Exception".
        Assert.DoesNotContain(Game.Output, line => line.StartsWith("Exception"));
    }

    [Fact]
    public void TheFarmIconIsOffUntilStageEight()
    {
        Game.Start(() => PlayerPrefs.SetInt("PalyGameTimes", 1));
        Game.Type("MainScene.PlayGame", "wait 1", "FeedIcon.EnterFeedScene", "wait 1");
        // Without stage 8 open the farm icon does nothing, and the scene stays on the map.
        Assert.Equal(SceneType.Level, SceneManager.instance.nowScene);
    }

    [Fact]
    public void BuyNeedsGoldThenRoomSellRefundsAThirdAndThePanelBuysAndSells()
    {
        Farm();
        // With the starting gold of 0 the purchase is refused and the gold shop opens instead.
        Game.Type("FeedController.AnimalButton", "FeedController.BuyAnimal 0");
        Assert.Equal("GoldShop", TopPanel);
        Assert.Equal(0, DataManager.GetAniCount(0));

        Game.Type("PanelGoldShop.Exit");
        DataManager.ChangeGoldCount(999);
        // One animal of type 0 costs 5 gold: 999 gives 994.
        Game.Type("FeedController.BuyAnimal 0");
        Assert.Equal(1, DataManager.GetAniCount(0));
        Assert.Equal(994, DataManager.GetGoldCount());
        Assert.Single(Animals);
        // The default capacity of 1 is now full, so the capacity panel opens and no gold is taken.
        Game.Type("FeedController.BuyAnimal 0");
        Assert.Equal("FarmCapacity", TopPanel);
        Assert.Equal(1, DataManager.GetAniCount(0));
        Assert.Equal(994, DataManager.GetGoldCount());

        // The animal's own panel sells it back for 5 / 3 gold, which integer division makes 1.
        Game.Type("PanelFarmCapacity.Exit", "Animal.EnterPanel", "PanelAnimal.Sell");
        Assert.Equal("Animal", TopPanel);
        Assert.Equal(0, DataManager.GetAniCount(0));
        Assert.Equal(995, DataManager.GetGoldCount()); // 5 / 3
        Assert.Empty(Animals);
        // Selling with none left changes nothing.
        Game.Type("PanelAnimal.Sell");
        Assert.Equal(0, DataManager.GetAniCount(0));
        // Buying from the same panel charges the full 5 again (995 gives 990), and Exit empties
        // the panel stack.
        Game.Type("PanelAnimal.Buy", "PanelAnimal.Exit");
        Assert.Equal(1, DataManager.GetAniCount(0));
        Assert.Equal(990, DataManager.GetGoldCount());
        Assert.Null(TopPanel);
        Assert.Equal("1/1", Game.Find<Capacity>().capacityText.text);
    }

    [Fact]
    public void BuyingLeavesTheOtherAnimalsTimersAlone()
    {
        // Animal 2's old stamp (1 minute) must not reset animal 1's production.
        Farm(() =>
        {
            PlayerPrefs.SetInt("Animal0Count", 1);
            PlayerPrefs.SetInt("FarmCapacity", 2);
            Fed(0, 1, 100);
            // Index 2 carries a recent stamp but is hungry, so the purchase fills that index;
            // animal 1's backdated time must survive the purchase.
            Fed(0, 2, 1);
            DataManager.SetAnimalHungry(0, 2, true);
        });
        DataManager.ChangeGoldCount(999);
        Game.Type("FeedController.AnimalButton", "FeedController.BuyAnimal 0");
        Assert.Equal(2, DataManager.GetAniCount(0));
        Assert.True(DataManager.GetAnimalTime(0, 1) >= 100);
    }

    [Fact]
    public void FeedProduceAndCollectSilver()
    {
        Farm(() =>
        {
            PlayerPrefs.SetInt("FarmCapacity", 2);
            PlayerPrefs.SetInt("Animal0Count", 1);
            PlayerPrefs.SetInt("Animal2Count", 1);
            // Only the sheep is backdated by a full collect interval, so its produce is ready.
            Fed(2, 1, DataManager.collectInterval);
        });
        Animal chicken = Animals[0];
        Assert.Equal(AnimalStatus.Hungry, chicken.GetAnimalStatus());
        PlayerPrefs.SetInt("Sliver", 70);
        // Food 0 costs 50 silver: 70 gives 20, and the chicken starts producing and plays its
        // eating clip.
        Game.Type("FeedController.BuyFood 0");
        Assert.Equal(20, DataManager.GetSliverCount());
        Assert.Equal(AnimalStatus.Producing, chicken.GetAnimalStatus());
        Assert.Equal("chicken_eat", Clip(chicken));
        // The ready sheep is enough to show the collect button.
        Game.Type("wait 3");
        Assert.True(FeedController.instance.collectButton.activeSelf);

        // Backdating the chicken as well makes it ready too, so one Collect pays for both animals.
        Fed(0, 1, DataManager.collectInterval);
        Game.Type("wait 1");
        Assert.Equal(AnimalStatus.Collect, chicken.GetAnimalStatus());
        Game.Type("FeedController.Collect", "wait 1");
        Assert.Equal(420, DataManager.GetSliverCount()); // 20 + 100 (chicken) + 300 (sheep)
        Assert.True(Game.Saw("Sound GoldCollcet"));
        // Collecting sets every animal back to hungry, removes the coin animations and hides the
        // button.
        Assert.All(Animals, a => Assert.Equal(AnimalStatus.Hungry, a.GetAnimalStatus()));
        Assert.Null(FeedController.instance.transform.Find("Farm").GetComponentsInChildren<AnimalGoldAni>().FirstOrDefault());
        Assert.False(FeedController.instance.collectButton.activeSelf);

        // Fed last year, on a later day of the year than today: grown long since.
        Fed(0, 1, 0);
        PlayerPrefs.SetInt("0Animal1Time_Day", DateTime.Now.AddDays(-364).DayOfYear);
        Game.Type("wait 1");
        Assert.Equal(AnimalStatus.Collect, chicken.GetAnimalStatus());
    }

    [Theory]
    [InlineData(0, 50, true, 0, 0)]
    [InlineData(1, 20, true, 0, 970)]   // borrows a gold
    [InlineData(0, 49, false, 0, 49)]   // gold shop instead
    public void FoodCostsSilverBorrowingGold(int gold, int silver, bool fed, int goldAfter, int silverAfter)
    {
        Farm(() => PlayerPrefs.SetInt("Animal0Count", 1));
        PlayerPrefs.SetInt("Gold", gold);
        PlayerPrefs.SetInt("Sliver", silver);
        Game.Type("FeedController.BuyFood 0");
        Assert.Equal(fed ? AnimalStatus.Producing : AnimalStatus.Hungry, Animals.Single().GetAnimalStatus());
        Assert.Equal(fed ? null : "GoldShop", TopPanel);
        Assert.Equal(goldAfter, DataManager.GetGoldCount());
        Assert.Equal(silverAfter, DataManager.GetSliverCount());
    }

    [Theory]
    [InlineData(950, 100, 6, 50)]
    [InlineData(900, 100, 6, 0)]
    [InlineData(0, 2350, 7, 350)]
    [InlineData(300, -1250, 4, 50)]
    public void SilverCarriesIntoAndBorrowsFromGold(int silver, int change, int goldAfter, int silverAfter)
    {
        Game.Start();
        PlayerPrefs.SetInt("Gold", 5);
        PlayerPrefs.SetInt("Sliver", silver);
        // 1000 silver carry into one gold, and a shortfall borrows one. 950 + 100 = 1050 gives
        // gold 6 and silver 50; 0 + 2350 gives gold 7 and silver 350; 300 - 1250 = -950 borrows
        // one gold, leaving gold 4 and silver 50.
        DataManager.ChangeSliverCount(change);
        Assert.Equal(goldAfter, DataManager.GetGoldCount());
        Assert.Equal(silverAfter, DataManager.GetSliverCount());
    }

    [Theory]
    [InlineData(19, true)]
    [InlineData(20, false)]
    public void AnimalAndFoodUnlockByPassedStages(int unlockedStages, bool locked)
    {
        Farm(() =>
        {
            // Opening stages 1 to 20 unlocks animal and food type 1, while 1 to 19 leaves them
            // locked. Farm's own opening of stage 8 does not change this.
            for (int i = 1; i <= unlockedStages; i++)
                DataManager.SetStageStatus(i, false);
            PlayerPrefs.SetInt("Animal1Count", 1);
            PlayerPrefs.SetInt("FarmCapacity", 2);
        });
        PlayerPrefs.SetInt("Sliver", 500);
        DataManager.ChangeGoldCount(999);
        // While locked, food 1 can't be bought, so the saved type-1 animal stays hungry and the
        // shop shows the lock on its slot.
        Game.Type("FeedController.BuyFood 1", "FeedController.AnimalButton");
        Assert.Equal(locked, Animals.Single().GetAnimalStatus() == AnimalStatus.Hungry);
        Assert.Equal(locked, FeedController.instance.animalLock[1].activeSelf);
        Game.Type("FeedController.BuyAnimal 1");
        Assert.Equal(locked ? 1 : 2, DataManager.GetAniCount(1));
        // The animal panel opens only for an unlocked type.
        Game.Type("FeedController.ShowAnimalPanel 1");
        Assert.Equal(locked ? null : "Animal", TopPanel);
    }

    [Fact]
    public void QueuedBonusWaitsForRoomThenExpandingAddsItAll()
    {
        // The static bonus list is filled before the farm is entered. Entries 1 and 3 end up as
        // one animal of type 0 and one of type 2.
        Farm(() => FeedController.bonus.AddRange(new[] { 1, 3 }));
        // Two bonus animals don't fit the default capacity of 1, so entering opens the capacity
        // panel and adds none.
        Assert.Equal("FarmCapacity", TopPanel);
        Assert.Equal(0, DataManager.GetAnimalAllCount());

        // The first expansion works with the starting 0 gold and raises capacity to 2, which takes
        // the whole queue and empties it.
        Game.Type("PanelFarmCapacity.Expand");
        Assert.Equal(2, DataManager.GetFarmCapacity());
        Assert.Equal(1, DataManager.GetAniCount(0));
        Assert.Equal(1, DataManager.GetAniCount(2));
        Assert.Empty(FeedController.bonus);
        // The farm had started, so the bonus animals are put on it at once.
        Assert.Equal(2, FeedController.instance.transform.Find("Farm").GetComponentsInChildren<Animal>().Length);

        // The next level costs 12 gold.
        Game.Type("PanelFarmCapacity.Expand");
        Assert.Equal("GoldShop", TopPanel);
        Assert.Equal(2, DataManager.GetFarmCapacity());
        Game.Type("PanelGoldShop.Exit");
        DataManager.ChangeGoldCount(999);
        Game.Type("PanelFarmCapacity.Expand");
        Assert.Equal(3, DataManager.GetFarmCapacity());
        // 999 - 12 = 987.
        Assert.Equal(987, DataManager.GetGoldCount());
    }
}
