/*
 * A lightning button. On a valid press it deactivates itself, plays the lightning particles and
 * turns on a collision object for half a second. It then either kills all enemies with an
 * explosion effect or only plays a quieter sound, depending on the level's room situation.
 * SetAllVariables must run first to find the particle, explosion and collision objects under the
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fires lightning. It kills every enemy only while the room is still in its None state.
/// </summary>
public class ButtonLightning : ButtonController
{
    /// <summary>
    /// These fields are assigned only in SetAllVariables, and only when the level lists a LIGHTNING
    /// button.
    /// </summary>
    LightningParticle _lightningParticle;
    ParticleSystem lightning;
    CollisionController _collisionController;
    LightningExplotion _lightningExplotion;

    ParticleSystem explotion;




    protected override void Start()
    {
        base.Start();
    }

    private void Update()
    {

    }
    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive)
        {
            return;
        }
        // isActive and the desk-wide touch flag are both cleared before anything plays, so a
        // second tap during the strike is ignored.
        if(isActive)
        {
            isActive = false;
            _deskController.buttonsCanToucheable = false;
            _deskController.ButtonDeactivate(gameObject.GetComponent<ButtonController>().ButtonType, gameObject.GetComponent<ButtonController>());
            lightning.Play();

            // The coroutine runs on this component, so disabling or destroying the button within
            // 0.5 s leaves the collision object active.
            StartCoroutine(KillCourutineLightning());
            Singleton<HapticFeedbackController>.Instance.VibrateMedium();
            // Oil and Water switch the room state only once their spread finishes. A strike during
            // a spread still counts as None.
            if (levelBase.roomSituation == LevelBaseController.RoomSituation.None)
            {
                Singleton<SoundController>.Instance.PlayAudio(clip, false, 1, 0f, 0.2f);
                explotion.Play();
                _enemyController.KillAllEnemies();

            }
            else
            {
                Singleton<SoundController>.Instance.PlayAudio(clip, true, 0.2f);
            }
        }

    }
    /// <summary>
    /// Turns on the collision object under the lightning particle for 0.5 s, then turns it off
    /// again.
    /// </summary>
    IEnumerator KillCourutineLightning()
    {
       _collisionController.gameObject.SetActive(true);

      
        yield return new WaitForSeconds(0.5f);
        _collisionController.gameObject.SetActive(false);
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();
        // Each LIGHTNING entry in the level's button list repeats the same lookups with the same
        // result.
        foreach (LevelBaseController.LevelButtons button in levelBase.buttons)
        {
            if (button.type == ButtonType.LIGHTNING)
            {

                _lightningParticle = levelBase.GetComponentInChildren<LightningParticle>();

                if (_lightningParticle != null)
                {
                    // GetComponentInChildren with true also searches inactive children, so a
                    // hidden platform object can be found here and shown.
                    _lightningParticle.GetComponentInChildren<PlatformOpen>(true).gameObject.SetActive(true);
                }
                _lightningExplotion = levelBase.GetComponentInChildren<LightningExplotion>();
                lightning = _lightningParticle.GetComponent<ParticleSystem>();
                explotion = _lightningExplotion.GetComponent<ParticleSystem>();

                // Inactive children are included, because the collision object is kept inactive
                // between strikes.
                _collisionController = lightning.gameObject.GetComponentInChildren<CollisionController>(true);
            }
        }

    }

}
