using UnityEngine;

/// <summary>
/// Only holds the collisionObject reference; it has no per-frame behaviour.
/// </summary>
public class LightningParticle : MonoBehaviour
{
    public GameObject collisionObject;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
