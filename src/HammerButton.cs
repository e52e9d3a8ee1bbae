/*
 * A level button that triggers the level's HammerController. A tap counts only while the desk
 * allows touches, the skin panel is closed and the button is active. It clears both flags, plays a
 * sound and a vibration, fires the hammer and reports itself to the desk. SetAllVariables finds
 * the controller when the level lists a HAMMER button.
 */
using UnityEngine;


public class HammerButton : ButtonController
{
    private HammerController hammer;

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
        isActive = false;
        _deskController.buttonsCanToucheable = false;
        Singleton<SoundController>.Instance.PlayAudio(clip, false, 1, 0, 0.7f);
        Singleton<HapticFeedbackController>.Instance.VibrateMedium();

        hammer.Activate();

        _deskController.ButtonDeactivate(this.gameObject.GetComponent<ButtonController>().ButtonType, this.gameObject.GetComponent<ButtonController>());
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();

        foreach (var item in levelBase.buttons)
        {
            if(item.type == ButtonType.HAMMER)
            {
                // The lookup takes the first HammerController under the level; repeated HAMMER
                // entries only repeat the same search.
                hammer = levelBase.GetComponentInChildren<HammerController>();
            }
        }
    }
}
