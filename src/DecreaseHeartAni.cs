/*
 * Shows a heart-loss animation by instantiating its Resources prefab, at most one at a time; Hide
 * deactivates and destroys it.
 */
using UnityEngine;


public class DecreaseHeartAni : MonoBehaviour
{

    private static RectTransform s_decreaseHeartAni;
    // Use this for initialization
    void Start()
    {
    }

    public static void Show()
    {
        // A destroyed copy compares equal to null in Unity, so Show after Hide creates a new one.
        if (s_decreaseHeartAni== null)
        {
            s_decreaseHeartAni = Instantiate(Resources.Load<RectTransform>("Garvotro/DecreaseHeartAni"));
            s_decreaseHeartAni.localScale = Vector3.one;
        }
    }

    public static void Hide()
    {
        if (s_decreaseHeartAni != null)
        {
            s_decreaseHeartAni.gameObject.SetActive(false);
            Destroy(s_decreaseHeartAni.gameObject);
        }
    }
}
