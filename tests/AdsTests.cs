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

    // Shows an ad and waits until the server has counted `gems` gems in all.
    static void Watch(int gems)
    {
        AdManager.instance.ShowAd(EnumClass.BenefitAdsType.gem);
        Assert.False(SoundManager.instance.IsBGMPaused);
        Until(() => GameServer.PlayerValue("gem") == gems);
    }

    static Popup Open(string name, string key, object value)
    {
        Metadata metadata = new Metadata();
        metadata.Add(key, value);
        return PopupManager.instance.Open(name, metadata);
    }

    static void ShowAds(Popup popup) => popup.SendMessage("ShowAds");

    static void AssertMessage(string key)
    {
        Popup last = PopupManager.instance.LastPopup;
        Assert.IsType<PopupMessage>(last);
        Assert.Equal(DataManager.instance.GetVaule(key), last.GetComponentInChildren<TextMeshProUGUI>().text);
    }

    [Fact]
    public void ShowAdCreditsOnlyAdsWatchedToTheEndOnEachNetwork()
    {
        LoggedIn();
        bool pausedDuringAd = false;
        Vungle.onAdStartedEvent += () => pausedDuringAd = SoundManager.instance.IsBGMPaused;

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
        Assert.False(SoundManager.instance.IsBGMPaused);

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
        EngineHost.Run(0.5f);
        Assert.Equal(4, GameServer.PlayerValue("gem"));
    }

    [Fact]
    public void NoReadyAdShowsNothingAndPausingTheAppPausesVungle()
    {
        LoggedIn();
        AdManager.instance.ShowAd(EnumClass.BenefitAdsType.gem);
        EngineHost.Run(1f);
        Assert.Equal(0, Shows);
        Assert.Equal(AdManager.EnumAdType.none, AdManager.instance.CurrentAdsType);
        Assert.False(SoundManager.instance.IsBGMPaused);

        EngineHost.Pause(true);
        Assert.True(Vungle.paused);
        EngineHost.Pause(false);
        Assert.False(Vungle.paused);
    }

    [Fact]
    public void AdPopupsAskTheServerFirstThenShowTheAdAndClose()
    {
        LoggedIn();
        Popup popup = Open("PopupADS", "gemCount", 3);
        Assert.Equal("3", popup.GetComponentInChildren<TextMeshProUGUI>().text);

        // Unknown: wait on the server's check, then show the ad and close.
        Advertisement.MakeReady();
        ShowAds(popup);
        Assert.True(ServerManager.instance.cWaitingServer);
        Until(() => popup == null && GameServer.PlayerValue("gem") == 1, 14f);
        Assert.False(ServerManager.instance.cWaitingServer);
        Until(() => Server.System.inst.cashItems.Exists(c => c.dataId == "gem_ad" && c.count == 1));

        // Can: the benefit popup shows its own benefit's ad at once.
        Assert.Equal(EnumClass.AdsWatchable.can, ServerManager.instance.cWatchableAds);
        popup = Open("PopupBenefitADS", "benefitType", "heart");
        AdColony.MakeReady();
        ShowAds(popup);
        Assert.Null(PopupManager.instance.LastPopup);
        Assert.Equal(1, AdColony.showCount);
        Until(() => GameServer.PlayerValue("heart") == 1);
        Assert.Equal(1, GameServer.PlayerValue("gem"));
    }

    [Fact]
    public void AdPopupsRefuseOfflineBeforeLoginWhenNotAllowedAndOnAFailedCheck()
    {
        World.Start();
        ShowAds(Open("PopupBenefitADS", "benefitType", "gem"));
        AssertMessage("alert_offline");
        Until(() => ServerManager.instance.Initialized());
        Application.internetReachability = NetworkReachability.NotReachable;
        ShowAds(Open("PopupADS", "gemCount", 1));
        AssertMessage("alert_offline");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        ParseServer.failing.Add("checkAd");
        Popup popup = Open("PopupADS", "gemCount", 1);
        ShowAds(popup);
        Until(() => !ServerManager.instance.cWaitingServer, 14f);
        AssertMessage("ads_failed");
        Assert.True(popup != null);

        // The server allows no more ads today.
        ParseServer.failing.Clear();
        GameServer.dailyAdLimit = 0;
        ShowAds(popup);
        Until(() => ServerManager.instance.cWatchableAds == EnumClass.AdsWatchable.cannot);
        popup = Open("PopupBenefitADS", "benefitType", "heart");
        ShowAds(popup);
        AssertMessage("ads_failed");
        Assert.Equal(0, Shows);
    }
}
