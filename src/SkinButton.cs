/*
 * Drives one skin-selection button. It shows the skin's headshot in colour when the saved data
 * marks the skin unlocked, or a greyed, question-marked placeholder otherwise. It refreshes on
 * every unlock event. It turns green when clicked or when the skin controller announces a change
 * to its skin, after whitening every button in the shared list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SkinButton : MonoBehaviour
{
    public SkinType myType;
    public Image background;
    public GameObject questionMark;

    Image headShot;
    Button button;
    Material greyScale;

    GameController gameController;

    /// <summary>
    /// Filled by SkinPanel with one list instance shared by every button.
    /// </summary>
    [HideInInspector]
    public List<SkinButton> allButtons;
    // Start is called before the first frame update
    void Start()
    {   
        //Instances
        gameController = Singleton<GameController>.Request();

            //Get Component
        headShot = transform.GetChild(0).GetComponent<Image>();
        background = GetComponent<Image>();
        gameController.onSkinUnlocked.AddListener(ActivateButton);

        Singleton<SkinController>.Instance.OnSkinChange.AddListener((skinToChange) =>
        {
            if (skinToChange == myType)
            {
                GetSelected();
            }
        });

        button = GetComponent<Button>();
        // Must be read before ActivateButton below clears background.material for an unlocked
        // skin, or the grey material could not be restored later.
        greyScale = background.material;

        button.onClick.AddListener(() => 
        { 
            Singleton<SkinController>.Instance.ChangeSkin(myType);
            GetSelected();
        });

        ActivateButton(myType);
    }

    /// <summary>
    /// Looks up this button's own type whatever skin was unlocked, so any unlock event refreshes
    /// every button; disabling the Button component blocks clicks on locked skins.
    /// </summary>
    void ActivateButton(SkinType skinType)
    {
        bool isButtonEnabled = gameController.GetGameData().unlockedSkins[myType];
        button.enabled = isButtonEnabled;

        if (isButtonEnabled)
        {
            background.material = null;
            headShot.material = null;

            headShot.gameObject.SetActive(true);

            questionMark.SetActive(false);
        }
        else
        {
            background.material = greyScale;
            headShot.material = greyScale;

            headShot.gameObject.SetActive(false);

            questionMark.SetActive(true);
        }
    }

    /// <summary>
    /// Whitens every button in the shared list, this one included, then marks this one green, so
    /// only one stays highlighted.
    /// </summary>
    void GetSelected()
    {
        foreach (SkinButton button in allButtons)
        {
            button.background.color = Color.white;
        }

        background.color = Color.green;
    }
}
