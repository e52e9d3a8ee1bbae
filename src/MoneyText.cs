using DG.Tweening;
using TMPro;
using UnityEngine;

public class MoneyText : MonoBehaviour
{
    GameController gameController;
    TextMeshProUGUI text;
    int currentMoney = 0;
    // Start is called before the first frame update
    void Start()
    {
        gameController = Singleton<GameController>.Request();
        text = GetComponent<TextMeshProUGUI>();
        currentMoney = gameController.GetGameData().money;
        gameController.onMoneyChanged.AddListener(money => {
            // Counts up to the new total over 0.5 seconds; OnComplete sets the exact final value
            // in case the tween stops short.
            DOTween.To(() => currentMoney, x => currentMoney = x, money, 0.5f).SetEase(Ease.Linear).OnUpdate(() => { text.text = "x" + currentMoney.ToString(); }).OnComplete(() => { 
                currentMoney = money;
                text.text = "x" + currentMoney.ToString();
            });
  
        });
        // The first display and the tweened updates all have an "x" prefix.
        text.text="x" + gameController.GetGameData().money.ToString();

    }
}
