/*
 * Fires one cannon ball. A muzzle effect plays, the gun recoils 0.4 units backward over 0.1 s and
 * returns, and a ball spawned at shootPoint gets a heavy continuous-detection rigidbody, a sphere
 * collider and a forward velocity, and is destroyed after one second.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class GunController : MonoBehaviour
{
    public GameObject cannon;
    public GameObject shootPoint;
    public ParticleSystem CannonMuzzle;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Firee(float speed,bool killer,int layer)
    {
        CannonMuzzle.Play();
        Vector3 startPos = transform.position;
        // startPos is captured before the tween starts, so the return leg goes to the original
        // spot.
        transform.DOMove(transform.position - (transform.forward * 0.4f), 0.1f).OnComplete(() => transform.DOMove(startPos, 0.1f));
        
        GameObject ball=Instantiate(cannon, shootPoint.transform.position, Quaternion.identity);
        ball.tag = "Cannon";
       var cannonBall= ball.GetComponent<CannonBallController>();
       cannonBall.isKiller = killer;
       if (cannonBall.isKiller)
       {
           ball.layer = layer ;
       }
       else
       {
           ball.layer = layer;
       }
       
       Rigidbody rigidbody =  ball.AddComponent<Rigidbody>();
       rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
       rigidbody.mass = 1000;
       // Killer balls get a trigger collider, so they reach EnemyEvents.OnTriggerEnter; others
       // collide solidly.
       ball.AddComponent<SphereCollider>().isTrigger = killer;
       rigidbody.velocity = transform.forward * speed;
       Destroy(ball,1f);
        
        
    }
    
}
