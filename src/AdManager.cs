/*
 * Shows a rewarded video from one of three ad networks and asks the game server to grant the
 * requested benefit when the view completes. Start configures each network once. ShowAd stores the
 * benefit type, picks at random among the networks with a ready ad, pauses the background music
 * and starts a coroutine that waits for that network and plays the ad. Each network's finish
 * callback calls ServerManager.PlayAd only for a completed view, then AdFinished resumes the music
 * and resets the stored benefit to None.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : Singleton<AdManager>
{
    /// <summary>
    /// 광고 종류 
    /// </summary>
    public enum EnumAdType
    {
        unity,
        adcolony,
        vungle,
        none
    }

    /// <summary>
    /// Per-platform IDs from the Inspector; only the Android AdColony pair is copied into the
    /// working fields below.
    /// </summary>
    [SerializeField] private string adcolonyIOS_AppId = string.Empty;
    [SerializeField] private string adcolonyIOS_ZoneId = string.Empty;
    [SerializeField] private string adcolonyAndroid_AppId = string.Empty;
    [SerializeField] private string adcolonyAndroid_ZoneId = string.Empty;

    /// <summary>
    /// Working AdColony IDs; the zone ID is used by every availability check and every show call.
    /// </summary>
    private string adcolonyAppID = string.Empty;
    private string adcolonyZoneID = string.Empty;

    [SerializeField] private string vungleIOS_AppId = string.Empty;
    [SerializeField] private string vungleAndroid_AppId = string.Empty;

    /// <summary>
    /// Network chosen by the last CheckAdType; it is none when no network had an ad ready.
    /// </summary>
    private EnumAdType currentAdsType_ = EnumAdType.none;
    public EnumAdType CurrentAdsType
    {
        get { return this.currentAdsType_; }
        set { this.currentAdsType_ = value; }
    }

    /// <summary>
    /// Vungle play options, built once in InitAd and passed to every Vungle play.
    /// </summary>
    private Dictionary<string, object> vungleAdOptions;

    /// <summary>
    /// Benefit requested by the current ShowAd. The finish callbacks read it, so it has to stay set
    /// until AdFinished resets it; a second ShowAd before then replaces it.
    /// </summary>
    private EnumClass.BenefitAdsType benefitType = EnumClass.BenefitAdsType.None;

    //광고 등록
    private void Start()
    {
        InitAd();
    }

    #region 광고
    /// <summary>
    /// 광고 초기 셋팅
    /// </summary>
    private void InitAd()
    {
        //유니티 광고 초기화
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);

        //AdColony 초기화
        this.adcolonyAppID = this.adcolonyAndroid_AppId;
        this.adcolonyZoneID = this.adcolonyAndroid_ZoneId;

        // Configures AdColony and hooks its callbacks; the finish callback decides whether the
        // benefit is granted.
        AdColony.Configure("1.0f", adcolonyAppID, adcolonyZoneID);
        AdColony.OnVideoStarted = OnAdcolonyAdStarted;
        AdColony.OnVideoFinished = OnAdcolonyAdFinished;

        //Vungle 초기화
        Vungle.init(this.vungleAndroid_AppId, this.vungleIOS_AppId, string.Empty);

        // The Vungle events are subscribed with +=, so each finish event raised reaches
        // OnVungleAdFinished.
        Vungle.adPlayableEvent += OnVungleAdPlayable;
        Vungle.onAdStartedEvent += OnVungleAdStarted;
        Vungle.onAdFinishedEvent += OnVungleAdFinished;

        if (vungleAdOptions == null)
        {
            vungleAdOptions = new Dictionary<string, object>();
            vungleAdOptions["incentivized"] = true;
            vungleAdOptions["orientation"] = true;
        }
    }

    /// <summary>
    /// 광고 보여주기
    /// </summary>
    public void ShowAd(EnumClass.BenefitAdsType type)
    {
        Debug.Log(type);
        benefitType = type;

        // When no network is ready, nothing plays and the music keeps running, but the benefit
        // type stays as set.
        bool isAdCheck = CheckAdType();
        if (!isAdCheck)
            return;
        else
            SoundManager.Manager.PauseBGM();

        switch (CurrentAdsType)
        {
            case EnumAdType.unity:
                StartCoroutine(ShowUnityAdsWhenReady());
                break;
            case EnumAdType.adcolony:
                StartCoroutine(ShowAdColonyWhenReady());
                break;
            case EnumAdType.vungle:
                StartCoroutine(ShowVungleWhedReady());
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 광고 타입 체크
    /// </summary>
    private bool CheckAdType()
    {
        List<EnumAdType> adTypesList = new List<EnumAdType>();

        //유니티 광고
        if (Advertisement.IsReady())
        {
            adTypesList.Add(EnumAdType.unity);
        }

        //AdColony 광고
        if (AdColony.IsVideoAvailable(adcolonyZoneID))
        {
            adTypesList.Add(EnumAdType.adcolony);
        }

        //Vungle 광고
        if (Vungle.isAdvertAvailable())
        {
            adTypesList.Add(EnumAdType.vungle);
        }

        if (adTypesList.Count == 0)
        {
            CurrentAdsType = EnumAdType.none;
            return false;
        }
        else
        {
            // Random.Range with int bounds excludes the upper bound, so with two ready networks
            // index is 0 or 1, each equally likely.
            int index = Random.Range(0, adTypesList.Count);
            CurrentAdsType = adTypesList[index];
            return true;
        }
    }

    /// <summary>
    /// 유니티 광고 영상 뜰때까지 대기
    /// </summary>
    private IEnumerator ShowUnityAdsWhenReady()
    {
        // Polls once per frame with no time limit until Unity Ads is ready, then shows an ad with
        // the result callback attached.
        while (!Advertisement.IsReady())
        {
            yield return null;
        }

        ShowOptions opt = new ShowOptions();
        opt.resultCallback = UnityAdsResultCallback;
        Advertisement.Show(null, opt);
    }

    /// <summary>
    /// 유니티 결과 콜백
    /// </summary>
    /// <param name="showResult"></param>
    private void UnityAdsResultCallback(ShowResult showResult)
    {
        switch (showResult)
        {
            // Failed and Skipped grant nothing and only Finished calls PlayAd; AdFinished runs
            // after every result.
            case ShowResult.Failed:
                break;
            case ShowResult.Skipped:
                break;
            case ShowResult.Finished:
                ServerManager.Manager.PlayAd(benefitType);
                break;
            default:
                break;
        }

        this.AdFinished();
    }

    /// <summary>
    /// AdColony 광고 영상 뜰때까지 대기(최대 5초)
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowAdColonyWhenReady()
    {
        //최대 5초까지만 대기
        float stopTime = Time.time + 5f;

        // Time.time + 5 marks the deadline: a wait started at 12.0 gives up after 17.0.
        while (!AdColony.IsVideoAvailable(adcolonyZoneID) && Time.time < stopTime)
        {
            yield return null;
        }

        // Rechecks after the loop, since the loop also ends on timeout; if no video is available,
        // nothing is shown.
        if (AdColony.IsVideoAvailable(adcolonyZoneID))
        {
            AdColony.ShowVideoAd(adcolonyZoneID);
        }
    }

    /// <summary>
    /// AdColony 광고 시작시 콜백
    /// </summary>
    private void OnAdcolonyAdStarted()
    {
    }

    /// <summary>
    /// AdColony 광고 종료시 콜백
    /// </summary>
    /// <param name="ad_shown"></param>
    private void OnAdcolonyAdFinished(bool ad_shown)
    {
        // When ad_shown is false, nothing is granted, but the music and the benefit state are
        // still reset.
        if (ad_shown)
        {
            ServerManager.Manager.PlayAd(benefitType);
        }

        this.AdFinished();
    }

    /// <summary>
    /// Vungle 광고 영상 뜰때까지 대기(최대 5초)
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowVungleWhedReady()
    {
        //최대 5초까지만 대기
        float stopTime = Time.time + 5f;

        while (!Vungle.isAdvertAvailable() && Time.time < stopTime)
        {
            yield return null;
        }

        if (Vungle.isAdvertAvailable())
        {
            Vungle.playAdWithOptions(vungleAdOptions);
        }
    }

    /// <summary>
    /// 버전글 생명주기
    /// </summary>
    /// <param name="pauseStatus"></param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Passes the app's pause and resume on to the Vungle SDK.
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }

    /// <summary>
    /// Vungle 광고 viewable status updates 할때 콜백
    /// </summary>
    /// <param name="playable"></param>
    private void OnVungleAdPlayable(bool playable)
    {
    }

    /// <summary>
    /// Vungle 광고 시작시 콜백
    /// </summary>
    private void OnVungleAdStarted()
    {
    }

    /// <summary>
    /// Vungle 광고 종료시 콜백
    /// </summary>
    /// <param name="args"></param>
    private void OnVungleAdFinished(AdFinishedEventArgs args)
    {
        // A call-to-action click or a completed view grants the benefit; the else-if keeps it to
        // one PlayAd per finished ad.
        if (args.WasCallToActionClicked)
        {
            ServerManager.Manager.PlayAd(benefitType);
        }
        else if (args.IsCompletedView)
        {
            ServerManager.Manager.PlayAd(benefitType);
        }

        this.AdFinished();
    }

    /// <summary>
    /// Shared last step of every network callback: it resumes the music paused in ShowAd and clears
    /// the stored benefit.
    /// </summary>
    private void AdFinished()
    {
        SoundManager.Manager.ResumeBGM();
        benefitType = EnumClass.BenefitAdsType.None;
    }
    #endregion
}
