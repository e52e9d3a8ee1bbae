/*
 * Desk button that moves the level's fence. It makes the same lock, skin-panel and spent checks as
 * FanButton, then spends itself, locks the desk, reports to the desk controller and tweens the
 * fence with DOTween.
 */
using UnityEngine;
using DG.Tweening;

public class FenceButton : ButtonController
{
    private FenceControl fenceController;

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

        // isOpen true moves the fence 1.6 units along its own up axis over 2 seconds, and false
        // moves it 1.6 units down; this button only reads isOpen.
        if(fenceController.isOpen)
        {
            fenceController.transform.DOMove(fenceController.transform.position + fenceController.transform.up * 1.6f, 2, false);
            
        }
        else
        {
            fenceController.transform.DOMove(fenceController.transform.position - fenceController.transform.up * 1.6f, 2, false);
            
        }
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();

        fenceController = levelBase.GetComponentInChildren<FenceControl>();
    }
}
