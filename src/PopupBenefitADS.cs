/*
 * Popup that plays a reward ad of a kind named in its metadata: Init parses benefitType, and
 * ShowAds picks a path from connectivity and the server's ad-watchability state. Offline and
 * cannot states open a message whose callback closes the last popup, while can plays the ad at
 * once. The unknown state starts a server wait, asks the server to check, and sets checkingAds;
 * onCheckAd and errorCheckAd act only while that flag is set and clear it.
 */
using System;
using UnityEngine;
using TMPro;

public class PopupBenefitADS : PopupNormal
{
    private bool checkingAds;
    /// <summary>
    /// None until Init parses the metadata; ShowAdsNow passes it to the ad manager.
    /// </summary>
    private EnumClass.BenefitAdsType benefitType = EnumClass.BenefitAdsType.None;
    
    public override bool Init(Metadata metadata)
    {
        if (!base.Init(metadata)) {
            return false;
        }

        // Enum.Parse maps the benefitType text to the enum by name, so "gem" gives
        // BenefitAdsType.gem; a name outside the enum makes Enum.Parse throw.
        benefitType = (EnumClass.BenefitAdsType)Enum.Parse(typeof(EnumClass.BenefitAdsType), 
                        metadata["benefitType"].ToString());
        return true;
    }
    
    public void ShowAds()
    {
        // An uninitialized server or no reachability counts as offline, tested before the ad
        // state.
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
            // Marks the check as pending so only the next handler call acts.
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

        
        // Plays the ad of the kind Init parsed, then closes the last popup.
        Singleton<AdManager>.instance.ShowAd(benefitType);
        Singleton<PopupManager>.instance.CloseLastPopup();
    }  
}
