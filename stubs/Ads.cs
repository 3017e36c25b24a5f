// Stands in for the rewarded-ad plug-ins: Unity Ads 2.x (UnityEngine.Advertisements), AdColony 2.x and
// Vungle (app-id API). No network and nothing paid: an ad is ready only once the host or a test makes one
// ready (MakeReady, with the outcome its viewer will reach); showing it uses it up and hands the
// plug-in's callbacks that outcome. MakeReady, showCount and Vungle.paused are stand-in only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool initialized_;
        private static Queue<ShowResult> ready_ = new Queue<ShowResult>();
        public static int showCount { get; private set; }

        static Advertisement()
        {
            EngineHost.onReset += () => { initialized_ = false; ready_.Clear(); showCount = 0; };
        }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized_ = true;
            Debug.Log("Unity Ads: initialized " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static void MakeReady(ShowResult outcome = ShowResult.Finished)
        {
            ready_.Enqueue(outcome);
        }

        public static bool IsReady()
        {
            return initialized_ && ready_.Count > 0;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady())
            {
                result = ready_.Dequeue();
                showCount++;
            }
            // The callback runs inside Show, before it returns; the real Unity Ads reports the
            // result only after the ad closes.
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(result);
            }
        }
    }
}

public static class AdColony
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate(bool ad_shown);

    public static VideoStartedDelegate OnVideoStarted;
    public static VideoFinishedDelegate OnVideoFinished;

    private static List<string> zones_ = new List<string>();
    private static Queue<bool> ready_ = new Queue<bool>();
    public static int showCount { get; private set; }

    static AdColony()
    {
        EngineHost.onReset += () =>
        {
            OnVideoStarted = null;
            OnVideoFinished = null;
            zones_.Clear();
            ready_.Clear();
            showCount = 0;
        };
    }

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        zones_.AddRange(zoneIds);
        Debug.Log("AdColony: configured " + appId + " zones " + string.Join(",", zoneIds));
    }

    // shown: whether the viewer watches it through.
    public static void MakeReady(bool shown = true)
    {
        ready_.Enqueue(shown);
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return zones_.Contains(zoneId) && ready_.Count > 0;
    }

    public static bool ShowVideoAd(string zoneId)
    {
        if (!IsVideoAvailable(zoneId))
        {
            return false;
        }
        bool shown = ready_.Dequeue();
        showCount++;
        // Both callbacks fire back to back inside ShowVideoAd; the real AdColony fires them as
        // playback starts and ends.
        if (OnVideoStarted != null) OnVideoStarted();
        if (OnVideoFinished != null) OnVideoFinished(shown);
        return true;
    }
}

public class AdFinishedEventArgs : EventArgs
{
    public bool WasCallToActionClicked { get; internal set; }
    public bool IsCompletedView { get; internal set; }
}

public static class Vungle
{
    public static event Action<bool> adPlayableEvent;
    public static event Action onAdStartedEvent;
    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    private static string appId_;
    private static Queue<AdFinishedEventArgs> ready_ = new Queue<AdFinishedEventArgs>();
    public static int showCount { get; private set; }
    public static bool paused { get; private set; }

    static Vungle()
    {
        EngineHost.onReset += () =>
        {
            adPlayableEvent = null;
            onAdStartedEvent = null;
            onAdFinishedEvent = null;
            appId_ = null;
            ready_.Clear();
            showCount = 0;
            paused = false;
        };
    }

    public static void init(string androidAppId, string iosAppId, string windowsAppId)
    {
        // Every platform but iPhone gets the Android id and windowsAppId is ignored; the real
        // plug-in uses the Windows id on Windows.
        appId_ = Application.platform == RuntimePlatform.IPhonePlayer ? iosAppId : androidAppId;
        Debug.Log("Vungle: initialized " + appId_);
    }

    public static void MakeReady(bool completedView = true, bool callToActionClicked = false)
    {
        ready_.Enqueue(new AdFinishedEventArgs { IsCompletedView = completedView, WasCallToActionClicked = callToActionClicked });
        if (adPlayableEvent != null) adPlayableEvent(isAdvertAvailable());
    }

    public static bool isAdvertAvailable()
    {
        return appId_ != null && !paused && ready_.Count > 0;
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        if (!isAdvertAvailable())
        {
            return;
        }
        AdFinishedEventArgs args = ready_.Dequeue();
        showCount++;
        // Start and finish events fire at once inside playAdWithOptions; the real plug-in sends
        // them as playback starts and ends.
        if (onAdStartedEvent != null) onAdStartedEvent();
        if (onAdFinishedEvent != null) onAdFinishedEvent(args);
        if (adPlayableEvent != null) adPlayableEvent(isAdvertAvailable());
    }

    public static void onPause()
    {
        paused = true;
    }

    public static void onResume()
    {
        paused = false;
    }
}
