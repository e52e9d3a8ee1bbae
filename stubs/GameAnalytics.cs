// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): no analytics server here, so each call
// is recorded in Events and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }
    public enum GAAdAction { Clicked, RewardReceived }
    public enum GAAdType { RewardedVideo, Interstitial }

    public class Settings
    {
        public string NewVersion;
    }

    public static class GameAnalytics
    {
        public static readonly List<string> Events = new List<string>();

        public static Settings SettingsGA { get; } = new Settings();

        static void Record(string e)
        {
            Events.Add(e);
            Debug.Log("[GameAnalytics] " + e);
        }

        public static void Initialize() => Record("Initialize " + SettingsGA.NewVersion);
        public static void StartSession() => Record("StartSession " + SettingsGA.NewVersion);
        public static void EndSession() => Record("EndSession");
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) => Record("Progression " + status + " " + progression01);
        public static void NewAdEvent(GAAdAction adAction, GAAdType adType, string adSdkName, string adPlacement) =>
            Record("Ad " + adAction + " " + adType + " " + adSdkName + " " + adPlacement);
    }
}
