/*
 * Xunit facts that start the simulated world and check the ad flow through the log lines it
 * records. They cover which networks initialise and request ads at start-up, and how the
 * full-screen and rewarded orders held by FirebaseManager choose a network on each call. They also
 * check when the rewarded-video callbacks fire and when a banner shows. The orders are first read
 * from the database file, then set straight on the manager to force a case.
 */
using System.IO;
using System.Linq;
using System.Threading;
using AudienceNetwork;
using Firebase.Database;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests
{
    /// <summary>
    /// Full-screen shows in log order; banner lines are dropped because a banner logs " shown" too.
    /// </summary>
    static string[] Shown() => Engine.log.Where(l => l.Contains(" shown") && !l.Contains("banner")).ToArray();

    /// <summary>
    /// Replaces the three static callbacks with counters: index 0 counts starts, 1 rewards and 2
    /// closes. The array is returned live, so a fact reads it again after each show.
    /// </summary>
    static int[] Rewarded()
    {
        var counts = new int[3];
        AdsManager.OnStartBasedVideo = () => counts[0]++;
        AdsManager.OnRewardBasedVideo = () => counts[1]++;
        AdsManager.OnCloseBasedVideo = () => counts[2]++;
        return counts;
    }

    [Fact]
    public void StartUpInitialisesTheNetworksAndRequestsTheirAds()
    {
        World.Start();
        foreach (var line in new[] { "AdMob initialised YOUR_ADMOB_APP_ID", "Unity Ads initialised YOUR_UNITY_GAME_ID", "AdMob interstitial requested",
            "AdMob rewarded video requested", "Audience Network interstitial requested", "Audience Network banner requested",
            "Facebook SDK initialised", "Facebook app activated" })
        {
            Assert.True(World.Logged(line), line);
        }
        // No banner until a level is played; the banner fact turns it on with PlayLevel.
        Assert.False(AdsManager.Instance.isShowBanner);
        Assert.False(AdsManager.Instance.theAdsFacebook.adView.visible);
    }

    [Fact]
    public void AdOrderComesFromTheDatabaseAndFollowsItsChanges()
    {
        World.Start();
        var firebase = FirebaseManager.Instance;
        // Waits up to 3000 ms for the database read, after which the full-screen order is 0,1,2
        // and the rewarded one 2,1,0.
        Assert.True(SpinWait.SpinUntil(() => string.Join(",", firebase.arrStringFull) == "0,1,2", 3000));
        Assert.Equal("2,1,0", string.Join(",", firebase.arrStringReward));
        string file = Path.Combine(Application.persistentDataPath, "db.json");
        // Pointing at a new file with step_show_ads "2,0" and step_show_gift "1" makes both orders
        // follow it one frame later, split at commas.
        File.WriteAllText(file, "{\"game_config\": {\"android\": {\"step_show_ads\": \"2,0\", \"step_show_gift\": \"1\"}}}");
        FirebaseDatabase.file = file;
        Engine.Frame();
        Assert.Equal(new[] { "2", "0" }, firebase.arrStringFull);
        Assert.Equal(new[] { "1" }, firebase.arrStringReward);
    }

    [Fact]
    public void InterstitialsRotateOverTheRemoteOrderAndAClosedOneIsRequestedAgain()
    {
        World.Start();
        FirebaseManager.Instance.arrStringFull = new[] { "0", "1", "2" };
        // With order 0,1,2 the four calls show AdMob, Audience Network, Unity Ads, then AdMob
        // again as the rotation wraps after index 2.
        for (int i = 0; i < 4; i++)
        {
            AdsManager.Instance.ShowInterstitialAds();
            Engine.Run(0.1f);
        }
        Assert.Equal(new[] { "AdMob interstitial shown", "Audience Network interstitial shown", "Unity Ads shown rewardedVideo", "AdMob interstitial shown" }, Shown());
        // One request at start-up plus one after each of the two AdMob interstitials closed.
        Assert.Equal(3, Engine.log.Count(l => l == "AdMob interstitial requested"));
        // A one-entry order makes the next call use Audience Network, wherever the rotation had
        // got to.
        FirebaseManager.Instance.arrStringFull = new[] { "1" };
        AdsManager.Instance.ShowInterstitialAds();
        Assert.Equal("Audience Network interstitial shown", Shown().Last());
    }

    [Fact]
    public void RewardedVideoRotatesSkipsTheEmptyPlacementPaysOnlyAFinishedUnityAdAndOnceAfterAFailedLoad()
    {
        World.Start();
        FirebaseManager.Instance.arrStringReward = new[] { "2", "1", "0" };
        // Order 2,1,0: the first call plays Unity Ads, which pays, so start, reward and close each
        // reach 1.
        var counts = Rewarded();
        AdsManager.Instance.ShowRewardedVideo();
        Engine.Frame();
        Assert.Equal(new[] { 1, 1, 1 }, counts);
        // Entry 1 is passed over as the empty placement and AdMob plays, so every count reaches 2.
        AdsManager.Instance.ShowRewardedVideo();
        Engine.Frame();
        Assert.Equal(new[] { "Unity Ads shown rewardedVideo", "AdMob rewarded video shown" }, Shown());
        Assert.Equal(new[] { 2, 2, 2 }, counts);
        // A skipped Unity Ad still counts a start and a close but pays nothing, giving 3, 2, 3.
        Advertisement.result = ShowResult.Skipped;
        FirebaseManager.Instance.arrStringReward = new[] { "2" };
        AdsManager.Instance.ShowRewardedVideo();
        Engine.Frame();
        Assert.Equal(new[] { 3, 2, 3 }, counts);
        var admob = AdsManager.Instance.theAdsAdmob;
        // After a failed load and a fresh request, one AdMob video pays just once: 4, 3, 4.
        admob.HandleRewardBasedVideoFailedToLoad(null, null);
        admob.RequestRewardBasedVideo();
        Engine.Frame();
        FirebaseManager.Instance.arrStringReward = new[] { "0" };
        AdsManager.Instance.ShowRewardedVideo();
        Engine.Frame();
        Assert.Equal(new[] { 4, 3, 4 }, counts);
    }

    [Fact]
    public void BannerShowsInALevelAndHidesOnGameOver()
    {
        World.Start();
        World.PlayLevel();
        var banner = AdsManager.Instance.theAdsFacebook.adView;
        Assert.True(AdsManager.Instance.isShowBanner);
        Assert.True(banner.visible);
        Canvas2GameController.Instance.GameOver();
        Assert.False(banner.visible);
    }

    [Fact]
    public void WithoutAudienceNetworkFillAdMobServesTheBannerAndTheInterstitial()
    {
        // With no fill there is no Audience Network banner view, and AdMob serves both the
        // interstitial from order 1,0 and the level's banner. The flag is static, so finally
        // clears it even when an assert fails.
        AdSettings.noFill = true;
        try
        {
            World.Start();
            Assert.Null(AdsManager.Instance.theAdsFacebook.adView);
            FirebaseManager.Instance.arrStringFull = new[] { "1", "0" };
            AdsManager.Instance.ShowInterstitialAds();
            Assert.Equal(new[] { "AdMob interstitial shown" }, Shown());
            World.PlayLevel();
            Assert.True(World.Logged("AdMob banner shown"));
            Assert.True(AdsManager.Instance.theAdsAdmob.bannerView.visible);
        }
        finally
        {
            AdSettings.noFill = false;
        }
    }
}
