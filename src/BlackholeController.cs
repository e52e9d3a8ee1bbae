/*
 * Runs a black hole attack in two steps. Activate shows and plays the missile and hole particles
 * and raises isActivated, and the next Update consumes that flag and starts the tween chain. The
 * missile flies to the hole in half a second and hides, then the hole scales to one over 0.6
 * seconds. After that, each tracked enemy that is still alive is killed, given gravity, and pulled
 * two units below the hole while shrinking to nothing. The trigger callbacks keep the list of
 * enemies inside.
 */
using DG.Tweening;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;


public class BlackholeController : MonoBehaviour
{
    public bool isActivated;
    public GameObject missile;
    public GameObject hole;
    public Transform startPosition;
    /// <summary>
    /// Enemies are added on trigger enter only if alive and removed on exit. The list is read only
    /// when the hole finishes growing, so it reflects who is inside at that moment.
    /// </summary>
    private List<EnemyEvents> enemiesInCircle = new List<EnemyEvents>();


    private Vector3 goPosition;
    private Vector3 startScale;


    private void Start()
    {
        startScale = this.gameObject.transform.localScale;
        goPosition = transform.position;
    }

    private void Update()
    {
        if(isActivated)
        {
            // Cleared at once so each activation starts the tween chain a single time.
            isActivated = false;
            missile.transform.DOMove(hole.transform.position, 0.5f).OnComplete(() => {
               missile.SetActive(false);
               hole.transform.DOScale(Vector3.one, 0.6f).OnComplete(() => {
                    foreach(EnemyEvents item in enemiesInCircle)
                    {
                        // Checked again because an enemy may have died after entering the circle.
                        if(item.isAlive)
                        {
                            item.KillAvatar();
                            item.SetRigidbodyGravity();
                            item.transform.DOMove(hole.transform.position + Vector3.down * 2, 1);
                            item.transform.DOScale(Vector3.zero, 1);
                        }
                        
                    }
                });
            });
        }
    }

    /// <summary>
    /// NaughtyAttributes draws an inspector button labelled ActivateButton that calls this method.
    /// </summary>
    [Button("ActivateButton")]
    public void Activate()
    {
        hole.SetActive(true);
        missile.SetActive(true);
        missile.GetComponent<ParticleSystem>().Play();
        hole.GetComponent<ParticleSystem>().Play();
        isActivated = true;
    }

    public void OnTriggerEnter(Collider col)
    {
        EnemyEvents enemyEvents = col.GetComponent<EnemyEvents>();
        if (enemyEvents != null)
        {
            if(enemyEvents.isAlive)
            enemiesInCircle.Add(enemyEvents);
        }
    }

    public void OnTriggerExit(Collider col)
    {
        EnemyEvents enemyEvents = col.GetComponent<EnemyEvents>();
        if (enemyEvents != null)
        {
            enemiesInCircle.Remove(enemyEvents);
        }
    }
}
