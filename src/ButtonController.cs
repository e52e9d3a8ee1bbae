/*
 * Abstract base for the tappable desk buttons. Start caches the shared controllers and subscribes
 * to the level-loaded event, which first looks up the level base and then runs the SetAllVariables
 * hook that subclasses override. Clicks are ignored while the skin panel is open. Otherwise a
 * click hides the tap-to-play prompt and asks the UI to recount buttons 0.1 s later.
 */
using DG.Tweening;
using WelneVex.Scripts.HapticNamespace;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class ButtonController : MonoBehaviour
{
    public AudioClip clip;
    protected LevelController _levelController;
    protected DeskController _deskController;
    protected SkinPanel skinPanel;
    protected UIController _uiController;
    public LevelBaseController levelBase;
    protected EnemyController _enemyController;
    public bool isActive = false;
    public ButtonType ButtonType;

    public float OnActiveY = .7f;
    public float closeSpeed = .3f;
    public float onStartY;

    protected virtual void Start()
    {
        onStartY = gameObject.transform.localPosition.y;
        _deskController = DeskController.Request();
        skinPanel = SkinPanel.Request();
        _uiController = UIController.Request();
        _levelController = LevelController.Request();
        _enemyController = EnemyController.Request();
        // Added before SetAllVariables, so overrides run with levelBase already found for the new
        // level.
        _levelController.onLevelLoaded.AddListener(SetLevelBase);
        _levelController.onLevelLoaded.AddListener(SetAllVariables);
    }

    protected virtual void OnMouseDown()
    {
        if (SkinPanel.Instance.isPanelActive)
            return;

        StartCoroutine(WaitForOrder());
        _uiController.TapToPlay.gameObject.SetActive(false);
    }
    /// <summary>
    /// The 0.1 s wait lets a subclass's OnMouseDown, which runs right after base.OnMouseDown
    /// returns, deactivate its button before the count is checked.
    /// </summary>
    IEnumerator WaitForOrder()
    {
        yield return new WaitForSeconds(.1f);
        _uiController.CheckButtonCount();
    }
    protected virtual void SetAllVariables()
    { }
    protected void ButtonCanToucheableCheck() { }
    /// <summary>
    /// Runs the same setup outside the level-load event.
    /// </summary>
    public void SetInPrefab()
    {
        SetAllVariables();
    }
    protected void SetLevelBase()
    {
        Debug.Log("called");
        // Null when the loaded level has no LevelBaseController.
        levelBase = _levelController.currentLevelObject.GetComponentInChildren<LevelBaseController>();
    }
}
