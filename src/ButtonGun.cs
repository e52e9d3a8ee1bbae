/*
 * One-shot button that fires the level's cannons. After the same touch and active checks as the
 * other buttons, it locks itself, fires every GunController under the level base, and clears
 * isSafe on every enemy so the shots can hit them.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using WelneVex.Scripts.HapticNamespace;

public class ButtonGun : ButtonController
{
    public float cannonSpeed;
    public bool isCannonBallsKiller;

    protected override void Start()
    {
        base.Start();
    }
    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive)
            return;
        if (!isActive)
            return;
        isActive = false;
        _deskController.buttonsCanToucheable = false;
        _deskController.ButtonDeactivate(gameObject.GetComponent<ButtonController>().ButtonType,
            gameObject.GetComponent<ButtonController>());
        // levelBase comes from the level-load handler, so a level must have loaded before this
        // click.
        GunController[] guns = levelBase.GetComponentsInChildren<GunController>();
        SoundController.Instance.PlayAudio(clip,false,1f,0,.7f);
        HapticFeedbackController.Instance.VibrateMedium();
        foreach (var gun in guns)
        {
            // Both branches pass the same cannonKiller flag. Only the last argument differs: 17
            // when it is set, 14 when it is not.
            if (levelBase.cannonKiller)
            {
                gun.Firee(cannonSpeed, levelBase.cannonKiller,17);
            }
            else
            {

                gun.Firee(cannonSpeed, levelBase.cannonKiller,14);
            }
        }

        foreach (var c in _enemyController.enemies)
        {
            c.isSafe = false;
        }
    }
    protected override void SetAllVariables()
    {
        base.SetAllVariables();
    }
    // Update is called once per frame
    void Update()
    {

    }

}
