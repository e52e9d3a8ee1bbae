/*
 * A one-shot button that fires the level's punch machine. A press while desk buttons are touchable
 * and the skin panel is closed clears isActive, blocks all desk buttons, runs the machine and
 * deactivates the button through DeskController. SetAllVariables looks up the
 * PunchMachineController only when the level lists a PUNCH button.
 */
using DG.Tweening;
using UnityEngine;

public class PunchButton : ButtonController
{
    PunchMachineController punchMachine;
    
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {

    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        // Both gates must pass; clearing isActive below then makes the press work only once.
        if (_deskController.buttonsCanToucheable && !skinPanel.isPanelActive)
        {
            if (isActive)
            {
                isActive = false;
                _deskController.buttonsCanToucheable = false;
                punchMachine.Activate();
                _deskController.ButtonDeactivate(this.gameObject.GetComponent<ButtonController>().ButtonType, this.gameObject.GetComponent<ButtonController>());

            }
        }
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();
        foreach (LevelBaseController.LevelButtons button in levelBase.buttons)
        {
            if (button.type == ButtonType.PUNCH)
            {
                // With several PUNCH entries, the same first machine found under the level is
                // assigned each time.
                punchMachine = levelBase.GetComponentInChildren<PunchMachineController>();
            }
        }
    }

}
