/*
 * A singleton that sets the application frame-rate target to targetFPS at Start and turns off
 * vSync, which Unity requires for targetFrameRate to apply.
 */
using UnityEngine;

public class FPSController : Singleton<FPSController>
{
    public int targetFPS = 60;

    protected override void Awake()
    {
        base.Awake();

    }

    void Start()
    {
        // Changing targetFPS after Start has no effect, because the value is applied only here.
        Application.targetFrameRate = targetFPS;
        QualitySettings.vSyncCount = 0;
    }

}
