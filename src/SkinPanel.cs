/*
 * Holds the skin panel's open state and shows or hides it. Awake collects every SkinButton under
 * the panel, inactive ones included, and gives each the same list, which SkinButton uses to clear
 * other highlights.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinPanel : Singleton<SkinPanel>
{
    public bool isPanelActive;
    public List<SkinButton> skinButtons;
    public GameObject skinPanel;

    protected override void Awake()
    {
        base.Awake();

        skinButtons = new List<SkinButton>();

        // Finds the buttons under skinPanel, also while the panel is closed.
        skinButtons.AddRange(skinPanel.GetComponentsInChildren<SkinButton>(true));

        foreach (var button in skinButtons)
        {
            button.allButtons = skinButtons;
        }
    }

    public void OpenPanel()
    {
        isPanelActive = true;
        skinPanel.SetActive(true);
    }

    public void ClosePanel()
    {
        isPanelActive = false;
        skinPanel.SetActive(false);
    }
}
