/*
 * Tests the services around the game: gold compensation for old saves, the daily bonus week,
 * scores sent to the rating server, rewarded videos for missing craft materials, cloud snapshots
 * and the first-launch analytics event. Start(null) comes before keys are written, so that a later
 * Start or StartInMenu launches with them in place. StartInMenu waits for the main menu and for
 * Verify's JSON.
 */
using System.Collections.Generic;
using System.Linq;
using Advertise;
using GameItems;
using GALMEZA.Services.DailyBonus;
using Rating;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : GameSceneTest
{
    static bool Loaded(string scene) { return SceneManager.GetSceneByName(scene).isLoaded; }

    static GameObject Find(string name) { return GameObject.Find(name); }

    static string Text(string name) { return Find(name).GetComponent<Text>().text; }

    static int Gold { get { return Wallet.GetCurrency(Wallet.GOLD_PREFS_NAME); } }

    void StartInMenu()
    {
        Start();
        Assert.True(RunUntil(() => Loaded("MainMenu") && Verify.Instance.JsonLoaded));
    }

    [Fact]
    public void OldSavesAreWipedForThreeThousandGoldOnce()
    {
        Start(null);
        // A SaveTime key in slot 3 written before the launch is treated as an old save. The launch
        // then offers the compensation, which pays 3000 gold and leaves no save behind.
        SaveController.WriteKey(new Dictionary<string, float> { { "SaveTime", 1f } }, 3);
        Start();
        Assert.True(RunUntil(() => Boot.Press("RecieveCompensation")));
        Assert.Equal(3000, Gold);
        Assert.False(SaveController.IsSaveExist());
        Frames(1);
        Assert.False(Loaded("Wipe Reward"));
        Assert.Equal("3000", Text("Gold"));

        // A relaunch after the payout does not offer the compensation again.
        StartInMenu();
        Frames(5);
        Assert.False(Loaded("Wipe Reward"));
    }

    [Fact]
    public void WithoutOldSavesThereIsNoWipeReward()
    {
        StartInMenu();
        Frames(5);
        Assert.False(Loaded("Wipe Reward"));
        // A save written after the first launch is not treated as old: the relaunch offers nothing
        // and the gold stays 0.
        SaveController.WriteKey(new Dictionary<string, float> { { "SaveTime", 1f } }, 0);

        StartInMenu();
        Frames(5);
        Assert.False(Loaded("Wipe Reward"));
        Assert.Equal(0, Gold);
    }

    [Fact]
    public void TheDailyBonusShowsTheWeekAndGivesTheDaysGoldOnADaysFirstLaunch()
    {
        Start(null);
        // Two days are already counted, so this launch shows day 3: day 2 marked received, day 3
        // worth 5 gold.
        DailyBonusData.AddDay();
        DailyBonusData.AddDay();
        StartInMenu();
        Assert.True(RunUntil(() => Loaded("Daily Bonus")));
        Frames(1);
        Assert.NotNull(Find("Day2/Recieved"));
        Assert.Null(Find("Day3/Recieved"));
        Assert.Equal("5", Text("Day3/Cost"));
        Assert.Equal("Day 3", Text("Day3/Title"));

        Assert.True(Boot.Press("DailyRecieve"));
        Assert.False(Loaded("Daily Bonus"));
        Assert.False(DailyBonusData.IsNeedToShow);
        Assert.Equal(3, DailyBonusData.CurrentDay);
        Assert.Equal(5, Gold);

        // Not again that day; the next day it shows again.
        StartInMenu();
        Frames(5);
        Assert.False(Loaded("Daily Bonus"));
        // Setting daily_launch_day to yesterday makes the next launch count as a new day.
        PlayerPrefs.SetString("daily_launch_day", System.DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
        StartInMenu();
        Assert.True(RunUntil(() => Loaded("Daily Bonus")));
    }

    [Fact]
    public void AfterTheSeventhDayTheWeekStartsAgain()
    {
        StartInMenu();
        // Seven AddDay calls fill the week, and closing the bonus leaves CurrentDay at 0.
        for (int i = 0; i < 7; i++) DailyBonusData.AddDay();
        Assert.True(RunUntil(() => Boot.Press("DailyClose")));
        Assert.Equal(0, DailyBonusData.CurrentDay);
    }

    [Fact]
    public void AScoreReachesTheServerAndIsListed()
    {
        StartInMenu();
        var account = SingletonMonoBehaviour<NetworkController>.Instance.AccountInfo.accountName;
        // A HUNTERS score of 3 is sent for this account. The rating window's Hunters tab then
        // shows it in the player's row under the title Kills.
        SingletonMonoBehaviour<RatingController>.Instance.ApplyValue(RatingType.HUNTERS, 3);
        Assert.True(RunUntil(() => Servers.Tcp.Ratings.Any(r => r.UserName == account && r.Score == 3)));

        Assert.True(Boot.Press("Rating"));
        Assert.True(RunUntil(() => Find("Hunters") != null));
        Find("Hunters").GetComponent<Toggle>().isOn = true;
        Assert.True(RunUntil(() => Find("PlayerRow") != null && Text("PlayerRow/Value") == "3"));
        Assert.Equal(account, Text("PlayerRow/Name"));
        Assert.Equal("Kills", Text("ScoreTitle"));
    }

    [Fact]
    public void ARewardedVideoGivesItsRewardOnlyOnceLoadedAndWatched()
    {
        StartNewGame();
        var ads = SingletonMonoBehaviour<AdvertiseService>.Instance;
        // The craft tab on the stone axe, with the wood and without the stone.
        Give(AllItems.Wood, 2);
        Assert.True(Boot.Press("Crafting"));
        Find<Toggle>("CraftAll").isOn = true;
        // With 2 wood and no stone, the stone axe's craft slot is the one whose missing stone
        // BuyMissing can fetch.
        Object.FindObjectsOfType<CraftSlot>().First(s => s.items[0].id == (int)AllItems.MakeshiftStoneAxe).GetComponent<Button>().onClick.Invoke();
        var rewards = new List<AdvertiseService.RewardType>();
        ads.OnRewardRecieved += rewards.Add;

        Assert.True(RunUntil(() => ads.IsRewardVideoLoaded, 900));
        Assert.True(Boot.Press("BuyMissing"));
        // Pressing BuyMissing gives nothing until the watched-to-the-end reward arrives.
        Assert.Equal(0, Count(AllItems.Stone));

        // The stone comes once the video reports that it was watched to the end, and the banner shows.
        Assert.True(RunUntil(() => rewards.Count > 0));
        Assert.Equal(new[] { AdvertiseService.RewardType.ADD_RESOURCES }, rewards);
        Assert.Equal(1, Count(AllItems.Stone));
        Assert.Equal(0, Gold);
        Assert.True(SimpleBanner.Instance.banner.activeSelf);
    }

    [Fact]
    public void CloudSnapshotsAreWrittenAndReadBack()
    {
        StartInMenu();
        Assert.False(Social.localUser.authenticated);
        Assert.True(Boot.Press("SignIn"));
        Assert.True(Social.localUser.authenticated);
        Assert.True(Boot.Press("SignOut"));
        Assert.False(Social.localUser.authenticated);

        var cloud = SingletonMonoBehaviour<CloudServicesManager>.Instance;
        cloud.SaveData("pets", new byte[] { 1, 2, 3 });
        GP_SpanshotLoadResult loaded = null;
        // The callback has already run when LoadData returns, which is why loaded can be read on
        // the next line.
        cloud.LoadData("pets", result => loaded = result);
        Assert.True(loaded.IsSucceeded);
        Assert.Equal(new byte[] { 1, 2, 3 }, loaded.Snapshot.bytes);
        // A later load answers its own caller only.
        cloud.LoadData("coins", result => { });
        Assert.Equal(new byte[] { 1, 2, 3 }, loaded.Snapshot.bytes);
    }

    [Fact]
    public void TheFirstLaunchIsReportedOnceOnTheNextOne()
    {
        StartInMenu();
        // The first-launch event appears only on the second launch: not on the first, once on the
        // second, and not on the third.
        Assert.DoesNotContain(DevToDev.Analytics.RecordedEvents, e => e.StartsWith("First app launch"));
        StartInMenu();
        Assert.Single(DevToDev.Analytics.RecordedEvents, e => e.StartsWith("First app launch"));
        StartInMenu();
        Assert.DoesNotContain(DevToDev.Analytics.RecordedEvents, e => e.StartsWith("First app launch"));
    }
}
