/*
 * Component with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

public class OilSurface : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
