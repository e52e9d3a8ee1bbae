// Stand-in for the publisher's SDK (Garvotro.GameLogic and GarvotroAnalyticsManager): the
// singleton base, the A/B group numbers, PlayerPrefs helpers and hashing; the server calls and
// analytics are recorded and logged, as no server is here.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Garvotro.GameLogic
{
    /// <summary>Instance is the scene's one, or a new one on a new GameObject.</summary>
    public class JPSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null) instance = FindObjectOfType<T>();
                if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return instance;
            }
        }
    }

    public static class GarvotroConstants
    {
        public const int A_GROUP = 1, B_GROUP = 2, C_GROUP = 3, D_GROUP = 4, E_GROUP = 5;
    }

    public static class GarvotroUtils
    {
        public static readonly List<string> SentGroups = new List<string>();

        public static int GetPlayerPrefsIntByKey(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SavePlayerPrefsIntByKeyValue(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static string GetPlayerPrefsStringByKey(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
        public static void SavePlayerPrefsStringByKeyValue(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetDeviceId() => SystemInfo.deviceUniqueIdentifier;

        public static void SendGroup2Server(string group)
        {
            SentGroups.Add(group);
            Debug.Log("[Garvotro] group sent: " + group);
        }

        /// <summary>True the first time a key is asked about, false after.</summary>
        public static bool IfFirstCheckPlayerPrefs(string key)
        {
            if (PlayerPrefs.HasKey(key)) return false;
            PlayerPrefs.SetInt(key, 1);
            return true;
        }
    }

    public static class OrangeUtilsTools
    {
        public static string GenerateRandomNumber(int length)
        {
            var digits = new StringBuilder();
            for (int i = 0; i < length; i++) digits.Append(UnityEngine.Random.Range(0, 10));
            return digits.ToString();
        }

        /// <summary>A 64-bit FNV-1a hash of the UTF-8 text: the same on every run and machine.</summary>
        public static ulong StringToHashValue(string text)
        {
            ulong hash = 14695981039346656037UL;
            foreach (var b in Encoding.UTF8.GetBytes(text))
            {
                hash ^= b;
                hash *= 1099511628211UL;
            }
            return hash;
        }
    }
}

public class GarvotroAnalyticsManager : Garvotro.GameLogic.JPSingletonMonoBehaviour<GarvotroAnalyticsManager>
{
    public static readonly List<string> Events = new List<string>();

    void Record(string e)
    {
        Events.Add(e);
        Debug.Log("[GarvotroAnalytics] " + e);
    }

    public void Init() => Record("Init");
    public void LogEventByGarvotro(string category, string action, string label, string value = "") => Record(category + " " + action + " " + label + " " + value);
    public void LogEventToken(string token) => Record("token " + token);
}
