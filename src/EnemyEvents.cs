/*
 * Drives one figure's movement, animation and death. Awake builds a skin lookup, and Start fetches
 * the EnemyController and RagdollController singletons, turns the ragdoll off, randomizes speeds
 * and heading, and starts a tween patrol if the state is WalkingTwoPoint. In every other moving
 * state, FixedUpdate pushes the rigidbody along a random flat heading, which a short raycast
 * replaces when blocked. ChangeState sets the state and fires the matching animator trigger.
 * Contact with a smash machine, killer cannon ball, killer metal piece, hammer or punch calls
 * KillAvatar, which hands the body to ragdoll physics.
 */
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using UnityEngine;
using UnityEngine.Serialization;

public class EnemyEvents : MonoBehaviour
{
    [Header("Enemy Parameters")]
    public bool isSafe;
    /// <summary>
    /// When set, Awake builds no skin lookup, so OnSkinChange has no dictionary to read.
    /// </summary>
    public bool isShouldntKill;

    public GameObject hips;
    public SkinnedMeshRenderer[] clothing;


    //private parameters
    private EnemyController _enemyController;
    private RagdollController _ragdollController;
    /// <summary>
    /// WalkTwoPoint reads elements 0 and 1, so a two-point patrol needs at least two entries.
    /// </summary>
    public List<Transform> walkPoints = new List<Transform>();
    /// <summary>
    /// Start overwrites runSpeed and walkSpeed with random values, so inspector values for these
    /// two last only until Start.
    /// </summary>
    public float runSpeed = 4f;
    public float fearRunSpeed = 1f;
    public float walkSpeed = 2f;
    /// <summary>
    /// Unit vector in the XZ plane, set by GetRandomRotation and used for both movement and facing.
    /// </summary>
    private Vector3 randomDirection;
    [HideInInspector] public bool gravited;
    public EnemyState enemyState = EnemyState.None;
    public bool isAlive = true;
    /// <summary>
    /// FixedUpdate moves the figure only while both this and isAlive are true.
    /// </summary>
    [HideInInspector]
    public bool canMove = true;

    private Rigidbody rb;
    private Collider col;

    public Animator anim;

    /// <summary>
    /// Dictionary.Add throws if two entries in skins share a skinType.
    /// </summary>
    Dictionary<SkinType, CharacterSkin> skinDic;

    public Skin[] skins;

    [System.Serializable]
    public struct Skin
    {
        public CharacterSkin characterSkin;
        public SkinType skinType;
    }

    private SkinType currentSkin;
    private Transform currentSkinTransform;

    private void Awake()
    {
        if (!isShouldntKill)
        {
            skinDic = new Dictionary<SkinType, CharacterSkin>();

            for (int i = 0; i < skins.Length; i++)
            {
                skinDic.Add(skins[i].skinType, skins[i].characterSkin);
            }
        }
    }

    private void Start()
    {
        _enemyController = Singleton<EnemyController>.Request();
        _ragdollController = Singleton<RagdollController>.Request();

        // The ragdoll and its colliders are switched off so the animated body is in control until
        // KillAvatar turns them back on.
        _ragdollController.SetRagdoll(false, gameObject);
        _ragdollController.SetColliders(false, gameObject);
        GetRandomRotation();
        // Each figure gets its own pace, e.g. walkSpeed 0.6 and runSpeed 2.3, so a crowd does not
        // move in step.
        walkSpeed = Random.Range(.3f, 1f);
        runSpeed = Random.Range(2f, 2.5f);
        rb = GetComponent<Rigidbody>();
        col = GetComponent<Collider>();

        // Physics-driven movement needs a non-kinematic body; WalkTwoPoint switches it to
        // kinematic so its tweens are not fought by physics.
        rb.isKinematic = false;
        col.enabled = true;

        // Does nothing unless the state was already WalkingTwoPoint when Start ran.
        WalkTwoPoint();

        
    }

    /// <summary>
    /// Hides every skin, shows the chosen one and repoints anim, hips and clothing at it; an
    /// unknown key throws KeyNotFoundException.
    /// </summary>
    public void OnSkinChange(SkinType skinToChange)
    {
        foreach (var item in skins)
        {
            item.characterSkin.gameObject.SetActive(false);
        }
        
        Debug.Log("Changed skins");
        CharacterSkin characterSkin = skinDic[skinToChange];

        characterSkin.gameObject.SetActive(true);
        anim = characterSkin.transform.GetComponentInChildren<Animator>();
        hips = characterSkin.hips;
        currentSkin = skinToChange;
        clothing = characterSkin.clothing;
        currentSkinTransform = characterSkin.transform;
    }

    private void FixedUpdate()
    {
        if (isAlive && canMove)
        {
            // The two-point patrol is moved by tweens, so the physics step must not move it as
            // well.
            if (enemyState == EnemyState.WalkingTwoPoint)
                return;

            Vector3 forward = transform.TransformDirection(Vector3.forward) * 10;
            Debug.DrawRay(transform.position + Vector3.up, forward, Color.green);

            // The heading is checked before the move so a blocked direction is swapped before the
            // figure steps into it.
            RaycastCheck();
            
            
            if (enemyState == EnemyState.Walking)
                WalkRandom();

            if (enemyState == EnemyState.Running)
                RunRandom();

            
            // FearRunLeft only turns the figure; no translation is applied here.
            if(enemyState==EnemyState.FearRunLeft)
                FearWalk();
            
        }
    }
    

    public void WalkTwoPoint()
    {
        if (enemyState == EnemyState.WalkingTwoPoint)
        {
            rb.isKinematic = true;
            
           // Both targets keep the figure's current height, so the patrol moves only across the
           // floor.
           var targetPos = new Vector3( walkPoints[0].position.x,transform.position.y,walkPoints[0].position.z);
           var ToGoBack = new Vector3( walkPoints[1].position.x,transform.position.y,walkPoints[1].position.z);
           // The figure's own id lets StopWalkingTween kill its patrol tweens at once. Each leg takes 3
           // s, and finishing the return leg calls this method again, so the loop runs while the
           // state stays WalkingTwoPoint.
           transform.DOLookAt(targetPos,0.4f).SetId(this);
           
           transform.DOMove(targetPos, 3f).SetDelay(0.2f).SetEase(Ease.Linear).SetId(this).OnStart(
               () =>
               {
                   anim.SetTrigger("Walk");
               }).OnComplete(() =>
               {
                   transform.DOLookAt(ToGoBack,0.4f).SetId(this);
                   transform.DOMove(ToGoBack, 3f).SetEase(Ease.Linear).SetId(this).OnComplete(() =>
                   {
                       WalkTwoPoint();
                   });
               });
        }
    }

    public void SetRigidbodyGravity()
    {
        _ragdollController.SetRbGravities(false, gameObject);
    }
    
    public void FearWalk()
    {
        // Faces local -X; position is left unchanged.
        transform.localRotation = Quaternion.LookRotation(Vector3.left);
    }

    public void WalkRandom()
    {
        // Step length is speed times time step, e.g. walkSpeed 0.5 with a 0.02 s step moves 0.01
        // units.
        rb.MovePosition(transform.position+randomDirection*(walkSpeed * Time.deltaTime));
        transform.rotation = Quaternion.LookRotation(randomDirection);
        
    }
    public void RunRandom()
    {
        rb.MovePosition(transform.position+ randomDirection*(runSpeed * Time.deltaTime));
        transform.rotation = Quaternion.LookRotation(randomDirection);
    }

    public void GetRandomRotation()
    {
        // Random X and Z in -1..1, normalized so that speed alone sets the step length.
        randomDirection =new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f));
        randomDirection = randomDirection.normalized;
    }

    void RaycastCheck()
    {
        RaycastHit hit;
        // Two rays of length 1, one from 1 unit above the pivot and one from the pivot; a hit on
        // either picks a new heading, which is itself tested on the next physics step.
        if (Physics.Raycast(transform.position + Vector3.up, randomDirection.normalized, out hit, 1f)||Physics.Raycast(transform.position , randomDirection.normalized, out hit, 1f))
        {
            GetRandomRotation();
        }
    }


    /// <summary>
    /// Running and FearRunLeft share the Run trigger, and Walking and WalkingTwoPoint share Walk;
    /// None sets no trigger. Setting WalkingTwoPoint does not start the patrol, so WalkTwoPoint
    /// must still be called.
    /// </summary>
    public void ChangeState(EnemyState state)
    {
        enemyState = state;
        if (state is EnemyState.Running)
        {
            anim.SetTrigger("Run");
        }

        if (state is EnemyState.Walking)
        {

            anim.SetTrigger("Walk");
        }

        if (state is EnemyState.FearRunLeft)
        {
            anim.SetTrigger("Run");

        }

        if (state is EnemyState.Standing)
        {
            anim.SetTrigger("Idle");
        }
        if (state is EnemyState.WalkingTwoPoint)
        {
            anim.SetTrigger("Walk");
        }
        if (state is EnemyState.Win)
        {
            anim.SetTrigger("Win");
        }
    }

    public void StopWalkingTween()
    {
        // Kills every tween whose id is this component, which covers all patrol look and move
        // tweens.
        DOTween.Kill(this);
    }

    /// <summary>
    /// The death is reported to EnemyController before ragdoll physics and colliders are turned on;
    /// then the figure's patrol stops.
    /// </summary>
    public void KillAvatar()
    {
        _enemyController.KillAnEnemy(gameObject.GetComponent<EnemyEvents>());
        _ragdollController.SetRagdoll(true, gameObject);
        _ragdollController.SetColliders(true, gameObject);
        StopWalkingTween();
    }

    public void OnCollisionEnter(Collision col)
    {
        CannonBallController cannonBall = col.gameObject.GetComponent<CannonBallController>();
        MetalMovement metalMovement = col.gameObject.GetComponent<MetalMovement>();
        HammerCollision hammerCollision = col.gameObject.GetComponent<HammerCollision>();
        PunchCollision punchCollision = col.gameObject.GetComponent<PunchCollision>();
        // Unlike the other branches, the smash machine kills without checking isAlive.
        if (col.transform.tag == "SmashMachine")
        {
            KillAvatar();            
        }

        if (cannonBall != null)
        {
            if (cannonBall.isKiller && isAlive)
            {
                KillAvatar();
                // The upward push is applied after KillAvatar so the ragdoll parts are already
                // physical: 10 for cannon balls, 30 for metal.
                _ragdollController.UpwardForceForAllParts(gameObject, 10f);
            }
        }

        if (metalMovement != null)
        {
            if (metalMovement.isKiller && isAlive)
            {
                KillAvatar();
                _ragdollController.UpwardForceForAllParts(gameObject, 30f);
            }
        }

        if (hammerCollision != null)
        {
            if (isAlive)
            {
                KillAvatar();
            }
        }

        if (punchCollision != null)
        {
            if (isAlive)
            {
                KillAvatar();
            }
        }
    }


    /// <summary>
    /// Killer cannon balls carry trigger colliders, so they arrive here, not in OnCollisionEnter,
    /// and push with 30; metal and the smash machine are not checked here.
    /// </summary>
    public void OnTriggerEnter(Collider col)
    {
        CannonBallController cannonBall = col.gameObject.GetComponent<CannonBallController>();
        HammerCollision hammerCollision = col.gameObject.GetComponent<HammerCollision>();
        PunchCollision punchCollision = col.gameObject.GetComponent<PunchCollision>();
        if (cannonBall != null)
        {
            if (cannonBall.isKiller && isAlive)
            {
                KillAvatar();
                _ragdollController.UpwardForceForAllParts(gameObject, 30f);
            }
        }

        if (hammerCollision != null)
        {
            if (isAlive)
            {
                KillAvatar();
            }
        }

        if (punchCollision != null)
        {
            if (isAlive)
            {
                KillAvatar();
            }
        }
    }
}
