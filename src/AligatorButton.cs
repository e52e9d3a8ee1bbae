/*
 * A level button that, when tapped, starts the level's AligatorController. The tap is accepted
 * only while the desk allows touches, the skin panel is closed and the button is still active. It
 * then plays a sound and a medium vibration, starts the alligator and reports itself to the desk.
 * SetAllVariables finds the controller when the level lists an ALIGATOR button.
 */
using UnityEngine;

public class AligatorButton : ButtonController
{
    public AligatorController aligator;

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
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive) return;
        if (!isActive) return; 
        // Both this flag and the shared desk flag are cleared before acting, so later taps on this
        // button, and on any button that checks buttonsCanToucheable, return early.
        isActive = false;
        _deskController.buttonsCanToucheable = false;
        Singleton<SoundController>.Instance.PlayAudio(clip, false, 1, 0, 0.7f);
        Singleton<HapticFeedbackController>.Instance.VibrateMedium();

        aligator.Active();

        _deskController.ButtonDeactivate(this.gameObject.GetComponent<ButtonController>().ButtonType, this.gameObject.GetComponent<ButtonController>());
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();

        foreach (var item in levelBase.buttons)
        {
            if(item.type == ButtonType.ALIGATOR)
            {
                // The lookup takes the first AligatorController under the level; extra ALIGATOR
                // entries only repeat the same search.
                aligator = levelBase.GetComponentInChildren<AligatorController>();
            }
        }
    }
}
