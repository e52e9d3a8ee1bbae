/*
 * Desk button that starts the level's fan. A tap does nothing while desk buttons are locked, the
 * skin panel is open or this button is spent. Otherwise it spends itself, locks the desk, reports
 * to the desk controller and calls FanController.Activate. SetAllVariables finds that fan under
 * levelBase.
 */
using UnityEngine;

public class FanButton : ButtonController
{
    private FanController _fanController;

    // Start is called before the first frame update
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

        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive)
        {
            return;
        }

        if (!isActive)
        {
            return;
        }

        isActive = false;
        _deskController.buttonsCanToucheable = false;

        _deskController.ButtonDeactivate(gameObject.GetComponent<ButtonController>().ButtonType, gameObject.GetComponent<ButtonController>());
        _fanController.Activate();
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();

        _fanController = levelBase.GetComponentInChildren<FanController>();
    }
}
