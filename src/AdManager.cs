/*
 * Wraps the IronSource ad SDK for interstitial and rewarded video ads and reports the outcomes to
 * Core. Setup starts the SDK, subscribes the event handlers, starts the interstitial cooldown
 * clock and asks for a first interstitial. A retry always reaches Core.PostRetry: ShowInterstitial
 * calls it at once when it skips the ad, and otherwise the interstitial close or show-failure
 * handler calls it. ShowReward clears gotReward, which only the rewarded event sets. The rewarded
 * close and show-failure handlers then pass control to Core.PostContinue, which reads that flag.
 */
using UnityEngine;
using System;
using IronSourceJSON;


public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Time of the last interstitial close, or of Setup. ShowInterstitial will not show an ad until
    /// 60 seconds have passed since this moment.
    /// </summary>
    System.DateTime startTime;


    /// <summary>
    /// Set true only by RewardedVideoAdRewardedEvent and reset by ShowReward, so it describes the
    /// current rewarded showing only.
    /// </summary>
    public bool gotReward = false;

    string APP_KEY = "YOUR_IRONSOURCE_APP_KEY";

    public void Setup()
    {
        // Only the rewarded video and interstitial units are started, and they are the two units
        // this class shows.
        IronSource.Agent.init(APP_KEY, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.INTERSTITIAL);
        IronSource.Agent.validateIntegration();
        
        // Of the interstitial handlers, only the show-failed and closed ones do any work. The rest
        // are empty.
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;

        // Starting the clock at Setup means the first interstitial can appear only 60 seconds
        // after launch.
        startTime = System.DateTime.Now;

        TryInterstitialLoad();
    }

    // Interstitial Events
    public void TryInterstitialLoad()
    {
        // Loading only when no ad is ready avoids asking for a second one over a cached ad. Core
        // also calls this every 3 seconds, which covers loads that failed, since the load-failed
        // handler does nothing.
        if(IronSource.Agent.isInterstitialReady() == false)
        {
            IronSource.Agent.loadInterstitial();
        }
    }

    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
    }

    void InterstitialAdShowSucceededEvent()
    {
    }

    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        // No close event follows a failed show, so the retry flow resumes here.
        GameVars.CoreInstance.PostRetry();
    }


    void InterstitialAdClickedEvent()
    {
    }

    void InterstitialAdClosedEvent()
    {
        // Resetting here makes the 60 second cooldown count from when the player closed the last
        // ad, not from when it was shown.
        startTime = System.DateTime.Now;

        GameVars.CoreInstance.PostRetry();
    }

    void InterstitialAdReadyEvent()
    {
    }
   
    //Invoked when the interstitial ad opened
    void InterstitialAdOpenedEvent()
    {
    }

    public bool GetRewardAvailable()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public bool GetInterstitialAvailable()
    {
        return IronSource.Agent.isInterstitialReady();
    }

    public void ShowInterstitial()
    {
        System.DateTime currentTime = System.DateTime.Now;
        // Example: an ad closed at 10:00:00 and a retry tapped at 10:00:45 give 45, which is under
        // 60, so PostRetry runs with no ad.
        double timeDifference = (currentTime - startTime).TotalSeconds;

        Debug.Log("SECONDS PASSED " + timeDifference);

        // In both skip cases the player still gets PostRetry at once, so a retry never stalls
        // waiting on an ad.
        if(GetInterstitialAvailable() == false || timeDifference < 60)
        {
            GameVars.CoreInstance.PostRetry();
        }
        else
        {
            IronSource.Agent.showInterstitial();

            // Asks for the next ad right after showing. TryInterstitialLoad does nothing if the
            // SDK still reports one ready.
            TryInterstitialLoad();
        }
    }

    public void ShowReward()
    {
        Debug.Log("-------------------------------------------------------------------IronSource::: SHOW VIDEO OPENED");
        
        // Cleared before the show so that a reward from an earlier video cannot grant this
        // continue.
        gotReward = false;

        IronSource.Agent.showRewardedVideo();
    }

    // Reward Events
    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("-------------------------------------------------------------------IronSource::: REWARD VIDEO OPENED");
    }

    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("-------------------------------------------------------------------IronSource::: REWARD VIDEO CLOSED");
        
        // PostContinue reads gotReward. The rewarded event may also arrive after this close, so
        // without it yet PostContinue waits a moment for it.
        if(gotReward)
        {
            GameVars.CoreInstance.PostContinue();
        }
        else
        {
            // Example: if the reward event lands 0.4 seconds after the close, PostContinue runs at
            // 1 second, sees gotReward true and resumes the round. If the event comes later than
            // that, the game ends.
            Tween.delayed(GameVars.CoreInstance.PostContinue, 1d);
        }
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
    }

    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("-------------------------------------------------------------------IronSource::: REWARD VIDEO STARTED");
    }

    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("-------------------------------------------------------------------IronSource::: REWARD VIDEO ENDED");
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // This handler never clears the flag. ShowReward does that before the next showing.
        gotReward = true;

        Debug.Log("-------------------------------------------------------------------IronSource::: REWARD VIDEO GIVE REWARD");
    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("-------------------------------------------------------------------IronSource::: REWARD VIDEO FAILED");

        // No close event follows a failed show; gotReward is still false, so the game ends.
        GameVars.CoreInstance.PostContinue();
    }

}
