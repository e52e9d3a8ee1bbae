using UnityEngine;

/// <summary>
/// No behaviour; Start and Update are empty.
/// </summary>
public class WaterParticle : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
      
    }
    void Update()
    {
        
  
    }

    
   
}
