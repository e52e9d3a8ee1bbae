/*
 * Trap trigger that kills enemies. When a collider enters, it finds EnemyEvents on that object or
 * a parent and calls KillAvatar only while the enemy is alive.
 */
using UnityEngine;

public class SpikeTrapController : MonoBehaviour
{
    private RagdollController _ragdollController;
    private EnemyController _enemyController;


    void Update()
    {
        
    }

    void Start()
    {
        _enemyController = Singleton<EnemyController>.Request();
        _ragdollController = Singleton<RagdollController>.Request();

    }

    private void OnTriggerEnter(Collider col)
    {
        EnemyEvents enemy = col.GetComponentInParent<EnemyEvents>();

        if (enemy != null && enemy.isAlive)
        {
            enemy.KillAvatar();
        }
    }
}
