using Parse;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests
{
    static void LoggedIn()
    {
        World.Start();
        Until(() => ServerManager.instance.Initialized());
    }

    // Game time; the server wait gives up after 15 s.
    static void Until(System.Func<bool> condition, float seconds = 60f) => Assert.True(EngineHost.RunUntil(condition, seconds));

    static int Shows => Advertisement.showCount + AdColony.showCount + Vungle.showCount;

    static bool BgmPlaying => SoundManager.instance.transform.Find("BGM").GetComponent<AudioSource>().isPlaying;

    static bool Blocked => UIManager.instance.transform.Find("Blocker").gameObject.activeSelf;

    // Shows an ad and waits until the server has counted `gems` gems in all.
    static void Watch(int gems)
    {
        AdManager.instance.ShowAd(EnumClass.BenefitAdsType.gem);
        Assert.True(BgmPlaying);
        Until(() => GameServer.PlayerValue("gem") == gems);
    }

    static Popup Open(string name, string key, object value)
    {
        Metadata metadata = new Metadata();
        metadata.Add(key, value);
        return PopupManager.instance.Open(name, metadata);
    }

    static void ShowAds(Popup popup) => popup.SendMessage("ShowAds");

    // The message on top says the key's text; its button closes it.
    static void AssertMessage(string key)
    {
        PopupMessage last = Assert.IsType<PopupMessage>(PopupManager.instance.LastPopup);
        Assert.Equal(DataManager.instance.GetVaule(key), last.GetComponentInChildren<TextMeshProUGUI>().text);
        last.TouchButton();
        Assert.NotSame(last, PopupManager.instance.LastPopup);
    }

    [Fact]
    public void ShowAdCreditsOnlyAdsWatchedToTheEndOnEachNetwork()
    {
        LoggedIn();
        bool pausedDuringAd = false;
        Vungle.onAdStartedEvent += () => pausedDuringAd = !BgmPlaying;

        // Of the ready networks one is picked; ads not watched to the end credit nothing.
        Advertisement.MakeReady(ShowResult.Skipped);
        Advertisement.MakeReady(ShowResult.Failed);
        AdColony.MakeReady(false);
        Vungle.MakeReady(false);
        AdManager.instance.ShowAd(EnumClass.BenefitAdsType.gem);
        Assert.Equal(1, Shows);
        while (Advertisement.IsReady() || AdColony.IsVideoAvailable("zone-rewarded") || Vungle.isAdvertAvailable())
        {
            AdManager.instance.ShowAd(EnumClass.BenefitAdsType.gem);
        }
        Assert.Equal(4, Shows);
        Assert.True(BgmPlaying);

        Vungle.MakeReady(false, true);
        Watch(1);
        Assert.True(pausedDuringAd);
        Vungle.MakeReady(true);
        Watch(2);
        Advertisement.MakeReady(ShowResult.Finished);
        Watch(3);
        AdColony.MakeReady(true);
        Watch(4);
        Assert.Equal(8, Shows);

        // The benefit was reset after the ad: a late callback credits nothing.
        AdColony.OnVideoFinished(true);
        Assert.False(EngineHost.RunUntil(() => GameServer.PlayerValue("gem") > 4, 1f));
    }

    [Fact]
    public void NoReadyAdShowsNothingPausingTheAppPausesVungleAndTheServerWaitRunsOut()
    {
        LoggedIn();
        AdManager.instance.ShowAd(EnumClass.BenefitAdsType.gem);
        EngineHost.Run(1f);
        Assert.Equal(0, Shows);
        Assert.Equal(AdManager.EnumAdType.none, AdManager.instance.CurrentAdsType);
        Assert.True(BgmPlaying);

        EngineHost.Pause(true);
        Assert.True(Vungle.paused);
        EngineHost.Pause(false);
        Assert.False(Vungle.paused);

        // A server wait blocks the UI; one that runs out ends with the offline alert.
        ServerManager.instance.StartWaitingServer(15f);
        EngineHost.Run(14.9f);
        Assert.True(ServerManager.instance.cWaitingServer && Blocked);
        EngineHost.Run(0.2f);
        Assert.False(ServerManager.instance.cWaitingServer || Blocked);
        AssertMessage("alert_offline");
    }

    [Fact]
    public void AdPopupsRefuseOfflineWaitOnTheServerWhenUnknownAndShowTheAdOnlyWhileAllowed()
    {
        // PopupBenefitADS asks for its own benefit, PopupADS for gems.
        foreach (var (name, key, value, benefit) in new[] { ("PopupADS", "gemCount", (object)3, "gem"), ("PopupBenefitADS", "benefitType", "heart", "heart") })
        {
            World.Start();
            Popup popup = Open(name, key, value);
            if (benefit == "gem") Assert.Equal("3", popup.GetComponentInChildren<TextMeshProUGUI>().text);
            ShowAds(popup);
            AssertMessage("alert_offline");
            Until(() => ServerManager.instance.Initialized());
            Application.internetReachability = NetworkReachability.NotReachable;
            ShowAds(popup);
            AssertMessage("alert_offline");
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

            // Unknown: the UI waits on the server's check; a failed check ends the wait with ads_failed.
            GameServer.dailyAdLimit = 2;
            ParseServer.Fail("checkAd");
            ShowAds(popup);
            Assert.True(ServerManager.instance.cWaitingServer);
            Until(() => !ServerManager.instance.cWaitingServer, 14f);
            AssertMessage("ads_failed");

            // A check that answers shows the ad and closes the popup.
            ParseServer.Fail("checkAd", false);
            Advertisement.MakeReady();
            ShowAds(popup);
            Until(() => popup == null && GameServer.PlayerValue(benefit) == 1, 14f);
            Assert.False(ServerManager.instance.cWaitingServer);

            // Can: the ad shows at once; it is the last of the day, so the server says cannot.
            Assert.Equal(EnumClass.AdsWatchable.can, ServerManager.instance.cWatchableAds);
            popup = Open(name, key, value);
            AdColony.MakeReady();
            ShowAds(popup);
            Assert.Null(PopupManager.instance.LastPopup);
            Assert.Equal(2, Shows);
            Until(() => ServerManager.instance.cWatchableAds == EnumClass.AdsWatchable.cannot);
            Assert.Equal(2, GameServer.PlayerValue(benefit));
            Assert.Equal(benefit == "gem" ? 2 : 0, Server.System.inst.cashItems.Find(c => c.dataId == "gem_ad")?.count ?? 0);

            ShowAds(Open(name, key, value));
            AssertMessage("ads_failed");
            Assert.Equal(2, Shows);
        }
    }

    [Fact]
    public void AnAdCheckSayingNoMoreAdsTodayShowsNoAdAndKeepsThePopup()
    {
        LoggedIn();
        GameServer.dailyAdLimit = 0;
        Advertisement.MakeReady();
        Popup popup = Open("PopupADS", "gemCount", 3);
        ShowAds(popup);
        Assert.True(Blocked);
        Until(() => !ServerManager.instance.cWaitingServer, 14f);
        Assert.False(Blocked);
        AssertMessage("ads_failed");
        Assert.Same(popup, PopupManager.instance.LastPopup);
        Assert.Equal(0, Shows);
    }
}
