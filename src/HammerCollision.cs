/*
 * On a collision with any object carrying EnemyEvents, logs the hit and kills the enemy if it is
 * still alive.
 */
using UnityEngine;

public class HammerCollision : MonoBehaviour
{

    void Start()
    {
        
    }

  
    void Update()
    {
        
    }

    public void OnCollisionEnter(Collision col)
    {
        EnemyEvents enemy = col.gameObject.GetComponent<EnemyEvents>();
        if (enemy != null)
        {
            Debug.Log("COLLIDED");
            if(enemy.isAlive)
            enemy.KillAvatar();
        }
    }
}
