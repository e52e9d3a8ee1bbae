/*
 * Breakable prop: any collision with an object holding EnemyEvents kills that avatar. The first
 * such hit also breaks the prop, releasing its child pieces to physics and freezing its own body.
 */
using UnityEngine;

public class DestroyeableObjects : MonoBehaviour
{
    public bool broke;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnCollisionEnter(Collision collision)
    {
        EnemyEvents enemyEvent = collision.gameObject.GetComponent<EnemyEvents>();

        if (enemyEvent != null)
        {
            enemyEvent.KillAvatar();

            // broke keeps the pieces from being released twice, while every enemy hit still kills.
            if(broke == false)
            {
                BreakObject();
            }          
        }
    }
    public void BreakObject()
    {

        Rigidbody[] rb = gameObject.GetComponentsInChildren<Rigidbody>();
        Collider[] col = gameObject.GetComponentsInChildren<Collider>();

        for (int i = 0; i < rb.Length; i ++)
        {
            rb[i].isKinematic = false;
        }

        for (int i = 0; i < col.Length; i++)
        {
            col[i].enabled = true;
            col[i].isTrigger = false;
        }

        Rigidbody thisRb = GetComponent<Rigidbody>();
        Collider thisCol = GetComponent<Collider>();

        // GetComponentsInChildren also returns this object's own Rigidbody and Collider, so these
        // lines must follow the loops to make the root kinematic and disable its collider again.
        thisRb.isKinematic = true;
        thisCol.enabled = false;

        broke = true;
    }
}
