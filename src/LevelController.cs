/*
 * Loads level prefabs from Resources by name and tells listeners when a level is in the scene. The
 * saved level at start and each level change go through LevelComplete, a restart through
 * RestartLevel; both clear the old level root, and a set testLevel overrides the choice. Load
 * reads the LevelData and a coroutine instantiates its prefab under a new "Level" object.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using NaughtyAttributes;

public class LevelController : Singleton<LevelController>
{
    #region Fields

    [ReorderableList] 
    public string[] levels;

    public UnityEvent onLevelLoaded;
    public bool autoLoad = true;
    
    public LevelData testLevel;
    

    #endregion

    #region Properties

    public LevelData currentLevelData { get; private set; }
    private LevelData currentlevelIndex;
    public GameObject currentLevelObject { get; private set; }

    #endregion

    #region Unity API

    protected override void Awake()
    {
        base.Awake();
        onLevelLoaded = new UnityEvent();
    }

    private void Start()
    {
        GameController gc = Singleton<GameController>.Request();
        gc.onLevelChanged.AddListener(LevelComplete);
        gc.onGameRestarted.AddListener(RestartLevel);
        
        if (autoLoad)
        {
            var level = gc.GetGameData().level;
            LevelComplete(level);
        }
    }

    #endregion

    #region Methods

    
    
    private void RestartLevel()
    {
        // Passing true keeps currentLevelData, whose name the reload below needs.
        ClearPreviousLevel(true);

        var level = Singleton<GameController>.Instance.GetGameData().level;

        if (testLevel != null)
        {
            Load(testLevel.name);
            return;
        }
        
        Load(currentLevelData.name);
    }

    private void LevelComplete(int levelIndex)
    {
        ClearPreviousLevel(false);
        if (testLevel != null)
        {
            Load(testLevel.name);
            return;
        }
        
        // An index past the list picks a random level: with 10 names, index 12 gives
        // Random.Range(0, 10), any of 0 to 9, as the int upper bound is exclusive.
        if (levelIndex < levels.Length)
        {
            Load(levels[levelIndex]);
        }
        else
        {
            int index = Random.Range(0, levels.Length);
            Load(levels[index]);
        }
        
    }

    private void Load(string levelData)
    {
        currentLevelData = Resources.Load("Levels/" + levelData) as LevelData;
        StartCoroutine(LoadLevel(currentLevelData));
    }

    private IEnumerator LoadLevel(LevelData levelData)
    {
        currentLevelObject = new GameObject("Level");
        LevelInit();
        // Waiting one frame lets the instantiated objects run Start before listeners look them up.
        yield return null;
        onLevelLoaded.Invoke();
    }

    private void LevelInit()
    {
        Instantiate(currentLevelData.levelObject, currentLevelObject.transform);
    }

    private void ClearPreviousLevel(bool isFail)
    {
        if (currentLevelObject != null)
        {
            // Destroy takes effect at the end of the frame; the reference is cleared at once.
            Destroy(currentLevelObject);
            currentLevelObject = null;
            if (!isFail)
            {
                currentLevelData = null;
            }
        }
    }

    #endregion
}
