/*
 * A water button. A valid press starts the water particles and grows the WaterSurface on X and Z.
 * When the spread finishes, it stops the particles and sets the room to the Water situation. If
 * the level's surface is not "only surface", the surface also rises and gets a kinematic physics
 * body so that objects can collide with it.
 */
using UnityEngine;
using DG.Tweening;
public class ButtonWater : ButtonController
{
    public WaterParticle waterParticle;
    public WaterSurface waterSurface;
    public bool onlySurface = true;
    ParticleSystem water;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnMouseDown()
    {
       
     
        base.OnMouseDown();
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive)
        {
            return;
        }
        if (isActive)
        {
            isActive = false;
            _deskController.buttonsCanToucheable = false;
            water.Play();
            Singleton<SoundController>.Instance.PlayAudio(clip, false);


            Singleton<HapticFeedbackController>.Instance.VibrateMedium();

            // Unlike oil there is no delay: both axes reach 8 in 2 s. The room state changes in
            // the Z tween's completion callback.
            waterSurface.transform.DOScaleX(8, 2f);
            waterSurface.transform.DOScaleZ(8, 2f).OnComplete(() =>
            {
                water.Stop();

                levelBase.roomSituation = LevelBaseController.RoomSituation.Water;
                // onlySurface is copied from the level's WaterSurface in SetAllVariables, so the
                // inspector default of true applies only if that method never runs.
                if (!onlySurface)
                {
                    // The surface rises to local y 9.5 over 1 s.
                    waterSurface.transform.DOLocalMoveY(9.5f, 1f);

                    // The collider and Rigidbody are added on each completion, so each press adds
                    // a new pair.
                    waterSurface.gameObject.AddComponent<BoxCollider>();
                    var surfaceBody =waterSurface.gameObject.AddComponent<Rigidbody>();
                    // The body is kinematic so that physics does not move the surface, while the
                    // DOTween rise still does. ContinuousSpeculative collision detection also
                    // works with kinematic bodies.
                    surfaceBody.isKinematic = true;
                    surfaceBody.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;

                }




            });
            
            _deskController.ButtonDeactivate(gameObject.GetComponent<ButtonController>().ButtonType, gameObject.GetComponent<ButtonController>());
        }



    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();
        foreach (LevelBaseController.LevelButtons button in levelBase.buttons)
        {
            if (button.type == ButtonType.WATER)
            {
                waterParticle = levelBase.GetComponentInChildren<WaterParticle>();
                waterSurface = levelBase.GetComponentInChildren<WaterSurface>();
                PlatformOpen _platform = waterParticle.GetComponentInChildren<PlatformOpen>(true);
                if(_platform != null)
                {
                    _platform.gameObject.SetActive(true);
                }
                // The level's WaterSurface decides whether the rise and the collider happen.
                onlySurface = waterSurface.isOnlySurface;
                water = waterParticle.GetComponent<ParticleSystem>();
            }
        }
    }

    private void Update()
    {

    }
}
