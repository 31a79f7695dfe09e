/*
 * Tests three game parts: the monetization manager driven through the nested Adapter, the data
 * helper's save and load in a temporary persistent data path, and the localization manager's
 * lookup and formatting. Tests run one at a time because they change shared static state.
 */
using System;
using System.Globalization;
using System.IO;
using IxriFen.ShootyBird.Assets.Scripts;
using IxriFen.ShootyBird.Assets.Scripts.Localization;
using PelroTra.Monetization;
using UnityEngine;
using Xunit;

// The scene, the data path and the console are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PartsTests
{
    /// <summary>
    /// Adapter reports readiness from Ready and counts shows in Shown, so each test decides when an
    /// ad may play.
    /// </summary>
    private class Adapter : IMonetizationAdapter
    {
        public bool Ready;
        public int Shown;

        public bool Init() => true;
        public bool IsReady() => Ready;
        /// <summary>
        /// The pre-increment makes each call both record a show and return true.
        /// </summary>
        public bool ShowAdvertisement(AdvertisementType type) => ++Shown > 0;
    }

    [Fact]
    public void AdsShowOnlyWhenReadyAndARewardNeedsItsAction()
    {
        Adapter adapter = new Adapter();
        MonetizationManager manager = new MonetizationManager(adapter);
        Assert.False(manager.TryShowAdd(AdvertisementType.Basic));
        Assert.Equal(0, adapter.Shown);

        adapter.Ready = true;
        // Being ready is not enough for a rewarded ad, because without a RewardAction the manager
        // refuses it.
        Assert.False(manager.TryShowAdd(AdvertisementType.Rewareded));
        bool rewarded = false;
        manager.RewardAction = () => rewarded = true;
        Assert.True(manager.TryShowAdd(AdvertisementType.Rewareded));
        Assert.True(rewarded);
    }

    [Fact]
    public void DataHelperLoadsWhatWasSavedAndNullWithoutAValidFile()
    {
        // Each run gets a new empty directory, so the first Load finds no saved file.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Assert.Null(DataHelper.Load<TopScore>());
        // A file that isn't valid XML must also load as null rather than throw.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "TopScore"), "not xml");
        Assert.Null(DataHelper.Load<TopScore>());

        DataHelper.Save(new TopScore { Score = 12, GamesPlayed = 3 });
        TopScore loaded = DataHelper.Load<TopScore>();
        Assert.Equal((12, 3), (loaded.Score, loaded.GamesPlayed));
    }

    [Fact]
    public void LocalizationReadsTheResourceAndFormatsByItsOwnCulture()
    {
        // The current culture is set to en-US, so the de-DE results below show that the manager
        // formats by its own culture.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        LocalizationManager manager = new LocalizationManager("de-DE");
        Assert.Equal("Some string", manager[StringsEnum.SomeString.ToString()]);
        // An unknown key comes back as a message ending in that key instead of failing.
        Assert.Equal("String Not Found: Missing", manager.GetString("Missing"));

        DateTime date = new DateTime(2026, 12, 13, 14, 5, 0);
        Assert.Equal("13.12.2026", manager.GetDateString(date));
        Assert.Equal("14:05", manager.GetTimeString(date));
    }
}
