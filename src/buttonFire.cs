/*
 * Fire button on a level's desk. One press plays the flame, and in an oil room it sets off an
 * explosion that kills every enemy. OnMouseDown checks the press and locks the desk, then
 * FireCourutine runs the timed sequence. SetAllVariables must first have found the flame,
 * explosion, collider, optional blend effect and oil in the level.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class buttonFire : ButtonController
{
    private FireAreaParticle _fireAreaParticle;
    private FlameParticle _flameParticle;
    private CollisionController _collisionController;
    private GameObject oil;
    private ParticleSystem flame;
    private ParticleSystem flameExplotion;
    
    private FanController _fanController;
    
    private flameBlendController _flameParticleblend;
    private ParticleSystem flameBlend;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
 
    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();

        // Presses are ignored while the desk is locked, while the skin panel is open, and after
        // this button has been used once.
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive)
        {
            return;
        }
        
        if (!isActive)
        {
            return;
        }
        
        isActive = false;
        // Locking the desk blocks every other button until ResetParameters in UIController unlocks
        // it.
        _deskController.buttonsCanToucheable = false;

        StartCoroutine(FireCourutine());
        
        Singleton<SoundController>.Instance.PlayAudio(_deskController.click, false);
        Singleton<HapticFeedbackController>.Instance.VibrateMedium();
    }

    IEnumerator FireCourutine()
    {
        _deskController.ButtonDeactivate(this.gameObject.GetComponent<ButtonController>().ButtonType, this.gameObject.GetComponent<ButtonController>());

        flame.Play();

        // Looked up on each press. When the level has an active fan, the blend effect plays if
        // present and the flame's collider widens to 10 on X and Z over 0.5 s.
        _fanController = levelBase.GetComponentInChildren<FanController>();

        _collisionController.gameObject.SetActive(true);

        if (_fanController != null && _fanController.active)
        {
            if (flameBlend != null)
            {
                flameBlend.Play();
            }
            
            _collisionController.transform.DOScaleX(10, 0.5f);
            _collisionController.transform.DOScaleZ(10, 0.5f);
        }
        
        
        Singleton<SoundController>.Instance.PlayAudio(clip, true, 1.5f);
        // At 0.5 s an oil room explodes and enemies start running unless already safe; at 1.5 s
        // the oil hides and all enemies die. The flame stops 1 s after that, at 1.5 s without oil
        // or 2.5 s with it, and the explosion effect stops 1 s later.
        yield return new WaitForSeconds(0.5f);
        if (levelBase.roomSituation == LevelBaseController.RoomSituation.Oil)
        {
            flameExplotion.Play();
            Singleton<SoundController>.Instance.PlayAudio(clip, true, 1.5f);
            if (!_enemyController.enemiesAreSafe)
            {
                _enemyController.ChangeAllEnemiesState(EnemyState.Running);
            }
            yield return new WaitForSeconds(1f);
            if (oil != null)
            {
                oil.SetActive(false);
            }
            // Clearing the situation means a later fire in this room does not explode again.
            levelBase.roomSituation = LevelBaseController.RoomSituation.None;
            _enemyController.KillAllEnemies();
        }
        yield return new WaitForSeconds(1f);
        _collisionController.gameObject.SetActive(false);
        flame.Stop();
        
        if (flameBlend != null)
        {
            flameBlend.Stop();
        }
        
        yield return new WaitForSeconds(1f);
        flameExplotion.Stop();
        
        
        
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();

        // The fields are set only if levelBase lists a FIRE button, which FireCourutine needs;
        // more than one FIRE entry just repeats the same lookups.
        foreach (var button in levelBase.buttons)
        {
            if (button.type == ButtonType.FIRE)
            {
                _flameParticle = levelBase.GetComponentInChildren<FlameParticle>();
                _fireAreaParticle = levelBase.GetComponentInChildren<FireAreaParticle>();

                // The true flag includes inactive children, so a hidden platform is found and
                // shown; the collider and oil lookups below use the same flag.
                var _platformOpen = _flameParticle.GetComponentInChildren<PlatformOpen>(true);

                if (_platformOpen != null)
                {
                    _platformOpen.gameObject.SetActive(true);
                }

                _flameParticleblend = levelBase.GetComponentInChildren<flameBlendController>();

                if (_flameParticleblend != null)
                {
                    flameBlend = _flameParticleblend.GetComponentInChildren<ParticleSystem>();
                }
                
                flame = _flameParticle.GetComponent<ParticleSystem>();
                flameExplotion = _fireAreaParticle.GetComponent<ParticleSystem>();

                _collisionController = flame.gameObject.GetComponentInChildren<CollisionController>(true);
                
                var _oilController = levelBase.GetComponentInChildren<OilSurface>(true);
                
                // Oil is optional; FireCourutine skips hiding it when none was found.
                if (_oilController != null)
                {
                    oil = _oilController.gameObject;
                }
                

            }
        }
    }
}
