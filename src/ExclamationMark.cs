/*
 * Shows its Image only while the player's money is at least the skin price. This is checked at
 * Start and again on every GameController onMoneyChanged event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExclamationMark : MonoBehaviour
{
    GameController gameController;
    Image image;
      
    void Start()
    {
        gameController = Singleton<GameController>.Request();
        image = GetComponent<Image>();
        image.enabled = CanPurchaseSkin();

        // The amount passed in is ignored; CanPurchaseSkin rereads both money and price from the
        // game data.
        gameController.onMoneyChanged.AddListener((int money) => { image.enabled = CanPurchaseSkin(); });
    }

    bool CanPurchaseSkin()
    {
        var data = gameController.GetGameData();
        return data.money >= data.skinPrice;
    }

}
