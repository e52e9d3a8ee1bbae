/*
 * Reports level progression to GameAnalytics by hooking the game controller's start, complete and
 * lose events. Start initializes the SDK with the app version and opens a session, which
 * OnApplicationQuit ends. Each handler adds one to the level read from the game data, so level 2
 * is sent as "Level 3". When muteInDebug is set, debug builds only log, and neither send nor
 * record anything.
 */
using System;
using UnityEngine;


public class HRollGA_PlayerProgression : Singleton<HRollGA_PlayerProgression>
{
    private GameController gameController;
    public bool muteInDebug = true;
    
    protected override void Awake()
    {
        base.Awake();
    }
    private void Start()
    {
        GameAnalyticsSDK.GameAnalytics.Initialize();
        GameAnalyticsSDK.GameAnalytics.SettingsGA.NewVersion = Application.version;
        GameAnalyticsSDK.GameAnalytics.StartSession();

        Debug.Log("Game Controller initialized");

        gameController = Singleton<GameController>.Request();

        // Each lambda reads the level when the event fires, so the handler gets the current level
        // rather than the level at subscription time.
        gameController.onStart.AddListener(()=>LevelStart(gameController.GetGameData().level));
        gameController.onComplete.AddListener(()=>LevelComplete(gameController.GetGameData().level));
        gameController.onLose.AddListener(()=>LevelFail(gameController.GetGameData().level));

    }

    public void LevelStart(int levelIndex)
    {
        levelIndex += 1;
        
        // Start and end events are sent once per level, using lists kept in the game data. A level
        // is recorded only after a send, so in muted debug builds nothing is recorded and this
        // check never blocks.
        if (gameController.GetGameData().levelStartEventLevels.Contains(levelIndex))
        {
            Debug.Log("This level start data is already sent");
            return;}
        
        Debug.Log("Sending level start event. Level Index: " + levelIndex.ToString());
        if (muteInDebug && Debug.isDebugBuild) return;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Level " + levelIndex.ToString());
        
        gameController.GetGameData().AddLevelEvent(levelIndex, GameData.EventType.Start);
    }
    
    public void LevelFail(int levelIndex)
    {
        levelIndex += 1;
        
        // Fail has no already-sent check, so every loss on a level is reported.
        Debug.Log("Sending level fail event. Level Index: " + levelIndex.ToString());
 

        if (muteInDebug && Debug.isDebugBuild) return;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Level " + levelIndex.ToString());

        gameController.GetGameData().AddLevelEvent(levelIndex, GameData.EventType.Fail);


    }

    
    public void LevelComplete(int levelIndex)
    {
        
        levelIndex += 1;
        
        if (gameController.GetGameData().levelEndEventLevels.Contains(levelIndex))
        {
            Debug.Log("This level end data is already sent");
            return;}
        
        Debug.Log("Sending level end event. Level Index: " + levelIndex.ToString());


        if (muteInDebug && Debug.isDebugBuild) return;

        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level " + levelIndex.ToString());

        gameController.GetGameData().AddLevelEvent(levelIndex, GameData.EventType.End);
    }


    private void OnApplicationQuit()
    {
        GameAnalyticsSDK.GameAnalytics.EndSession();
    }
}
