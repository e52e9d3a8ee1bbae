/*
 * One-shot button that flips gravity. A click is acted on only when the desk accepts touches and
 * the button is active. It then locks both, marks every enemy as gravited, switches enemies to
 * ragdoll and tweens world gravity upward.
 */
using DG.Tweening;
using WelneVex.Scripts.HapticNamespace;
using UnityEngine;
using UnityEngine.Events;

public class ButtonGravity : ButtonController
{
    protected override void Start()
    {
        base.Start();
    }
    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        // base.OnMouseDown has already scheduled the button recount and hidden the prompt, even
        // when this returns.
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive)
            return;
        if (!isActive) return;
        isActive = false;
        // This desk-wide flag also blocks every other button until something on the desk sets it
        // back.
        _deskController.buttonsCanToucheable = false;
        _deskController.ButtonDeactivate(gameObject.GetComponent<ButtonController>().ButtonType,
            gameObject.GetComponent<ButtonController>());
        ReverGravity();
        SoundController.Instance.PlayAudio(_deskController.click, false, 1f);
        HapticFeedbackController.Instance.VibrateMedium();
        SoundController.Instance.PlayAudio(clip,false,1f,0,.7f);
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();
    }

    public void ReverGravity()
    {
        foreach (var enemy in EnemyController.Instance.enemies)
        {
            enemy.gravited = true;
        }

        float gravityY = 0f;

        _enemyController.SetAllEnemiesRagdoll(true);
        // Tweens Physics.gravity.y from 0 to +9.8 over 1 s. This reverses gravity for all
        // rigidbodies in the scene, not only enemies.
        DOTween.To(() => gravityY, x => gravityY = x, 9.8f, 1f).OnUpdate(() =>
        {
            Physics.gravity = new Vector3(0, gravityY, 0);
        });
    }
}
