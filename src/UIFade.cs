/*
 * Fades a full-screen image in step with the game controller, toward endValue when a level
 * completes and back to startValue when one starts. With startOpaque it first snaps to endValue
 * and fades from there.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIFade : Singleton<UIFade>
{
    public Image fadeImage;
    public bool startOpaque = true;
    [Range(0,1)]public float startValue = 0;
    [Space(10)]
    public bool active = true; 
    public float duration = 1;
    [Range(0,1)]public float endValue = 1;

    private GameController gameController;

    void Start()
    {
        // When inactive, no listeners are added and the image never changes.
        if (!active)
        {
            return;
        }

        gameController = Singleton<GameController>.Request();

        if (fadeImage == null)
        {
            fadeImage = GetComponent<Image>();
        }

        if (startOpaque)
        {
            // A zero-length fade sets endValue at once, and its completion then fades to
            // startValue over duration.
            fadeImage.DOFade(endValue, 0).OnComplete(() =>
            {
                fadeImage.DOFade(startValue, duration);
            });
        }

        gameController.onComplete.AddListener(() =>
        {
            Debug.Log("On Complete");
            fadeImage.DOFade(endValue, duration);
        });

        gameController.onStart.AddListener(() =>
        {
            Debug.Log("On Start");
            fadeImage.DOFade(startValue, duration);
        });
    }

}
