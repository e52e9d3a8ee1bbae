/*
 * A level button that triggers the level's BlackholeController. A tap is accepted only when the
 * desk allows touches, the skin panel is closed and the button is still active. It then clears
 * both flags, plays a sound and a vibration, activates the black hole and reports the button to
 * the desk. SetAllVariables finds the controller, its particle system and an optional PlatformOpen
 * child.
 */
using UnityEngine;


public class BlackholeButton : ButtonController
{
    private ParticleSystem blackHoleParticle;
    private BlackholeController blackHole;

    protected override void Start()
    {
        base.Start();
        
    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive) return;
        if (!isActive) return;
        isActive = false;
        _deskController.buttonsCanToucheable = false;
        Singleton<SoundController>.Instance.PlayAudio(clip, false, 1, 0, 0.7f);
        Singleton<HapticFeedbackController>.Instance.VibrateMedium();

        blackHole.Activate();

        _deskController.ButtonDeactivate(this.gameObject.GetComponent<ButtonController>().ButtonType, this.gameObject.GetComponent<ButtonController>());
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();

        foreach (var item in levelBase.buttons)
        {
            if (item.type == ButtonType.BLACKHOLE)
            {
                blackHole = levelBase.GetComponentInChildren<BlackholeController>();
                blackHoleParticle = blackHole.GetComponentInChildren<ParticleSystem>();
                // Passing true includes inactive children, so a hidden PlatformOpen is found here
                // and then switched on.
                PlatformOpen poOpen = blackHole.GetComponentInChildren<PlatformOpen>(true);
                if(poOpen != null)
                {
                    poOpen.gameObject.SetActive(true);
                }  
            }
        }
    }
}
