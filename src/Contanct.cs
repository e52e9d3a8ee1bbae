/*
 * Keeps a static reference to the most recently awakened instance and shows or hides its own game
 * object. Each enable applies SDK.Instance.Contact, and SwitchContanct sets visibility directly.
 */
using UnityEngine;


/// <summary>
/// Control contact button
/// </summary>
public class Contanct : MonoBehaviour
{
    static Contanct instance;

    public static Contanct Instance
    {
        get
        {
            return instance;
        }
    }

   
    void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        gameObject.SetActive(SDK.Instance.Contact);
    }


    public void SwitchContanct(bool on)
    {
        gameObject.SetActive(on);
    }

}
