using UnityEngine;

/// <summary>
/// Has no behaviour of its own; only its presence on an object matters.
/// </summary>
public class GoldController : MonoBehaviour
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
