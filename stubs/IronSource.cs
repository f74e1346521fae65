// Stand-in for the ironSource ad SDK: a plain ad stand-in that shows no ad. Loading makes an
// interstitial ready; showing one raises its events at once, inside the call, in the SDK's order.
using System;
using System.Reflection;

namespace IronSourceJSON
{
    public static class Json
    {
    }
}

public static class IronSourceAdUnits
{
    public static string REWARDED_VIDEO = "rewardedVideo";
    public static string INTERSTITIAL = "interstitial";
}

public class IronSourceError
{
}

public class IronSourcePlacement
{
}

public static class IronSourceEvents
{
    public static Action onInterstitialAdReadyEvent;
    public static Action<IronSourceError> onInterstitialAdLoadFailedEvent;
    public static Action onInterstitialAdShowSucceededEvent;
    public static Action<IronSourceError> onInterstitialAdShowFailedEvent;
    public static Action onInterstitialAdClickedEvent;
    public static Action onInterstitialAdOpenedEvent;
    public static Action onInterstitialAdClosedEvent;

    public static Action onRewardedVideoAdOpenedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action onRewardedVideoAdStartedEvent;
    public static Action onRewardedVideoAdEndedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

public class IronSource
{
    public static IronSource Agent = new IronSource();

    bool interstitialReady;
    bool rewardedVideo;

    /// <summary>
    /// A new run of the player: no ad loaded, no handler attached.
    /// </summary>
    internal static void Reset()
    {
        Agent = new IronSource();
        foreach (FieldInfo field in typeof(IronSourceEvents).GetFields())
        {
            field.SetValue(null, null);
        }
    }

    public void init(string appKey, params string[] adUnits)
    {
        rewardedVideo = Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0;
    }

    public void validateIntegration()
    {
    }

    public void loadInterstitial()
    {
        interstitialReady = true;
        IronSourceEvents.onInterstitialAdReadyEvent?.Invoke();
    }

    public bool isInterstitialReady()
    {
        return interstitialReady;
    }

    public void showInterstitial()
    {
        interstitialReady = false;
        IronSourceEvents.onInterstitialAdOpenedEvent?.Invoke();
        IronSourceEvents.onInterstitialAdShowSucceededEvent?.Invoke();
        IronSourceEvents.onInterstitialAdClosedEvent?.Invoke();
    }

    public bool isRewardedVideoAvailable()
    {
        return rewardedVideo;
    }

    public void showRewardedVideo()
    {
        IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdStartedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
    }

    public void onApplicationPause(bool isPaused)
    {
    }
}
