/*
 * Sends a bee after every enemy once a cannon ball hits this object, then kills all enemies two
 * seconds later. OnTriggerEnter starts ChaseTheEnemies. That method first breaks this object apart
 * through Destruction and switches every enemy to running. It then schedules the kill coroutine
 * and spawns one BeeChase-driven clone for each entry in the enemy list that Start took from
 * EnemyController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeeController : MonoBehaviour
{

    public List<EnemyEvents> enemies = new List<EnemyEvents>();
    private LevelBaseController _levelController;
    public GameObject bee;
    private bool startChasing = false;
    // Start is called before the first frame update
    void Start()
    {
        enemies = Singleton<EnemyController>.Instance.enemies;
    }

    // Update is called once per frame
    void Update()
    {

    }

    [NaughtyAttributes.Button("BEES ACTIVATE")]
    public void ChaseTheEnemies()
    {
        Destruction();

        Singleton<EnemyController>.Instance.ChangeAllEnemiesState(EnemyState.Running);
        // The kill does not wait for the bees to arrive; it runs on a fixed 2 second timer started
        // here.
        StartCoroutine(EnemiesDeadTime());
        // One bee per enemy; with an empty list no bee spawns, but the kill coroutine still runs.
        for (int i = 0; i < enemies.Count; i++)
        {
            GameObject BeeClone = Instantiate(bee, this.transform.position, Quaternion.identity);
            BeeClone.transform.parent=Singleton<DeskController>.Instance.levelReferance.transform;
            BeeChase beeChase = BeeClone.AddComponent<BeeChase>();
            beeChase.speed = 20;
            beeChase.target = enemies[i].gameObject;
            // isActive is set last, after speed and target, so BeeChase only starts moving once it
            // has a target.
            beeChase.isActive = true;

        }
    }

    IEnumerator EnemiesDeadTime()
    {
        yield return new WaitForSeconds(2f);
        Debug.Log("ALL ENEMIES DEATH");

        Singleton<EnemyController>.Instance.KillAllEnemies();

    }
    public void OnTriggerEnter(Collider col)
    {
        if (col.GetComponent<CannonBallController>() != null)
        {
            ChaseTheEnemies();
        }

    }

    public void Destruction()
    {
        // GetComponentsInChildren also returns the root's own Rigidbody, so the root is loosened
        // here too and then made kinematic again below.
        foreach (Rigidbody item in this.gameObject.GetComponentsInChildren<Rigidbody>())
        {
            item.isKinematic = false;
            // Each object that has a Rigidbody must also carry a Collider, because
            // GetComponent<Collider> is used without a check.
            item.gameObject.GetComponent<Collider>().isTrigger = false;

        }
        this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        // With the root collider disabled, further cannon-ball contacts on the root can no longer
        // start another chase.
        this.gameObject.GetComponent<Collider>().enabled = false;
      
    }
}
