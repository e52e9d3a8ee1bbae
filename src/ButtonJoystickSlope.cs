/*
 * A level button that tilts the floor and turns the joystick model. There are two paths, and the
 * private Dynamic flag chooses between them. In the drag path, Update adds up horizontal mouse
 * movement into a ratio and maps it to the floor and joystick angles. In the other path, one press
 * runs a chained DOTween sequence that tilts the floor to -35 degrees and back, deactivates the
 * button through the desk controller and sets the enemy states. SetAllVariables must run first so
 * that floor and isEnemiesPanicRun come from the level.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonJoystickSlope : ButtonController
{
    bool onMove;
    Vector3 mousePos;
    Vector3 mouseStartPos;
    float deltaTouchX;
    public float maximumInputRange;
    public float currentRotationRatio;
    public GameObject joyStick;
    public GameObject floor;
    public float maxSpeed = 5;
    public float deltaTouchMax;
    bool Dynamic = false;

    public bool isEnemiesPanicRun = false;

    protected override void Start()
    {
        base.Start();
    }

    public void Update()
    {
        // onMove is set only by a valid press in Dynamic mode and cleared by OnMouseUp, so
        // dragging happens only between those two calls.
        if (onMove && Dynamic)
        {
            mousePos = Input.mousePosition;
            // The delta is measured from the press position, not from the last frame. Holding the
            // mouse still away from the start point therefore keeps adding up to maxSpeed to the
            // total on every frame.
            var delta = mousePos - mouseStartPos;
            float deltaX = delta.x;
            if (deltaX > maxSpeed)
            {
                deltaX = maxSpeed;
            }
            if (deltaX < -maxSpeed)
            {
                deltaX = -maxSpeed;
            }
            deltaTouchX += deltaX;

            // Worked example: with Screen.width 1000, deltaTouchX 200 and maximumInputRange 0.5,
            // the ratio is 0.2. It stays 0.2 after the clamp, becomes 0.4 after the divide and 0.7
            // after the shift. The floor is then set to -18 degrees and the joystick to 12.
            currentRotationRatio = deltaTouchX / Screen.width;
            currentRotationRatio = Mathf.Clamp(currentRotationRatio, -maximumInputRange, maximumInputRange);
            // The running total is clamped only after this frame's ratio has been computed, so a
            // total above deltaTouchMax or below zero shows once before it is pulled back on the
            // next frame.
            StabilizeDeltaTouches();
            Debug.Log(deltaTouchX);

            currentRotationRatio /= maximumInputRange;
            // The divide and shift map the clamped range from -maximumInputRange to
            // +maximumInputRange onto 0 to 1, with 0.5 as the centre.
            currentRotationRatio = (currentRotationRatio + 1) / 2;
            updateRotations();
        }
    }
    private void updateRotations()
    {
        // Ratios below 0.5 are raised to 0.5. The floor's z angle therefore stays between -45 and
        // 0, and the joystick's y angle between 0 and 30.
        if (currentRotationRatio < 0.5f)
        {
            currentRotationRatio = 0.5f;
        }
        floor.transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(-45, 45, 1f - currentRotationRatio));
        joyStick.transform.localRotation = Quaternion.Euler(0, Mathf.Lerp(-30, 30, currentRotationRatio), 0);
    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        if (!_deskController.buttonsCanToucheable || skinPanel.isPanelActive)
        {
            return;
        }

        // isActive is cleared at once, so each button acts only once. buttonsCanToucheable is also
        // set false, which blocks every button that checks it.
        if (isActive)
        {
            isActive = false;
            _deskController.buttonsCanToucheable = false;
            if (Dynamic)
            {
                onMove = true;
                mousePos = Input.mousePosition;
                mouseStartPos = mousePos;
                return;
            }
            else
            {
                _enemyController.ChangeAllEnemiesState(EnemyState.FearRunLeft);
                _enemyController.OpenAllEnemiesRb(true);
                Singleton<HapticFeedbackController>.Instance.VibrateMedium();

                // Both tweens capture startVal. The return tween therefore starts from wherever
                // the first one ended (-35) and eases back to 0 after a one-second hold. The whole
                // sequence takes about three seconds.
                float startVal = 0;
                Singleton<SoundController>.Instance.PlayAudio(clip, true, 1.2f);
                DOTween.To(() => startVal, x => startVal = x, -35, 1f).OnUpdate(() =>
                {
                    floor.transform.rotation = Quaternion.Euler(0, 0, startVal);
                    // The joystick turns the opposite way to the floor: a floor at -35 degrees
                    // gives the joystick +35 around y.
                    joyStick.transform.localRotation = Quaternion.Euler(0, -startVal, 0);
                }).OnComplete(() =>
                {
                    Singleton<SoundController>.Instance.PlayAudio(clip, true, 1.2f, 1f);
                    DOTween.To(() => startVal, x => startVal = x, 0, 1f).SetDelay(1f).OnUpdate(() =>
                    {
                        floor.transform.rotation = Quaternion.Euler(0, 0, startVal);
                        joyStick.transform.localRotation = Quaternion.Euler(0, -startVal, 0);
                    }).OnComplete(() =>
                    {
                        // The button is deactivated only at the very end of the sequence, after
                        // the floor is level again.
                        _deskController.ButtonDeactivate(gameObject.GetComponent<ButtonController>().ButtonType, gameObject.GetComponent<ButtonController>());
                        if (isEnemiesPanicRun)
                        {
                            _enemyController.ChangeAllEnemiesState(EnemyState.Running);
                        }
                        else
                        {
                            _enemyController.ChangeAllEnemiesState(EnemyState.Standing);
                            _enemyController.ChangeEnemiesRb(true);
                        }
                        
                    });
                });
            }
        }

    }

    void StabilizeDeltaTouches()
    {
        if (deltaTouchX  > deltaTouchMax)
        {
            deltaTouchX = deltaTouchMax;
        }
        if (deltaTouchX < 0)
        {
            deltaTouchX = 0;
        }
    }

    /// <summary>
    /// Releasing stops the drag but keeps deltaTouchX, so a later drag would continue from the same
    /// tilt.
    /// </summary>
    private void OnMouseUp()
    {
        onMove = false;
    }

    protected override void SetAllVariables()
    {
        base.SetAllVariables();
        // The floor is the object holding the level's floorController, which replaces any
        // inspector value.
        floor = levelBase.GetComponentInChildren<floorController>().gameObject;
        isEnemiesPanicRun = levelBase.isFearRunAfterTilting;
    }

    public void PlatformMovement()
    {
       

    }

}
