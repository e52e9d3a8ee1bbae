/*
 * Holds one level's settings: start enemy state, room situation, button layout and flags for
 * cannons and fans. On Awake it gets the DeskController singleton and hands itself to each desk
 * button.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelBaseController : MonoBehaviour
{
    public GameObject floor;
    public int levelButtonRight = 1;
    private DeskController _deskController;
    public EnemyState startEnemyState;
    public RoomSituation roomSituation = RoomSituation.None;
    public bool isFearRunAfterTilting;

    public bool cannonKiller;
    
    public bool isFanInfinite;
    
    [System.Serializable]
    public struct LevelButtons
    {
        public ButtonType type;
        public int buttonPlace;

    }

    public List<LevelButtons> buttons;

    public enum RoomSituation
    {
        Water,
        Gas,
        Oil,
        None
    }

    private void Awake()
    {
        _deskController = Singleton<DeskController>.Request();
        SetAllButtons();
    }

    /// <summary>
    /// Each desk button is pointed at this level base before SetInPrefab runs on it, so the button
    /// can read this level's settings.
    /// </summary>
    public void SetAllButtons()
    {
        foreach (var button in _deskController.AllButtons)
        {
            button.levelBase = gameObject.GetComponent<LevelBaseController>();
            button.SetInPrefab();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
