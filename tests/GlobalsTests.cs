/*
 * Exercises `Globals` persistence and the services it starts. The save file in the test's
 * temporary folder is written, reloaded and replaced with bad content. Launches are simulated by
 * clearing the private singleton, and private billing handlers are called through reflection.
 * Results are checked through the fields, the pending notification list, the Flurry event record
 * and log lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Analytics;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

public class GlobalsTests : GameTest
{
    [Serializable]
    class OtherData
    {
        public int totalSessions = 99;
    }

    [Fact]
    public void LaunchMakesTheSaveAndARestartReadsItsTotalsBack()
    {
        Globals.GetInstance();
        Assert.True(Globals.firstTime);
        Assert.Equal(1, Globals.totalSessions);
        // The first instance marks a first launch, counts one session and writes the save.
        Assert.True(File.Exists(Application.persistentDataPath + "/gameInfo.dat"));

        Globals.totalWins = 2;
        Globals.totalGames = 3;
        Globals.helpCount = 4;
        Globals.passedLevel5 = Globals.passedLevel10 = true;
        Globals.lifeExtenderTimeLeft = 12345;
        Globals.Save();
        // Clearing the fields after `Save` proves the values asserted later come from the file.
        Globals.totalWins = Globals.totalGames = Globals.helpCount = 0;
        Globals.passedLevel5 = Globals.passedLevel10 = false;
        Globals.lifeExtenderTimeLeft = 0;

        Globals.Load();

        Assert.False(Globals.firstTime);
        // `Load` counts another session, so the total becomes 2 and the first-launch flag is
        // false.
        Assert.Equal((2, 2, 3, 4, true, true, 12345d), (Globals.totalSessions, Globals.totalWins, Globals.totalGames, Globals.helpCount,
            Globals.passedLevel5, Globals.passedLevel10, Globals.lifeExtenderTimeLeft));
    }

    [Fact]
    public void ATruncatedSaveOrOneOfAnotherTypeIsReadAsNoneAndReplaced()
    {
        string path = Application.persistentDataPath + "/gameInfo.dat";
        Globals.Save();
        var saved = File.ReadAllBytes(path);
        using (var file = File.Create(path))
            new BinaryFormatter().Serialize(file, new OtherData());

        Globals.GetInstance();
        // A file of another type is treated as no save: first launch again and one session.
        Assert.Equal((true, 1), (Globals.firstTime, Globals.totalSessions));

        // The file is cut to half its length.
        File.WriteAllBytes(path, saved[..(saved.Length / 2)]);
        Globals.Load();
        Globals.Load();
        // After two loads over the truncated file, sessions reach 3 and the first-launch flag is
        // false.
        Assert.Equal((false, 3), (Globals.firstTime, Globals.totalSessions));
    }

    [Fact]
    public void EachLaunchKeepsOneReminderForADayLater()
    {
        Globals.GetInstance();
        // Clearing the private static `instance` makes the next `GetInstance` act as a second
        // launch in the same process.
        typeof(Globals).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Globals.GetInstance();

        // Two launches still leave exactly one pending reminder.
        var pending = Assert.Single(NPBinding.NotificationService.Pending);
        // The fire date is 24 hours ahead, with one minute allowed for test time.
        Assert.InRange(pending.FireDate, DateTime.Now.AddHours(24).AddMinutes(-1), DateTime.Now.AddHours(24));
        Assert.NotEqual("What the FAIL is going on?", pending.AlertBody);
        Assert.Equal(pending.AlertBody, pending.UserInfo["data"]);
        Assert.Equal(("Fail Well?", "It's always a good time to fail.", true, "FAIL NOW"), (pending.AndroidProperties.ContentTitle,
            pending.AndroidProperties.TickerText, pending.iOSProperties.HasAction, pending.iOSProperties.AlertAction));
    }

    [Fact]
    public void TheProductsAnswerSetsThePriceAndAnErrorLeavesIt()
    {
        // The private product-answer handler is invoked through reflection with a product list and
        // an error string.
        var answer = typeof(Globals).GetMethod("BillingProductsRequestFinishedEvent", BindingFlags.NonPublic | BindingFlags.Instance);
        var products = new List<BillingProduct> { new BillingProduct { LocalizedPrice = "1 €" }, new BillingProduct { LocalizedPrice = "2 €" } };

        answer.Invoke(Globals.GetInstance(), new object[] { products, null });
        // The price comes from the second product in the list.
        Assert.Equal("2 €", Globals.localPrice);

        answer.Invoke(Globals.GetInstance(), new object[] { new List<BillingProduct>(), "no store" });
        // An error answer with an empty list keeps the earlier price.
        Assert.Equal("2 €", Globals.localPrice);
    }

    [Fact]
    public void AnalyticsStartsOneSessionAndTagsEachEvent()
    {
        AnalyticsHelper.GetInstance();
        Globals.GetInstance();
        AnalyticsHelper.LogEvent("Won!");

        Assert.Equal((1, LogLevel.All), (Flurry.Instance.Sessions, Flurry.Instance.Level));
        var (name, data) = Assert.Single(Flurry.Instance.Events);
        Assert.Equal("Won!", name);
        // Every event carries exactly the app and Unity version tags.
        Assert.Equal(new[] { "AppVersion", "UnityVersion" }, data.Keys);
    }

    [Fact]
    public void StartOverResetsTheGameAndCountsIt()
    {
        Globals.GetInstance();
        Globals.SetLevelNum(7);
        Globals.SetLives(1);
        Globals.IncrementNumWrong();
        Globals.IncrementNumRight();
        Globals.SetGoldenBananas(3);
        Globals.bananaKey2Found = Globals.offeredVideoAd = Globals.wonGlGame = Globals.lostGlGame = true;
        Globals.helpCount = 2;

        Globals.StartOver();
        // Zeroing `totalGames` before `Load` shows that `StartOver` saved a count of 1.
        Globals.totalGames = 0;
        Globals.Load();

        Assert.Equal((1, 3, 0, 0, 0), (Globals.GetLevelNum(), Globals.GetLives(), Globals.GetNumWrong(), Globals.GetNumRight(), Globals.GetGoldenBananas()));
        Assert.False(Globals.bananaKey2Found || Globals.offeredVideoAd || Globals.wonGlGame || Globals.lostGlGame);
        Assert.Equal((0, 1), (Globals.helpCount, Globals.totalGames));
    }

    [Fact]
    public void LevelMilestonesAreSetOnlyAtTheirLevelAndSavedOnce()
    {
        Globals.SetLevelNum(6);
        // Only reaching exactly level 5 sets the milestone; level 6 does not.
        Assert.False(Globals.passedLevel5);

        Globals.SetLevelNum(5);
        Globals.SetLevelNum(5);
        Globals.SetLevelNum(10);
        Globals.passedLevel5 = Globals.passedLevel10 = false;
        Globals.Load();

        Assert.True(Globals.passedLevel5 && Globals.passedLevel10);
        // Setting level 5 twice logs the milestone only once, and both flags survive being cleared
        // because they were saved.
        Assert.Single(Log.Split('\n'), l => l.StartsWith("At level 5"));
    }

    [Fact]
    public void WinsRatingsAndAdsReachTheirServices()
    {
        Globals.GetInstance();
        Globals.WonGame();
        // Zeroing before `Load` shows the win count was saved.
        Globals.totalWins = 0;
        Globals.Load();
        Globals.Rate();
        Globals.ShowAd();

        Assert.Equal(1, Globals.totalWins);
        Assert.Contains("Flurry event Won!", Log);
        Assert.Contains("Rate my app: review asked for", Log);
        Assert.Contains("AdsorbAds neutral ad: Unlock untimed mode", Log);
    }
}
