/*
 * A magnet button. One valid press turns on the level's MagnetController, marks every enemy as not
 * safe, deactivates the button, plays two sounds and vibrates.
 */
using UnityEngine;

public class ButtonMagnet : ButtonController
{
    MagnetController _magnetController;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnMouseDown()
    {
       
        base.OnMouseDown();
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive)
        {
            return;
        }
        if (isActive)
        {
            isActive = false;
            _deskController.buttonsCanToucheable = false;
            // Only the isMagnetic flag is set here. Whatever the magnet actually does is left to
            // MagnetController.
            _magnetController.isMagnetic = true;

            AllEnemiesAreNotSafe();

            _deskController.ButtonDeactivate(gameObject.GetComponent<ButtonController>().ButtonType, gameObject.GetComponent<ButtonController>());
            Singleton<SoundController>.Instance.PlayAudio(clip, false);


            Singleton<HapticFeedbackController>.Instance.VibrateMedium();

            Singleton<SoundController>.Instance.PlayAudio(_deskController.click, false);

            
        }
    }
    /// <summary>
    /// Sets isSafe to false on every entry in the enemy controller's list, with no condition. It is
    /// public, so other code can reset enemy safety the same way.
    /// </summary>
    public void AllEnemiesAreNotSafe()
    {
        foreach (EnemyEvents enemy in _enemyController.enemies)
        {           
             enemy.isSafe = false;         
        }
    }
    protected override void SetAllVariables()
    {
        base.SetAllVariables();
        // This assumes the level holds a MagnetController child.
        _magnetController = levelBase.GetComponentInChildren<MagnetController>();
    }
}
