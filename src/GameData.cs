/*
 * Holds the player's scores, money, settings, level progress and skin state in one serializable
 * object. Its constructor creates only the two level-event lists, which AddLevelEvent fills.
 */
using System.Collections.Generic;


[System.Serializable]
public class GameData
{   
    public int highScore;
    public int numberOfSessions;
    public string playerName="Player 1";
    public int money;
    public bool adsDisabled;
    public string version;
    public bool musicEnabled = true;
    public bool audioEnabled = true;
    public int skinPrice=200;
    public int level;
    public int stage;
    public SkinType currentSkin;
    
    public Dictionary<SkinType, bool> unlockedSkins;
    public float currentSkinProgression;
    public List<SkinType> skinAwards;
    public SkinType currentSkinOnProgress;
    
    public bool allSkinsUnlocked;
    
    public enum EventType
    {
        Start,
        Fail,
        End
    }
    
    
    public List<int> levelStartEventLevels;
    public List<int> levelEndEventLevels;
    

    public GameData()
    {
        levelStartEventLevels = new List<int>();
        levelEndEventLevels = new List<int>();
        
    }
    
    /// <summary>
    /// Appends the level index to the start or end list, and duplicates are kept; a Fail event
    /// records nothing.
    /// </summary>
    public void AddLevelEvent(int levelIndex, EventType eventType)
    {
        if (eventType == EventType.Start)
        {
            levelStartEventLevels.Add(levelIndex);
        }
        else if (eventType == EventType.End)
        {
            levelEndEventLevels.Add(levelIndex);
        }
    }

    
}
