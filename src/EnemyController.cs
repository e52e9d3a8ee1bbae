/*
 * Tracks the loaded level's enemies and turns their deaths into a win or a loss. On level load it
 * finds the level base, splits its EnemyEvents into killable enemies and a character that must
 * survive, applies the current skin and start state, and announces the list. Each death raises
 * anEnemyDied, which rebuilds the list from the hierarchy; when no killable enemy remains, a
 * delayed coroutine lowers the desk buttons and completes the level unless the protected character
 * is dead. Other methods switch physics, ragdolls, rotation and movement for the whole list.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class EnemyController : Singleton<EnemyController>
{
    #region Fields

    private LevelController _levelController;
    private UIController uiController;
    private DeskController _deskController;
    private SkinController skinController;
    public LevelBaseController levelBase;
    private RagdollController _ragdollController;
    public Material deadEnemyMaterial;
    public AudioClip clip;
    public AudioClip winClip;
    
    public bool enemiesAreSafe = true;
    
    
    public List<EnemyEvents> enemies = new List<EnemyEvents>();

    public EnemyEvents safeCharacter;
    
    public UnityEvent<List<EnemyEvents>> enemiesInitialized;
    public UnityEvent anEnemyDied;
    public int totalEnemyCountOnLevel; 
    #endregion

    #region Unity API

    protected override void Awake()
    {
        base.Awake();
        // Created here, replacing any inspector value, so listeners added in other Start methods
        // land on this instance.
        enemiesInitialized = new UnityEvent<List<EnemyEvents>>();
    }

    private void Start()
    {
        _levelController = Singleton<LevelController>.Request();
        _deskController = Singleton<DeskController>.Request();
        uiController = Singleton<UIController>.Request();
        _ragdollController = Singleton<RagdollController>.Request();
        // Order matters: levelBase is set before SetAllEnemies scans it, and the UI count check
        // runs after the list is built.
        _levelController.onLevelLoaded.AddListener(SetLevelBase);
        _levelController.onLevelLoaded.AddListener(SetAllEnemies);
        _levelController.onLevelLoaded.AddListener(uiController.CheckEnemyCount);
        anEnemyDied.AddListener(CheckEnemyCountAndUpdateParameters);
        skinController = Singleton<SkinController>.Request();
        skinController.OnSkinChange.AddListener(ChangeEnemySkinsInRuntime);

    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.A))
            SetAllEnemiesRagdoll(true);
    }

    #endregion

    #region Methods


    #region Enemies
    
    public void SetLevelBase()
    {
        levelBase = _levelController.currentLevelObject.GetComponentInChildren<LevelBaseController>();
    }

    public void KillAnEnemy(EnemyEvents enemyEvents)
    {
        enemyEvents.isAlive = false;
        
        Singleton<SoundController>.Instance.PlayAudio(clip, false, 1f, 0f, 0.7f);
        Singleton<HapticFeedbackController>.Instance.VibrateMedium();
        
        
        SetLayerRecursively(enemyEvents.gameObject, 10);

        foreach (var clothing in enemyEvents.clothing)
        {
            clothing.material = deadEnemyMaterial;
        }
        
        // Killing the protected character opens the lose scene at once and skips anEnemyDied, so
        // no win check follows; it still gets the dead material and layer.
        if (enemyEvents.isShouldntKill)
        {
            uiController.OpenLoseScene();
            return;
        }
        
        anEnemyDied.Invoke();
    }

    public void SetLayerRecursively(GameObject go, int layerNumber)
    {
        // Passing true returns the root's own Transform and inactive descendants too, so the whole
        // hierarchy changes layer.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    public void SetAllEnemies()
    {
        enemies.Clear();
        // A protected character becomes safeCharacter instead of joining the list; if several
        // exist, the last one found is kept.
        foreach (var item in levelBase.GetComponentsInChildren<EnemyEvents>())
        {
            if (!item.isShouldntKill)
            {
                enemies.Add(item);
            }
            else
            {
                safeCharacter = item;
            }
        }
        ChangeEnemySkins();
        ChangeAllEnemiesState(levelBase.startEnemyState);
        totalEnemyCountOnLevel = enemies.Count;
        enemiesInitialized.Invoke(enemies);
        
    }
    /// <summary>
    /// Also shown as an inspector button by NaughtyAttributes; every enemy is put back in the
    /// level's start state after reskinning.
    /// </summary>
    [Button("ChangeSkinsInRunTime", EButtonEnableMode.Always)]
    private void ChangeEnemySkinsInRuntime(SkinType skinType)
    {
        ChangeEnemySkins();
        ChangeAllEnemiesState(levelBase.startEnemyState);
    }

    private void ChangeEnemySkins()
    {
        foreach (var enemyEvents in enemies)
        {
            enemyEvents.OnSkinChange(Singleton<SkinController>.Instance.currentSkin);
        }
    }
    
    public void ChangeEnemiesRb(bool isActive)
    {
        foreach (var enemyEvents in enemies)
        {
            // The flag goes straight to isKinematic, so true takes enemies out of physics.
            enemyEvents.GetComponent<Rigidbody>().isKinematic = isActive;
        }    
    }

    
    public void ChangeAllEnemiesState(EnemyState state)
    {
        foreach (var enemyEvents in enemies)
        {
            enemyEvents.ChangeState(state);
        } 
    }

    public void SetAllEnemiesRagdoll(bool isActive)
    {
        foreach (var enemyEvents in enemies)
        {
            _ragdollController.SetRagdoll(isActive, enemyEvents.gameObject);
            _ragdollController.SetColliders(isActive, enemyEvents.gameObject);
            enemyEvents.canMove = !isActive;
        }
    }

    public void KillAllEnemies()
    {
        foreach (var enemyEvents in enemies)
        {
            // Enemies flagged isSafe are skipped; anEnemyDied is raised once after the loop, so
            // the list is rebuilt only after iteration ends.
            if (!enemyEvents.isSafe)
            {
                Singleton<SoundController>.Instance.PlayAudio(clip, false, 1f, 0f, 0.7f);
                Singleton<HapticFeedbackController>.Instance.VibrateHeavy();
                
                _ragdollController.SetRagdoll(true, enemyEvents.gameObject);
                _ragdollController.SetColliders(true, enemyEvents.gameObject);
                enemyEvents.canMove = false;
                enemyEvents.isAlive = false;

                foreach (var clothing in enemyEvents.clothing)
                {
                    clothing.material = deadEnemyMaterial;
                }
            }
        }
        
        anEnemyDied.Invoke();
    }

    public void RotateAllEnemies(float duration)
    {
        foreach (var enemy in enemies)
        {
            // Made kinematic so physics does not move the body while the tween writes its
            // rotation.
            enemy.GetComponent<Rigidbody>().isKinematic = true;
            var pos = enemy.transform.localEulerAngles;
            float x = 0;
            // Tweens a local value from 0 to 180 over duration seconds and writes it to the z
            // angle, keeping the captured x and y.
            DOTween.To(() => x, value => x = value, 180, duration).OnUpdate(()=>
            { 
                pos.z = x;
                enemy.transform.localEulerAngles = pos;
            });
           
                
        }
    }
    
    public void CheckEnemyCountAndUpdateParameters()
    {
        // Rebuilt from the hierarchy rather than removing one entry, so deaths by any path are
        // dropped and the protected character is never included.
        enemies.Clear();
        
        foreach (var item in levelBase.GetComponentsInChildren<EnemyEvents>())
        {
            if (item.isAlive && !item.isShouldntKill)
            {
                enemies.Add(item);
            }
        }
        totalEnemyCountOnLevel = enemies.Count;
        uiController.CheckEnemyCount();

        if (enemies.Count == 0)
        {
            StartCoroutine(EnemyCheckCourutine());
        }
    }

    private IEnumerator EnemyCheckCourutine()
    {
        // After one second, a dead protected character cancels the win.
        yield return new WaitForSeconds(1f);
        if (safeCharacter != null)
        {
            Debug.Log("safeCharacterFounded");
            if (! safeCharacter.isAlive)
            {
                Debug.Log("returned");
                yield break;
            }
        }   

        Debug.Log("CHECKING LEVEL ALL ENEMIES DEAD");
        // Raised buttons are lowered before the win sound; LevelUp completes the level half a
        // second later.
        _deskController.AllButtonsDeactive();
        Singleton<SoundController>.Instance.PlayAudio(winClip, false, 1f, 0f, 0.7f);
        Singleton<HapticFeedbackController>.Instance.VibrateSuccess();
        StartCoroutine(LevelUp());
    }

    public Vector3 RandomPointInBounds(Bounds bounds) {
     
        // Each axis is drawn on its own between the box's min and max.
        return new Vector3(Random.Range(bounds.min.x, bounds.max.x), 
            UnityEngine.Random.Range(bounds.min.y, bounds.max.y), 
            UnityEngine.Random.Range(bounds.min.z, bounds.max.z));
       
    }

    public void AllEnemiesGoToAArea(Collider col)
    {
        // Walking is set on every listed enemy, including dead or gravited ones that are not
        // moved.
        ChangeAllEnemiesState(EnemyState.Walking);
        foreach (var enemy in enemies)
        {
            if (enemy.isAlive && !enemy.gravited)
            {
                // x and z come from two separate draws while y stays at the enemy's height; bounds
                // (0,0,0)–(4,2,4) may give (1.3, y, 3.7).
                var pos = new Vector3(RandomPointInBounds(col.bounds).x, enemy.transform.position.y,RandomPointInBounds(col.bounds).z);
                enemy.transform.DOMove(pos , 1f).OnComplete((() =>
                {
                    enemy.GetComponent<Rigidbody>().isKinematic = true;
                    enemy.ChangeState(EnemyState.Win);
                }));
            }
        }
       
    }

    public void OpenAllEnemiesRb(bool active)
    {
        // True turns physics on by clearing isKinematic, for the protected character too, and
        // stops any walking tween.
        if (safeCharacter != null)
        {
            safeCharacter.GetComponent<Rigidbody>().isKinematic = !active;
            safeCharacter.StopWalkingTween();
        }
        foreach (var enemy in enemies)
        {
            enemy.GetComponent<Rigidbody>().isKinematic = !active;
            enemy.StopWalkingTween();
        }
    }

    private IEnumerator LevelUp()
    {
        yield return new WaitForSeconds(0.5f);
        uiController.CompleteGame();
    }

    public int GetEnemyCount()
    {
        int count = 0;

        // Counts from the hierarchy, not the cached list, so the result reflects isAlive now, even
        // before anEnemyDied has rebuilt the list.
        foreach (var item in levelBase.GetComponentsInChildren<EnemyEvents>())
        {
            if (item.isAlive && !item.isShouldntKill)
            {
                count++;
            }
        }

        return count;
        
    }
    
    #endregion

    #endregion
}
