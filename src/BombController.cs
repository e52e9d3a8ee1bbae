/*
 * Explodes a bomb once. It plays the bomb's particle, hides the listed renderers and loosens its
 * child bodies, then pushes every rigidbody within radius. Any enemy found in that radius is
 * killed and ragdolled. A quarter second later, any other bomb in range is set off. The
 * isExploaded flag guards OnActivate, so chain reactions between neighbouring bombs end instead of
 * looping. The radius is drawn as a yellow wire sphere while the object is selected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombController : MonoBehaviour
{
    public float explotionForce = 100;
    public float explosionUpward = 4;
    public float radius;
    public ParticleSystem bombParticle;
    public List<MeshRenderer> CloseRendererList = new List<MeshRenderer>();
    public Vector3 demo;
    public bool isExploaded;
    // Start is called before the first frame update
    void Start()
    {
        bombParticle = this.gameObject.GetComponentInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {

    }


  

    [NaughtyAttributes.Button("OnActivate")]
    public void OnActivate()
    {
        if (!isExploaded)
        {
            // The flag is set before any other work, so a bomb that a chain reaches again,
            // including through its own collider in the sphere, returns at once.
            isExploaded = true;
            if (bombParticle != null)
                bombParticle.Play();
            // This runs before the sphere query, so freed child bodies inside the radius are found
            // and pushed. The bomb's own body, made kinematic there, is not moved by the explosion
            // force.
            ExplotionRenderAndPhysicEvents();



            Collider[] colliders = Physics.OverlapSphere(transform.position, radius);
            foreach (Collider col in colliders)
            {

                // Only colliders whose own object has a Rigidbody are acted on; a collider whose
                // body sits on a parent is skipped.
                Rigidbody rb = col.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    EnemyEvents enemy = rb.gameObject.GetComponent<EnemyEvents>();
                    if (enemy != null)
                    {

                        // The direction is the unit vector from bomb to enemy. Force 35 is passed,
                        // so ForceForAllParts receives 35 and 70.
                        WhenEnemiesInRange(enemy, (enemy.transform.position - this.transform.position).normalized, 35);

                    }
                    // The coroutine is started for every collider with a body; the BombController
                    // check happens after the delay.
                    StartCoroutine(ChainReaction(col));

                    // AddExplosionForce weakens the push with distance up to radius, and
                    // explosionUpward also lifts the bodies it hits.
                    rb.AddExplosionForce(explotionForce, transform.position, radius, explosionUpward);
                }


            }

        }
    }

    public void ExplotionRenderAndPhysicEvents()
    {
        Collider col = GetComponent<Collider>();
        if (col != null)
        {
            col.isTrigger = true;
        }
        // Each renderer in CloseRendererList is disabled; an empty list hides nothing.
        foreach (MeshRenderer item in CloseRendererList)
        {
            item.enabled = false;
        }
        foreach (Rigidbody item in this.gameObject.GetComponentsInChildren<Rigidbody>())
        {
            item.isKinematic = false;
        }
        // Set after the loop, which also takes the bomb's own body.
        this.gameObject.GetComponent<Rigidbody>().isKinematic = true;

    }
    IEnumerator ChainReaction(Collider col)
    {
        // The 0.25 s delay spaces chained explosions out instead of setting off all neighbours in
        // the same frame.
        yield return new WaitForSeconds(.25f);
        BombController bomb = col.GetComponent<BombController>();
        if (bomb != null)
        {
            // isExploaded is checked again after the wait, since another chain may have set this
            // bomb off in the meantime.
            if (!bomb.isExploaded)
                bomb.OnActivate();
        }
    }
    public void WhenEnemiesInRange(EnemyEvents enemy, Vector3 dir, float force)
    {
        // The enemy is killed before its ragdoll parts receive the push.
        enemy.KillAvatar();
        Singleton<RagdollController>.Instance.ForceForAllParts(dir, enemy.gameObject, force,force*2);

    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(this.transform.position, radius);
    }
}
