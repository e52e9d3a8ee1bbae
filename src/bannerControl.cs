/*
 * Shows the banner while this object is enabled and hides it when disabled, using SDK codes "0"
 * and "2".
 */
using UnityEngine;

public class bannerControl : MonoBehaviour
{
    
    private void OnEnable()
    {
        SDK.Instance.Banner("0");
    }
    private void OnDisable()
    {
        SDK.Instance.Banner("2");
    }
}
