using UnityEngine;

/// <summary>
/// Declares no behaviour, so attaching it adds nothing at runtime.
/// </summary>
public class flameBlendController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
