/*
 * Singleton front for ads and analytics: Init starts the analytics manager, interstitial and
 * impression calls log "Ad" events through it, and reward ads go through SDK.Instance.Video with
 * game time paused.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityGame.Utility;

public class GarvotroManager : Garvotro.GameLogic.JPSingletonMonoBehaviour<GarvotroManager>
{
    #region Init Garvotro

    public void Init()
    {
        GarvotroAnalyticsManager.Instance.Init();
    }

    #endregion

    #region Show Ads

    public void PlayInterstitialAd(string adType, string adsKey, Action callback = null)
    {
        // For levels 0 and 1 no event is logged, but the callback still runs, so callers continue
        // the same way at every level.
        if (Singleton<GameController>.Instance.GetLevel() < 2)
        {
            callback?.Invoke();
            return;
        }

        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Ad", adType, adsKey, "");

        callback?.Invoke();
    }

    public void PlayRewardAd(string adsKey, Action completed)
    {
        Debug.Log($"PlayRewardAd");
        // The game pauses while the video plays; both callback branches resume it, as does a video
        // that does not start, and only a true first argument runs completed.
        TimeScaler.Pause();
        if (!SDK.Instance.Video(AReward.ADStructure((success, operValue) =>
        {
            if (success)
            {
                completed.Invoke();
                TimeScaler.Resume();
            }
            else
            {
                TimeScaler.Resume();
            }
        }, AReward.ADtype.Vides, 0)))
        {
            TimeScaler.Resume();
        }
    }

    #endregion

    #region LogEvent of Garvotro

    /// <summary>
    /// Logs the same four-argument event as interstitials, with the action fixed to "impression"
    /// and an empty last argument.
    /// </summary>
    public void ImpressionLogEventByGarvotro(string adsKey)
    {
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Ad", "impression", adsKey, "");
    }

    #endregion
}
