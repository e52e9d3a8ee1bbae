using UnityEngine;

/// <summary>
/// Only holds the isOnlySurface flag; no logic runs.
/// </summary>
public class WaterSurface : MonoBehaviour
{
    public bool isOnlySurface = true;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
