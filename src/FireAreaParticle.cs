using UnityEngine;

/// <summary>
/// This component holds no behaviour: Start and Update are empty.
/// </summary>
public class FireAreaParticle : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
