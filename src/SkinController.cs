/*
 * Manages skin ownership and the reward queue. skinAwards lists skins still to be earned, its head
 * is the skin in progress, and currentSkinProgression grows by a fixed share per
 * IncreaseSkinProgress call. Start loads or seeds that queue from the saved game data, hooks
 * unlock and level-load events, and shows the pop-up image for the skin in progress. Completing or
 * refusing a skin resets progress and moves to the next locked skin in the queue. Random skins can
 * also be unlocked for coins or a rewarded ad, each random award raising the coin price.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvotro.GameLogic;
using UnityEngine.Events;
using DG.Tweening;
using GameAnalyticsSDK;

public class SkinController : Singleton<SkinController>
{
    [System.Serializable]
    public struct SkinPopUpImage
    {
        public SkinType skinType;
        public Image skinImage;
    }

    [System.Serializable]
    public struct SkinProgression
    {
        public SkinType type;
        public Image transparentBackground;
        public Image fillImage;
    }

    GameController gameController;
    GameData gameData;
    public UnityEvent<SkinType> OnSkinChange;
    public SkinType currentSkin;
    public float currentSkinProgression;
    public SkinType currentSkinOnProgress;
    public List<SkinType> skinAwards;
    public UnityEvent allSkinsUnlocked;
    public int skinRewardLevelCount = 5;

    [HideInInspector]
    public SkinProgression currentSkinOnProgressStruct;
    public SkinPopUpImage[] skinPopUpImages;
    public SkinProgression[] skinProgression;
    Dictionary<SkinType, Image> popUpDic;
    Dictionary<SkinType, GameObject[]> skinProgressionDic;

    protected override void Awake()
    {
        base.Awake();

        OnSkinChange = new UnityEvent<SkinType>();
        allSkinsUnlocked = new UnityEvent();
        popUpDic = new Dictionary<SkinType, Image>();
        skinProgressionDic = new Dictionary<SkinType, GameObject[]>();

        // A skin type listed twice in either inspector array makes Dictionary.Add throw here or
        // below.
        foreach (var item in skinProgression)
        {
            GameObject[] bgModel = new GameObject[2];
            skinProgressionDic.Add(item.type, bgModel);
        }

        foreach (var popUpImageVar in skinPopUpImages)
        {
            popUpDic.Add(popUpImageVar.skinType, popUpImageVar.skinImage);
        }
    }

    public void IncreaseSkinProgress()
    {
        // With skinRewardLevelCount 5 each call adds 0.2, so five calls bring progress to about 1;
        // the value is mirrored into the saved data at once.
        float eachLevelReward = 1f / skinRewardLevelCount;
        currentSkinProgression += eachLevelReward;
        gameData.currentSkinProgression = currentSkinProgression;
    }
    // Start is called before the first frame update
    void Start()
    {
        gameController = Singleton<GameController>.Request();
        gameData = gameController.GetGameData();

        // An unlock from any source drops that skin from the queue; if it was the one in progress,
        // the queue advances.
        gameController.onSkinUnlocked.AddListener((SkinType skinType) =>
        {
            skinAwards.Remove(skinType);
            if (currentSkinOnProgress == skinType) SkinProgressionComplete();
        });

        // A fresh save, or a saved queue still as long as the inspector one, sets two levels per
        // reward, so each level adds 0.5.
        if (gameData.skinAwards == null || gameData.skinAwards.Count == skinAwards.Count) skinRewardLevelCount = 2;

        if (gameData.skinAwards == null) //First Game
        {
            // In both branches the saved data and this component end up holding the same list
            // instance, so later removals from skinAwards also change the saved queue.
            gameData.skinAwards = skinAwards;
            currentSkinOnProgress = skinAwards[0];

            gameData.currentSkinOnProgress = currentSkinOnProgress;
        }
        else
        {
            skinAwards = gameData.skinAwards;
            if (skinAwards.Count > 0)
            {
                currentSkinOnProgress = skinAwards[0];

                // popUpDic throws KeyNotFoundException if the head skin has no pop-up image entry.
                popUpDic[currentSkinOnProgress].gameObject.SetActive(true);
            }

            if (gameData.allSkinsUnlocked || skinAwards.Count == 0) allSkinsUnlocked.Invoke();
        }

        currentSkinProgression = gameController.GetGameData().currentSkinProgression;

        currentSkin = gameController.GetSkin();

        // After every level load the current skin is reapplied, which rehighlights its button, and
        // the pop-up for the skin in progress is shown until all skins are unlocked.
        Singleton<LevelController>.Instance.onLevelLoaded.AddListener(() =>
        {
            ChangeSkin(currentSkin);

            if (!gameData.allSkinsUnlocked) OpenPopUpImage(currentSkinOnProgress);
        });

        GetSkinProgressionStruct();
    }

    /// <summary>
    /// Hides every pop-up image, then shows the one for type, so at most one is visible.
    /// </summary>
    public void OpenPopUpImage(SkinType type)
    {
        foreach (var item in skinPopUpImages)
        {
            item.skinImage.gameObject.SetActive(false);
        }

        popUpDic[type].gameObject.SetActive(true);
    }

    public float GetSkinProgression()
    {
        return currentSkinProgression;
    }

    public void SkinProgressionComplete()
    {
        // Empty queue: records that all skins are unlocked and returns without touching progress.
        if (skinAwards.Count == 0)
        {
            gameData.allSkinsUnlocked = true;
            allSkinsUnlocked.Invoke();
            Debug.Log("Player has unlocked every possible skin.");

            return;
        }

        // From here later rewards take their level count from the online parameter instead of the
        // starting 2.
        skinRewardLevelCount = StaticOnlineParams.online_SkinRewardLevelCount;

        currentSkinProgression = 0;
        gameData.currentSkinProgression = 0;

        gameData.currentSkinOnProgress = SkinType.Default;

        // The head is read without being removed; a locked head stays queued until the unlock
        // listener in Start removes it.
        currentSkinOnProgress = skinAwards[0];

        OpenPopUpImage(currentSkinOnProgress);

        if (gameData.unlockedSkins == null) gameData = gameController.GetGameData();

        // Skips awards the player already owns by dropping them from the queue and recursing on
        // the next one; an emptied queue marks every skin unlocked.
        if (currentSkinOnProgress == SkinType.Default || gameData.unlockedSkins[currentSkinOnProgress])
        {
            skinAwards.RemoveAt(0);
            SkinProgressionComplete();
        }

        // Also reached as each recursive call returns, so the reset and struct lookup can run more
        // than once with the same outcome.
        Singleton<UIController>.Instance.skinProgression = 0;
        GetSkinProgressionStruct();
    }

    public void RefusedSkin()
    {
        // Drops the skin in progress without unlocking it, then advances to the next one.
        skinAwards.Remove(currentSkinOnProgress);
        SkinProgressionComplete();
    }

    /// <summary>
    /// Linear search over the inspector array; when no entry matches the skin in progress, the
    /// previous struct value is kept.
    /// </summary>
    void GetSkinProgressionStruct()
    {
        foreach (var item in skinProgression)
        {
            if (item.type == currentSkinOnProgress)
            {
                currentSkinOnProgressStruct = item;
                return;
            }
        }
    }

    /// <summary>
    /// Raises OnSkinChange before saving through the game controller, so listening SkinButtons
    /// update their highlight first.
    /// </summary>
    public void ChangeSkin(SkinType skinToChange)
    {
        currentSkin = skinToChange;

        OnSkinChange.Invoke(currentSkin);

        gameController.ChangeSkinType(currentSkin);
    }

    public void UnlockRandomSkin()
    {
        // The award happens only when SpendMoney returns true at the current price.
        if(gameController.SpendMoney(gameController.GetGameData().skinPrice))
        {
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "click", "Coinskin", "");

            SkinAward();
        }
    }

    public void UnlockRandomSkinWithAd()
    {
        // With ads enabled the award waits for the reward callback; with ads disabled it is
        // granted at once.
        if (!gameController.adsDisabled)
        {
            // Take Ad
            GarvotroManager.Instance.PlayRewardAd("Videoskin", () =>
            {
                SkinAward();

                GameAnalytics.NewAdEvent(GAAdAction.RewardReceived, GAAdType.RewardedVideo, "SDK_NAME", "UnlockSkinWithAd");
            });

            return;
        }

        SkinAward();
    }

    public void UnlockSkinWithAd(SkinType type)
    {
        gameController.UnlockSkin(type);
    }

    void SkinAward()
    {
        // Candidates are every SkinType value the game controller reports as locked; with none,
        // Random.Range(0, 0) returns 0 and indexing the empty list throws.
        List<SkinType> skinOptions = new List<SkinType>();

        //Skins that player dont have
        foreach (SkinType item in System.Enum.GetValues(typeof(SkinType)))
        {
            if (!gameController.IsSkinUnlocked(item)) skinOptions.Add(item);
        }

        // The price rises by 100 for every random award, coin or ad, before the pick; for example
        // 500 becomes 600.
        gameController.GetGameData().skinPrice += 100;

        //Choose One
        SkinType randomSkinAward = skinOptions[Random.Range(0, skinOptions.Count)];

        gameController.UnlockSkin(randomSkinAward);
    }
}
