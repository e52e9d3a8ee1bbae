/*
 * Scene-wide singleton that applies explosion forces. Explotion finds every collider inside the
 * sphere and pushes only the Rigidbody on the same object, and only when that object carries the
 * given tag. Colliders without a Rigidbody on their own object are skipped.
 */
using UnityEngine;

public class PhysicController : Singleton<PhysicController>
{
    protected override void Awake()
    {
        base.Awake();
    }
    
    
    
    public void Explotion(Vector3 explotionPos, float explosionRadius,  float explotionForce, float explotionUpward, string explotionTag)
    {
        Collider[] contactedColliders = Physics.OverlapSphere(explotionPos, explosionRadius);
        foreach (Collider coll in contactedColliders)
        {
            Rigidbody rb =  coll.GetComponent<Rigidbody>();
            if (rb != null && rb.gameObject.tag == explotionTag)
            {
                rb.AddExplosionForce(explotionForce, explotionPos, explosionRadius, explotionUpward);
            }
        }
    }
    
}
