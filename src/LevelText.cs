/*
 * Shows the current level number in a TextMeshPro label, updated on each LevelController
 * onLevelLoaded event; the label is not set before the first event.
 */
using UnityEngine;
using TMPro;

public class LevelText : MonoBehaviour
{
    GameController gameController;
    TextMeshProUGUI text;


    void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        gameController = Singleton<GameController>.Request();

        // One is added for display, so a GetLevel value of 0 shows as 1.
        Singleton<LevelController>.Instance.onLevelLoaded.AddListener(() => { text.text = (gameController.GetLevel() + 1).ToString(); });
    }

    private void Update()
    {
    }
}
