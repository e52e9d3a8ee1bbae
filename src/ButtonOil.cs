/*
 * An oil button. A valid press starts the oil particles and grows the OilSurface on X and Z. When
 * the spread finishes, it stops the particles and switches the room to the Oil situation.
 * SetAllVariables must run first to find the particle and surface objects.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonOil : ButtonController
{
    public OilParticle oilParticle;
    public OilSurface OilSurface;
    ParticleSystem oil;

    protected override void Start()
    {
        base.Start();
    }

    private void Update()
    {
   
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
            oil.Play();
            Singleton<SoundController>.Instance.PlayAudio(clip, false);


            Singleton<HapticFeedbackController>.Instance.VibrateMedium();

            // Both axes scale to 8 over 2 s after a 0.3 s delay. Only the Z tween's completion
            // changes the room state, so the room reads None for about 2.3 s after the press.
            OilSurface.transform.DOScaleX(8, 2f).SetDelay(0.3f);
            OilSurface.transform.DOScaleZ(8, 2f).SetDelay(0.3f).OnComplete(() =>
            {
                oil.Stop();
                // Oil becomes the room situation only here, after the spread has finished.
                levelBase.roomSituation = LevelBaseController.RoomSituation.Oil;
            });
            

            // The button is deactivated right away, before the spread finishes.
            _deskController.ButtonDeactivate(gameObject.GetComponent<ButtonController>().ButtonType, gameObject.GetComponent<ButtonController>());
        }



    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();
        // Each OIL entry repeats the same lookups.
        foreach (LevelBaseController.LevelButtons button in levelBase.buttons)
        {
            if (button.type == ButtonType.OIL )
            {
                oilParticle = levelBase.GetComponentInChildren<OilParticle>();
                OilSurface = levelBase.GetComponentInChildren<OilSurface>();
                // Inactive children are included so that a hidden platform object can be found and
                // shown.
                PlatformOpen _platform = oilParticle.GetComponentInChildren<PlatformOpen>(true);
                if (_platform != null)
                {
                    _platform.gameObject.SetActive(true);
                }

                oil = oilParticle.GetComponent<ParticleSystem>();
            }
        }
    }
}
