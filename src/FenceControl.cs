using UnityEngine;

/// <summary>
/// Fence moved by FenceButton; isOpen picks the direction of travel.
/// </summary>
public class FenceControl : MonoBehaviour
{
    public bool isOpen;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
