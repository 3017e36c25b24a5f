/*
 * Popup that offers a gem reward ad: Init shows the gem count from metadata, and ShowAds picks a
 * path from connectivity and the server's ad-watchability state. Offline and cannot states open a
 * message whose callback closes the last popup, while can plays the ad at once. The unknown state
 * starts a server wait, asks the server to check, and sets checkingAds; onCheckAd and errorCheckAd
 * act only while that flag is set and clear it.
 */
using UnityEngine;
using TMPro;

public class PopupADS : PopupNormal
{
    [SerializeField] protected TextMeshProUGUI gemCount_;
    
    /// <summary>
    /// Set only between the CheckAd request and the first handler call, so a repeated or late reply
    /// does nothing.
    /// </summary>
    private bool checkingAds;
    
    
    public override bool Init(Metadata metadata)
    {
        // Stops if the base rejects a null metadata, so metadata is non-null below.
        if (!base.Init(metadata)) {
            return false;
        }
        
        if (gemCount_ != null) {
            gemCount_.text = metadata["gemCount"].ToString();
        }
        
        return true;
    }
    
    public void ShowAds()
    {
        // An uninitialized server or no reachability counts as offline, tested before the ad state
        // so this message takes precedence.
        if(false == Singleton<ServerManager>.instance.Initialized() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            Singleton<PopupManager>.instance.OpenMessage(Singleton<DataManager>.instance.GetVaule("alert_offline"), () => {
                Singleton<PopupManager>.instance.CloseLastPopup();
            });
        }
        else if(Singleton<ServerManager>.instance.cWatchableAds == EnumClass.AdsWatchable.cannot)
        {
            Singleton<PopupManager>.instance.OpenMessage(Singleton<DataManager>.instance.GetVaule("ads_failed"), () => {
                Singleton<PopupManager>.instance.CloseLastPopup();
            });
        }
        else if(Singleton<ServerManager>.instance.cWatchableAds == EnumClass.AdsWatchable.unknown)
        {
            Singleton<ServerManager>.instance.StartWaitingServer(15f);
            Singleton<ServerManager>.instance.CheckAd();
            checkingAds = true;
        }
        else if(Singleton<ServerManager>.instance.cWatchableAds == EnumClass.AdsWatchable.can)
        {
            ShowAdsNow();
        }
    }
    
    public void onCheckAd()
    {
        if (checkingAds) {
            // Ends the wait started in ShowAds before the ad plays.
            Singleton<ServerManager>.instance.EndWaitingServer();
            ShowAdsNow();
            checkingAds = false;
        }
    }
    
    public void errorCheckAd(object data)
    {
        if(checkingAds) {
            // Ends the wait passing the ads_failed text, and shows no ad.
            Singleton<ServerManager>.instance.EndWaitingServer(
                Singleton<DataManager>.instance.GetVaule("ads_failed"), string.Empty,
                null, null
            );
            
            checkingAds = false;
        }
    }
    
    private void ShowAdsNow()
    {
        int nLastAdsCnt = 0;
        var foundItem = Server.System.inst.cashItems.Find(obj => 
            obj.dataId == EnumClass.PurchaseGemRequest.gem_ad.ToString());
        
        if(foundItem != null) 
        { nLastAdsCnt = foundItem.count;
        }

        
        // Plays the gem ad, then closes the last popup.
        Singleton<AdManager>.instance.ShowAd(EnumClass.BenefitAdsType.gem);
        Singleton<PopupManager>.instance.CloseLastPopup();
    }  
}
