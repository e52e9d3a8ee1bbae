/*
 * Caches the Animator in Start; Activate fires its Smash trigger, so Start must run before
 * Activate is called.
 */
using UnityEngine;

public class HammerController : MonoBehaviour
{
    Animator anim;

    void Start()
    {
        anim = gameObject.GetComponent<Animator>();
    }

   
    void Update()
    {
        
    }

    public void Activate()
    {
        anim.SetTrigger("Smash");
    }
}
