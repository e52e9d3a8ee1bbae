using UnityEngine;

public class CollisionBlendController : MonoBehaviour
{
  
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
