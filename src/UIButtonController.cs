/*
 * Singleton holding a UI button handler: ContinueButton calls IncreaseLevel on the game controller
 * fetched in Start.
 */
using UnityEngine;

public class UIButtonController : Singleton<UIButtonController>
{
    private GameController gameController;
    
    protected override void Awake()
    {
        base.Awake();
    }
    void Start()
    {
        gameController = Singleton<GameController>.Request();

    }
    public void ContinueButton()
    {
        gameController.IncreaseLevel();
    }
}
