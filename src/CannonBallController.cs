using UnityEngine;

public class CannonBallController : MonoBehaviour
{
    public bool isKiller;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnTriggerEnter(Collider col)
    {
        // A killer ball stops dead on a fence. Once it is no longer a trigger, it stays as a solid
        // obstacle and fires no more trigger events.
        if (isKiller && col.GetComponent<FenceControl>() != null)
        {
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            GetComponent<Collider>().isTrigger = false;
        }
    }
}
