/*
 * Shows a retry popup that pauses the game, counts down in real time, and either runs a stored
 * callback after a rewarded ad or closes itself when the countdown ends. Static Show instantiates
 * the prefab, stores the callback and sets a flag that blocks a second popup. Hide resumes time
 * and destroys the instance. Start and Update on the instance drive the progress bar from the
 * shared static fields.
 */
using System;
using Garvotro.GameLogic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.NiceVibrations;
using UnityGame.Utility;

public class RetryCountView : MonoBehaviour
{
    public Button rewardBtn;
    public Button closeBtn;
    public Text tipsText;
    public Image progressImg;

    private static bool isOpening = false;
    private static float autoCloseTime = 5.0f;

    /// <summary>
    /// Stamped in Start with realtimeSinceStartup, which ignores Time.timeScale, so the countdown
    /// keeps running while the game is paused.
    /// </summary>
    private static float realPassedTime2Startup = 0.0f;

    private static RectTransform s_retryCountView;
    private static Action s_callback;

    // Start is called before the first frame update
    void Start()
    {
        realPassedTime2Startup = Time.realtimeSinceStartup;
        progressImg.fillAmount = 1.0f;
    }


    public static void Show(Action _rewardAction)
    {
        if (isOpening == true)
        {
            return;
        }
        
        TimeScaler.Pause();

        s_retryCountView = Instantiate(Resources.Load<RectTransform>("Garvotro/RetryCountView"));
        
        s_retryCountView.localScale = Vector3.one;

        s_callback = _rewardAction;

        isOpening = true;
    }

    public static void Hide()
    {
        TimeScaler.Resume();
        
        if (null != s_retryCountView)
        {
            s_retryCountView.gameObject.SetActive(false);
        
            GameObject.Destroy(s_retryCountView.gameObject);
        }
        
        isOpening = false;
    }

    public static bool IsOpening()
    {
        return isOpening;
    }
    
    public void OnCloseClick()
    {
        Debug.Log("on close click");
        Hide();
    }


    public void OnRewardClick()
    {
        Debug.Log("On Reward click");
        GarvotroManager.Instance.PlayRewardAd("Retry", () =>
        {
            s_callback?.Invoke();
            Hide();
        });
    }

    
    // Update is called once per frame
    void Update()
    {
        if (s_retryCountView == null)
        {
            return;
        }

        float passedTime = Time.realtimeSinceStartup - realPassedTime2Startup;
        // Fill drops linearly from 1 to 0; with AutoCloseRetryTime 5 and 2 seconds elapsed it is
        // 0.6.
        progressImg.fillAmount = 1.0f - passedTime / OrangeLogicManager.Instance.AutoCloseRetryTime;


        if (passedTime >= OrangeLogicManager.Instance.AutoCloseRetryTime)
        {
            Hide();
        }
    }

    private void OnDestroy()
    {
        // Clears the flag however the object is destroyed, so Show can open the popup again.
        isOpening = false;
        Debug.Log("窗口销毁:"+isOpening);
    }
}
