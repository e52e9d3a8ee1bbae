/*
 * Moves a platform up four units over three seconds with DOTween. With auto set, Start begins an
 * endless linear loop up and back down, each leg started from the previous tween's completion.
 * Active performs one upward move with default easing.
 */
using DG.Tweening;
using UnityEngine;

public class AligatorController : MonoBehaviour
{
    public GameObject platform;
    public bool auto;
    void Start()
    {
        if (auto)
            AutoActive();
    }

 
    void Update()
    {
        
    }

    public void AutoActive()
    {
        if (auto)
        {
            platform.transform.DOMove(platform.transform.position + Vector3.up * 4, 3).SetEase(Ease.Linear).OnComplete(() => {
                platform.transform.DOMove(platform.transform.position - Vector3.up * 4, 3).SetEase(Ease.Linear).OnComplete(() => {
                    // The next cycle starts from the completion callback and re-checks auto, so
                    // clearing auto stops the loop once the current down leg ends.
                    AutoActive();
                });
            });
        }
    }

    public void Active()
    {
        // The target is taken from the current position, so each call lifts the platform another
        // four units.
        platform.transform.DOMove(platform.transform.position + Vector3.up * 4, 3);
    }
}
