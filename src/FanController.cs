/*
 * Fan that, while active, pushes every tracked rigidbody along its forward axis and spins its
 * pivot. Activate turns it on with particles for 12 seconds when the level's isFanInfinite is set,
 * or 2 seconds otherwise, then turns it off. Non-kinematic bodies join and leave the push list
 * through OnTriggerEnter and OnTriggerExit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FanController : MonoBehaviour
{
    public List<Rigidbody> PhysicObject = new List<Rigidbody>();
    public float fanPower;
    public GameObject pivot;
    public float turnSpeed = 900;
    public bool active;
    public ParticleSystem fanParticle;
    private LevelBaseController levelBase;

    void Start()
    {
        // levelBase is read here only to pick the run time in ActivateCourutine.
        levelBase = Singleton<LevelController>.Instance.currentLevelObject.GetComponentInChildren<LevelBaseController>();
    }

    // Update is called once per frame
    void Update()
    {
        FanEvent();        
    }

    public void FanEvent(){
        if(active && PhysicObject.Count>0)
        {
            foreach (Rigidbody item in PhysicObject)
            {
                if(item.GetComponent<EnemyEvents>() != null)
                {
                    // Enemies are forced non-kinematic so the push can move them.
                    item.isKinematic = false;
                }
                // The force scales with frame time: fanPower 600 over a 0.02 s frame applies an
                // acceleration of 12 along forward.
                item.AddForce(gameObject.transform.forward * fanPower * Time.deltaTime , ForceMode.Acceleration);                
            }
        }

        if(active == true)
        {
            Debug.Log("Rotating...");
            pivot.transform.Rotate(Vector3.up * turnSpeed * Time.deltaTime, Space.Self);

        }
    }

    public void Activate(){
        StartCoroutine(ActivateCourutine());
    }

    IEnumerator ActivateCourutine()
    {
        active = true;
        fanParticle.Play();
        if (levelBase.isFanInfinite)
        {
            yield return new WaitForSeconds(12);
        }
        else
        {
            yield return new WaitForSeconds(2);
        }
        fanParticle.Stop();
        active = false;
    }

    public void OnTriggerEnter(Collider col)
    {
        Rigidbody rb =  col.GetComponent<Rigidbody>();

        if (rb == null)
            return;
        // Bodies that are kinematic on entry are not added, so they are not pushed.
        if (rb.isKinematic)
            return;

        PhysicObject.Add(rb);
    }

    public void OnTriggerExit(Collider col)
    {
        Rigidbody rb =  col.GetComponent<Rigidbody>();

        if (rb == null)
            return;
        if (rb.isKinematic)
            return;

        PhysicObject.Remove(rb);
    }
}
