using UnityEngine;

/// <summary>
/// Singleton for the more-games entry. SDK.Start toggles it by channel, OnEnable re-applies
/// SDK.OpenGame, and a click opens the more-games box through SDK.
/// </summary>
public class openGame : MonoBehaviour
{
     private static openGame instance;

    public static openGame Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        // Each Awake overwrites the static field, so the last openGame awakened is the one used.
        instance = this;
    }

    public void SwitchOpenGame(bool on)
    {
          this.gameObject.SetActive(on);

    }


    public void Click_Game() {
        SDK.Instance.OpenMoreGame();                //打开应用宝盒子
    }


    private void OnEnable()
    {
        this.gameObject.SetActive(SDK.Instance.OpenGame);
    }

}
