/*
 * A trigger volume that puts objects tagged "Player" on one layer while they are inside it and on
 * another layer once they leave.
 */
using UnityEngine;

public class ChangeBallLayer : MonoBehaviour
{
    /// <summary>
    /// Both values are raw layer indices and must be valid Unity layers, 0 to 31.
    /// </summary>
    public int LayerOnEnter;
    public int LayerOnExit;

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.gameObject.layer = LayerOnEnter;
        }
        
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            other.gameObject.layer = LayerOnExit;
        }
    }
}
