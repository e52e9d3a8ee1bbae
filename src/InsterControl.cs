using UnityEngine;


/// <summary>
/// Control insterticial ad
/// </summary>

public class InsterControl : MonoBehaviour
{
    /// <summary>
    /// Requests an interstitial on every enable, not only the first.
    /// </summary>
    void OnEnable()
    {
        SDK.Instance.Inters();
    }
}
