/*
 * Trigger handler that ragdolls and kills any living enemy the touching collider belongs to, and
 * sets off any bomb it touches. A single contact can do both.
 */
using UnityEngine;

public class CollisionController : MonoBehaviour
{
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
        // GetComponentInParent lets a hit on any limb collider resolve to the enemy that owns it.
        EnemyEvents enemy = col.GetComponentInParent<EnemyEvents>();
        BombController bombColl = col.GetComponent<BombController>();
        if (enemy!=null)
        {
            // The isAlive check keeps further contacts from an already ragdolled enemy from
            // killing it a second time.
            if (enemy.isAlive)
            {

                Singleton<RagdollController>.Instance.SetRagdoll(true, enemy.gameObject);
                Singleton<RagdollController>.Instance.SetColliders(true, enemy.gameObject);
                Singleton<EnemyController>.Instance.KillAnEnemy(enemy);
                enemy.StopWalkingTween();


            }

        } if(bombColl!=null)
        {
            bombColl.OnActivate();
        }
        
       

    }
}
