/*
 * Shows and hides the level's desk buttons under hatches that tween open and shut, and decides
 * when an emptied desk loses the level. On each level load, SetButtons places every listed button
 * at its slot, raises the slot's hatches, then the button, and increments the UI button count.
 * ButtonDeactivate reverses this. Once the count is zero, CheckLevelWait waits three seconds and
 * CheckLevel opens the lose scene if enemies are alive. Hatch positions recorded in Start let
 * ResetAllButtons put every piece back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public class DeskController : Singleton<DeskController>
{
    /// <summary>
    /// One desk slot: the hatch pieces over it and where its button goes; a level button picks its
    /// slot by index into deskPosition.
    /// </summary>
    [System.Serializable]
    public struct DeskHatches
    {
        public List<GameObject> piece;
        public Transform buttonPosition;
    }
    
    #region Fields

    public LevelBaseController levelReferance;
    private EnemyController _enemyController;
    private LevelController levelController;
    
    
    public List<Transform> buttonPositions = new List<Transform>();
    public List<ButtonController> AllButtons = new List<ButtonController>();
    public AudioClip click;
    public AudioClip loseClip;
    
    private LevelBaseController levelBase;
    public bool isEnterFail;
    public List<DeskHatches> deskPosition;
    public bool buttonsCanToucheable = true;
    private List<Vector3> hatchPositions = new List<Vector3>();
    private UIController _uiController;

    #endregion

    #region Unity API

    protected override void Awake()
    {
        base.Awake();
    }
    
    private void Start()
    {
        _uiController = Singleton<UIController>.Request();
        _enemyController = Singleton<EnemyController>.Request();
        levelController = Singleton<LevelController>.Request();
        // GetLevelBase is added first, so on each load the level reference is refreshed before
        // SetButtons reads its button list.
        levelController.onLevelLoaded.AddListener(GetLevelBase);
        levelController.onLevelLoaded.AddListener(SetButtons);
        // Recorded before any hatch has been tweened, so these are the closed positions.
        GetAllHatchesPositions();
        buttonsCanToucheable = true;
    }

    private void Update()
    {
        
    }

    #endregion
    
    #region Methods

    #region SetButtonAndDeskPiece

    public void SetButtons()
    {
        foreach (var button in levelReferance.buttons)
        {
            foreach (var buttonObj in AllButtons)
            {
                // Every desk button whose type matches a level entry is used; hatches rise 0.3
                // units after a 0.5 s delay, and each piece's completion starts the button's rise
                // and a UI count check.
                if (buttonObj.ButtonType == button.type)
                {
                    _uiController.buttonCount++;
                    buttonObj.gameObject.SetActive(true);
                    buttonObj.transform.position = deskPosition[button.buttonPlace].buttonPosition.position;
                    foreach (var hatch in deskPosition[button.buttonPlace].piece)
                    {
                        hatch.transform.DOMove(hatch.transform.position + (hatch.transform.up * 0.3f), 0.5f).SetDelay(0.5f).OnComplete(() =>
                            {
                                buttonObj.transform.DOLocalMoveY(buttonObj.OnActiveY, 0.3f).OnComplete(() => { buttonObj.isActive = true;
                                    _uiController.CheckButtonCount();
                                });
                            });
                    }

                }
            }
        }
    }
    
    public void ButtonDeactivate(ButtonType buttonType, ButtonController buttonObj)
    {
        foreach (var button in levelReferance.buttons)
        {
            if (button.type == buttonType)
            {
                // The lose check starts once for the slot, however many hatch pieces close.
                bool loseCheckStarted = false;
                foreach (var hatch in deskPosition[button.buttonPlace].piece)
                {
                    // The drop is started once per hatch piece; each piece then closes 0.3 units
                    // at the button's closeSpeed and touch is re-enabled.
                    buttonObj.transform.DOLocalMoveY(buttonObj.onStartY, 0.5f)
                        .OnComplete(() =>
                        {
                            hatch.transform.DOMove(hatch.transform.position - (hatch.transform.up * 0.3f),
                                buttonObj.closeSpeed).OnComplete(() =>
                            {
                                buttonsCanToucheable = true;
                                // The level is checked only once the UI button count is zero,
                                // passing the level number read now so a later change can be
                                // detected.
                                if (_uiController.buttonCount > 0 || loseCheckStarted)
                                {
                                    return;
                                }
                                loseCheckStarted = true;
                                StartCoroutine(CheckLevelWait(Singleton<GameController>.Instance.GetLevel()));
                            });
                        });

                }
            }
        }
    }
    
    
    public IEnumerator CheckLevelWait(int level)
    {
        // After three seconds nothing happens if buttons are counted again or no killable enemy is
        // alive.
        yield return new WaitForSeconds(3f);
        if (_uiController.buttonCount > 0)
        {
            yield break;
        }
        if (_enemyController.GetEnemyCount() == 0)
        {
            yield break;
        }
     
        CheckLevel(level);
       

    }

    public void CheckLevel(int level)
    {
        // Drops a check scheduled during an earlier level: a level change during the wait makes
        // the numbers differ.
        if (level != Singleton<GameController>.Instance.GetLevel())
        {
            return;
        }

       
        
        if (_enemyController.GetEnemyCount() > 0)
        {
            Debug.Log("Yo");
            Singleton<SoundController>.Instance.PlayAudio(loseClip, false, 1f, 0f, 0.7f);
            Singleton<HapticFeedbackController>.Instance.VibrateFailure();
            // Analytics go out only while isEnterFail is set and clear it; the reported level is
            // one-based.
            if (isEnterFail)
            {
                GarvotroAnalyticsManager.Instance.LogEventByGarvotro("Stage", "fail_level", (Singleton<GameController>.Instance.GetLevel() + 1).ToString() , "");
                Garvotro.GameLogic.JPSingletonMonoBehaviour<GarvotroManager>.Instance.ImpressionLogEventByGarvotro("Passlevel");
                isEnterFail = false;
            }
            _uiController.OpenLoseScene();
        }
        
        
    }
    
    public void GetLevelBase()
    {
        levelReferance = levelController.currentLevelObject.GetComponentInChildren<LevelBaseController>();
    }

    public void ResetAllButtons()
    {
        foreach (var button in AllButtons)
        {
            button.isActive = false;
            button.gameObject.SetActive(false);
        }

        // Walks slots and pieces in the order GetAllHatchesPositions used; with slots of 2 and 3
        // pieces the counter maps them to positions 0–1 and 2–4.
        var hatchCountor = 0;

        foreach (var piece in deskPosition)
        {
            foreach (var hatch in piece.piece)
            {
                hatch.transform.position = hatchPositions[hatchCountor];

                hatchCountor++;
            }
        }
        
        
        
    }

    public void GetAllHatchesPositions()
    {

        foreach (var piece in deskPosition)
        {
            foreach (var hatch in piece.piece)
            {
                hatchPositions.Add(hatch.transform.position);

            }
        }


    }

    public void AllButtonsDeactive()
    {
        foreach (var button in AllButtons)
        {
            // Only raised buttons are lowered, each flagged inactive before ButtonDeactivate
            // starts its tweens.
            if (button.isActive)
            {
                button.isActive = false;
                ButtonDeactivate(button.ButtonType, button);
            }
        }
    }
    

    #endregion
    #endregion
}
