/*
 * Singleton helpers that switch a character between animated and ragdoll states and push its
 * parts. Each setter loops over the Rigidbodies or Colliders from GetComponentsInChildren, which
 * includes the root's own. It then gives the root's component the opposite value, so the root and
 * its limbs end in opposite states. The force methods apply impulses to every body, the root
 * included.
 */
using UnityEngine;

public class RagdollController : Singleton<RagdollController>
{
    protected override void Awake()
    {
        base.Awake();
    }
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    
    /// <summary>
    /// Example: isActive true turns the first Animator found off, makes every child body
    /// physics-driven, and then sets the root body back to kinematic.
    /// </summary>
    public void SetRagdoll(bool isActive,GameObject ragdollObject)
    {
        ragdollObject.GetComponentInChildren<Animator>().enabled = !isActive;
        
        foreach (Rigidbody rb in ragdollObject.GetComponentsInChildren<Rigidbody>())
        {
            rb.isKinematic = !isActive;
        }
        
        
        var mainRb = ragdollObject.GetComponent<Rigidbody>();
        if (mainRb !=null)
        {
            // Overrides the value the loop just gave the root, so the root ends opposite to the
            // limbs.
            mainRb.isKinematic = isActive;
        }
        
        
    }
    
    

    
    public void SetRbGravities(bool active, GameObject ragdollObject)
    {
        foreach (Rigidbody rb in ragdollObject.GetComponentsInChildren<Rigidbody>())
        {
            rb.useGravity = active;
        }
        
        
        var mainRb = ragdollObject.GetComponent<Rigidbody>();
        if (mainRb !=null)
        {
            // The root gets the opposite gravity setting, so with active true the limbs fall and
            // the root does not.
            mainRb.useGravity = !active;
        }
        
        
    }
    
    
    
    public void SetColliders(bool isActive, GameObject colliderObject)
    {
        foreach (Collider col in colliderObject.GetComponentsInChildren<Collider>())
        {
            col.enabled = isActive;
        }
        
        var mainCollider = colliderObject.GetComponent<Collider>();
        if (mainCollider!=null)
        {
            // Overrides the loop's value, leaving the root collider enabled only when the child
            // colliders are off.
            mainCollider.enabled = !isActive;
        }

    }
    
    
    
    
    public void UpwardForceForAllParts(GameObject ragdollObject, float force)
    {
        foreach(Rigidbody rb in ragdollObject.GetComponentsInChildren<Rigidbody>())
        {
            rb.AddForce(Vector3.up* force ,ForceMode.Impulse);
        }
    }
    
    
        /// <summary>
        /// Each body receives two impulses, one along dir scaled by force and one straight up.
        /// Impulse mode divides by mass, so heavier parts gain less speed.
        /// </summary>
        public void ForceForAllParts(Vector3 dir, GameObject ragdollObject,  float force, float upwardForce =0)
    {
        foreach(Rigidbody rb in ragdollObject.GetComponentsInChildren<Rigidbody>())
        {
            rb.AddForce(dir* force ,ForceMode.Impulse);
            rb.AddForce(Vector3.up * upwardForce, ForceMode.Impulse);
        }
    }


}
