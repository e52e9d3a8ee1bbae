using UnityEngine;

public class MetalMovement : MonoBehaviour
{
    
    /// <summary>
    /// EnemyEvents kills a figure on contact only when this flag is set.
    /// </summary>
    public bool isKiller;
    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
