/*
 * Spawns UI image particles that burst out from a source point and then fly to a fixed aim point,
 * pooling them as children of this object. burst reuses hidden particles and creates more only as
 * needed. It chains two DOTween moves per particle: an ease-out burst to a random point in a ring
 * while the particle grows, then a linear flight to aimPoint while it shrinks. activeParticles
 * counts particles in flight. Each arrival hides its particle and fires onPartcileArrived, and
 * onParticleCompleted fires for the last one. Listeners on both events are removed once the count
 * reaches zero, so callers subscribe again before each burst.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MoneyParticle : MonoBehaviour
{
    public RectTransform aimPivot;
    public Vector2 aimPoint;
    [SerializeField] public Sprite particleSprite;
    /// <summary>
    /// burstRadius, burstDuration, moveDuration, maxScale and minScale are x-to-y ranges, and each
    /// particle draws its own value from each range.
    /// </summary>
    public Vector2 burstRadius;
    private GameController gameController;
    public Vector2 burstDuration, moveDuration;

    public int activeParticles { get; private set; } = 0;
    /// <summary>
    /// Holds every particle ever created, whether shown or hidden, and is the source the pool is
    /// rebuilt from.
    /// </summary>
    private readonly List<RectTransform> particles = new List<RectTransform>();
    public void Start()
    {
        // The aim point is captured once from the pivot's world position, so moving the pivot
        // later does not change where particles fly.
        aimPoint = aimPivot.position;
        gameController = Singleton<GameController>.Request();
    }
    
    
    /// <summary>
    /// Adding the Image gives the object a RectTransform, which is what the pool stores. The object
    /// starts inactive so it stays hidden until burst uses it.
    /// </summary>
    private void addParticle(List<RectTransform> _pool)
    {
        var g = new GameObject("Particle");
        g.transform.SetParent(transform);
        g.SetActive(false);

        var img = g.AddComponent<Image>();
        img.sprite = particleSprite;

        _pool.Add(g.GetComponent<RectTransform>());
    }

    public void burst(int numberOfParticle, Vector2 source)
    {
        // The pool takes the particles that have landed and are hidden, and adds new ones only
        // for what is missing.
        var pool = particles.FindAll(particle => !particle.gameObject.activeSelf);
        // Example: with 3 hidden particles and a request for 5, two new ones are created and
        // appended to both the pool and the master list.
        while (pool.Count < numberOfParticle)
        {
            addParticle(pool);
            particles.Add(pool[pool.Count - 1]);
        }
        
        for (var i = 0; i < numberOfParticle; i++)
        {
            pool[i].gameObject.SetActive(true);
            
            pool[i].position = source;

            var randomAngle = Random.Range(0, 2*Mathf.PI);
            // The angle is in radians, and the distance is drawn between burstRadius.x and
            // burstRadius.y, so targets land in a ring around the source.
            var burstAim = source + new Vector2(Mathf.Cos(randomAngle), Mathf.Sin(randomAngle)) * Random.Range(burstRadius.x, burstRadius.y);
            var dur = Random.Range(burstDuration.x, burstDuration.y);
            var moveDur = Random.Range(moveDuration.x, moveDuration.y);

            // The loop variable is shared across iterations, so the tween callbacks capture this
            // copy to keep pointing at their own particle.
            var exitIndex = i;

            var maxRandomScale = Random.Range(maxScale.x, maxScale.y);
            var minRandomScale = Random.Range(minScale.x, minScale.y);
            pool[i].transform.localScale = Vector3.one * minScale;
            
            pool[exitIndex].DOMove(burstAim, dur).SetEase(Ease.OutCubic).OnUpdate(() =>
                {
                    // The ratio is distance covered over the full burst distance, 0 at the source
                    // and 1 at burstAim, so halfway out the scale is midway between the two drawn
                    // scales.
                    var ratio = Vector3.Distance(pool[exitIndex].position, source) / Vector3.Distance(burstAim, source);
                    pool[exitIndex].transform.localScale = Mathf.Lerp(minRandomScale, maxRandomScale, ratio) * Vector3.one;
                }).
                OnComplete(() => pool[exitIndex].DOMove(aimPoint, moveDur).SetEase(Ease.Linear).OnComplete(()=>
                {
                    // Completion fires when the last particle still flying lands.
                    if (activeParticles == 1)
                    {
                        onParticleCompleted.Invoke();
                    }
                    // Completion is invoked before particleArrivedAim decrements the counter,
                    // which is why the check above compares against 1 and not 0.
                    particleArrivedAim(exitIndex, pool);
                }).OnUpdate(() =>
                {

                    // This ratio measures distance from the source, not progress along this leg.
                    // With a burst radius of 50 and an aim 500 away, it starts near 0.1 and
                    // reaches 1 at the aim, ending at the minimum scale.
                    var ratio = Vector3.Distance(pool[exitIndex].position, source) / Vector3.Distance(aimPoint, source);
                    pool[exitIndex].transform.localScale = Mathf.Lerp(maxRandomScale, minRandomScale, ratio) * Vector3.one;
                }));


            // The counter rises when the tweens are scheduled, so it counts particles from launch
            // until arrival.
            activeParticles += 1;
        }
        
    }

    private void particleArrivedAim(int i, List<RectTransform> _pool)
    {
        // Finishes any tween still targeting this transform before the particle is hidden for
        // reuse.
        DOTween.Complete(_pool[i].transform);
        _pool[i].gameObject.SetActive(false);
        _pool[i].transform.localScale = Vector3.one * maxScale;
        activeParticles -= 1;
        onPartcileArrived.Invoke();
        clearEvents();
        
    }

    public int initialPoolCount = 100;
    public Vector2 maxScale = new Vector2(0.3f, 0.4f);
    public Vector2 minScale = new Vector2(0.1f, 0.2f);
    public UnityEvent onPartcileArrived = new UnityEvent();
    public UnityEvent onParticleCompleted = new UnityEvent();

    public void clearEvents()
    {
        // Runs on every arrival. The coroutine waits until no particle is in flight, so listeners
        // survive until the whole burst has landed.
        StartCoroutine(_clearEvents());
    }

    private IEnumerator _clearEvents()
    {
        while (activeParticles != 0) yield return null;
        
        onPartcileArrived.RemoveAllListeners();
        onParticleCompleted.RemoveAllListeners();
    }
}
