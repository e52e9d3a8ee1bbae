/*
 * A persistent game-state singleton. Awake loads GameData, or builds fresh data, and creates the
 * lifecycle, money, level and skin events. Start can then begin the game. StartGame, CompleteGame
 * and LoseGame switch isGameStarted, while Pause and Continue are allowed only inside a started
 * game. Money, level, stage and skin state all live in gameData. Saves happen on destroy, quit,
 * app pause and stage or level changes when autoSave is on.
 */
using System;
using System.Collections.Generic;
using Garvotro.GameLogic;
using UnityEngine;
using UnityEngine.Events;

public class GameController : Singleton<GameController>
{
    // Automatically saves the game when a critical point occurs. (Level completed or level failed, etc.)
    public bool autoSave = true;
    // Game is automatically started on scene load.
    public bool autoStart = true;
    /// <summary>
    /// When this is true, CompleteGame raises its completion events at once instead of waiting for
    /// the interstitial ad's callback.
    /// </summary>
    public bool adsDisabled = false;

    public bool isGameStarted { get; private set; }
    public bool isGamePaused { get; private set; }
    public int score { get; private set; }

    protected GameData gameData;

    [HideInInspector] public UnityEvent onStart;
    [HideInInspector] public UnityEvent onComplete;
    [HideInInspector] public UnityEvent onLose;
    [HideInInspector] public UnityEvent onRestart;
    [HideInInspector] public UnityEvent onPause;
    [HideInInspector] public UnityEvent onContinue;
    [HideInInspector] public UnityEventInt onStageChanged;
    [HideInInspector] public UnityEventInt onLevelChanged;
    [HideInInspector] public UnityEvent onGameRestarted;
    [HideInInspector] public UnityEventInt onScoreChanged;
    [HideInInspector] public UnityEventInt onMoneyChanged;
    [HideInInspector] public UnityEvent<SkinType> onSkinUnlocked;
    
    public bool clearDataForOldVersions;

    public MoneyPerLevel moneyPerLevel;

    protected override void Awake()
    {
        base.Awake();

        // The events are created in Awake, so listeners must subscribe after this object's Awake
        // has run.
        onStart = new UnityEvent();
        onComplete = new UnityEvent();
        onLose = new UnityEvent();
        onRestart = new UnityEvent();        
        onSkinUnlocked = new UnityEvent<SkinType>();
        onPause = new UnityEvent();
        onContinue = new UnityEvent();
        onStageChanged = new UnityEventInt();
        onLevelChanged = new UnityEventInt();
        onGameRestarted = new UnityEvent();
        onScoreChanged = new UnityEventInt();
        onMoneyChanged = new UnityEventInt();

        gameData = SaveLoadController.LoadData();

        // After Awake, gameData is never null: missing data is replaced with fresh data.
        if (gameData == null)
        {
            MakeFreshGameData();
        }
        else
        {
            // The data is discarded only when clearDataForOldVersions is set and the saved version
            // differs from the app's. The fresh data is written only at the next SaveGame.
            if (clearDataForOldVersions && gameData.version != Application.version)
            {
                MakeFreshGameData();
            }
        }
    }
    private void MakeFreshGameData()
    {
        gameData = new GameData();
        gameData.version = Application.version;
        CreateSkinDictionary();
    }
    private void CreateSkinDictionary()
    {
        // Every SkinType value starts locked except Default. IsSkinUnlocked and UnlockSkin index
        // this dictionary directly, so a skin with no entry would throw.
        gameData.unlockedSkins = new Dictionary<SkinType, bool>();
        foreach (SkinType skin in Enum.GetValues(typeof(SkinType)))
        {
            gameData.unlockedSkins.Add(skin, false);
        }
        gameData.unlockedSkins[SkinType.Default] = true;
    }
    void Start()
    {
        if (autoStart)
        {
            StartGame();
            GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Basic", "pre_start", "pre_start");
        }
    }
    public void StartGame()
    {
        // These analytics events are logged on every call, even when the game has already started.
        // GetLevel()+1 turns the stored index into a level number that starts at 1.
        GarvotroAnalyticsManager.Instance.LogEventToken("u06xfh");
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "enter_level", (GetLevel() + 1).ToString());
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Basic", "click", "Start");
        if (!isGameStarted)
        {
            onStart?.Invoke();
            isGameStarted = true;
            Debug.Log(onStart);
            // The review view is shown only on level number 3, and only when
            // GarvotroUtils.IfFirstCheckPlayerPrefs returns true for "firstAppraise".
            if ((GetLevel() + 1) == 3 && GarvotroUtils.IfFirstCheckPlayerPrefs("firstAppraise"))
                ReviewView.Show(true);
            Singleton<DeskController>.Instance.isEnterFail = true;
        }
        else
        {
            Debug.LogError("Game is already started.");
        }
    }

    public void CompleteGame()
    {
        GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "pass_level", (GetLevel() + 1).ToString());
        if ((GetLevel() + 1) == 10)
        {
            GarvotroAnalyticsManager.Instance.LogEventToken("3mjxyn");
        }

        if (!adsDisabled)
        {
            // With ads on, the completion events, the score reset and the isGameStarted reset all
            // wait for the ad callback. Until it runs, StartGame logs "already started" and does
            // nothing.
            JPSingletonMonoBehaviour<GarvotroManager>.Instance.PlayInterstitialAd("event", "Passlevel", () =>
            {
                onComplete?.Invoke();
                ResetScore();
                isGameStarted = false;
            });
        }
        else
        {
            onComplete?.Invoke();
            ResetScore();
            isGameStarted = false;
        }
    }
    public void LoseGame()
    {
        onLose?.Invoke();
        ResetScore();
        isGameStarted = false;
    }
    /// <summary>
    /// A pause is allowed only in a started, unpaused game. Any other case logs an error and raises
    /// no event.
    /// </summary>
    public void PauseGame()
    {    
        if (isGameStarted)
        {
            if (!isGamePaused)
            {
                isGamePaused = true;
                onPause?.Invoke();
            }
            else
            {
                Debug.LogError("Game is already paused.");
            }
        }
        else
        {
            Debug.LogError("You can't pause the game before starting it.");
        }
    }

    public void ContinueGame()
    {
        if (isGameStarted)
        {
            if (isGamePaused)
            {
                isGamePaused = false;
                onContinue?.Invoke();
            }
            else
            {
                Debug.LogError("Game is not paused yet");
            }
        }
        else
        {
            Debug.LogError("You can't continue the game before starting it.");
        }
    }
    public void ResetScore()
    {
        score = 0;
    }
    public void AddMoney(int money)
    {
        // The amount is added with no sign check, and listeners receive the new total.
        gameData.money += money;
        onMoneyChanged?.Invoke(gameData.money);
    }
    public bool SpendMoney(int money)
    {
        // The money is deducted only if there is enough. With 50 money, spending 60 returns false
        // and leaves 50, while spending 50 returns true and leaves 0.
        if (money <= gameData.money)
        {
            gameData.money -= money;
            onMoneyChanged?.Invoke(gameData.money);
            return true;
        }
        return false;
    }
    [NaughtyAttributes.Button("Clear Save Data")]
    public virtual void ClearSaveData()
    {
        SaveLoadController.RemoveGameData();
    }
    public void OnDestroy()
    {
        if (autoSave) SaveGame();
    }

    public void OnApplicationQuit()
    {
        // The stage is reset before the save, so the next session starts the current level at
        // stage 0.
        resetStageData();
        if (autoSave) SaveGame();
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        if (autoSave) SaveGame();
    }
    void SaveGame()
    {
        if (gameData != null)
        {          
            SaveLoadController.SaveData(gameData);
        }
        else
        {
            Debug.LogError("There is no assigned Game Data");
        }
    }
    public int GetLevel()
    {
        return gameData.level;
    }
    public int GetStage()
    {
        return gameData.stage;
    }
    /// <summary>
    /// Stores the stage and saves right away when autoSave is on.
    /// </summary>
    void SetStage(int stage)
    {
        gameData.stage = stage;
        if (autoSave) SaveGame();
    }
    public void IncreaseStage()
    {
        gameData.stage++;
        // IncreaseStage increments the stage, then calls SetStage with the same value only to
        // trigger the autosave. onStageChanged is not raised.
        SetStage(GetStage());
    }
    public void IncreaseLevel()
    {
        // IncreaseLevel saves and notifies, resets the stage (which can save again) and then calls
        // StartGame. This works only after CompleteGame or LoseGame has cleared isGameStarted.
        gameData.level++;
        if (autoSave) SaveGame();
        onLevelChanged?.Invoke(gameData.level);
        SetStage(0);

        StartGame();
    }
    public void DecreaseLevel()
    {
        // The level is decremented with no lower bound, so level 0 becomes -1.
        gameData.level--;
        if (autoSave) SaveGame();
        onLevelChanged?.Invoke(gameData.level);
        SetStage(0);

        StartGame();
    }
    public void resetStageData()
    {
        gameData.stage = 0;
    }
    public void RestartLevel()
    {
        // The restart event fires before the stage reset and StartGame.
        onGameRestarted?.Invoke();
        SetStage(0);
        StartGame();
    }
    public void ChangeSkinType(SkinType skin)
    {
        gameData.currentSkin = skin;
    }
    public void UnlockSkin(SkinType skin)
    {
        // The skin is still applied and onSkinUnlocked still fires when it was already unlocked.
        if(gameData.unlockedSkins[skin]== false)
        {
            gameData.unlockedSkins[skin] = true;
        }
        Singleton<SkinController>.Instance.ChangeSkin(skin);
        onSkinUnlocked.Invoke(skin);
        Debug.Log("Skin unlocked: " + skin);
    }
    public SkinType GetSkin()
    {
        return gameData.currentSkin;
    }
    public GameData GetGameData()
    {
        return gameData;
    }
    /// <summary>
    /// CreateNewGameData clears the stored save, rebuilds fresh data and saves at once, whether or
    /// not autoSave is on.
    /// </summary>
    public virtual void CreateNewGameData()
    {
        ClearSaveData();
        MakeFreshGameData();
        SaveGame();
    }
    public int GetMoneyPerLevel()
    {
        return moneyPerLevel.GetLevelMoney(gameData.level);
    }
    public bool IsSkinUnlocked(SkinType type)
    {
        return gameData.unlockedSkins[type];
    }
    public void SetAudio(bool set)
    {
        gameData.musicEnabled = set;
    }
}
