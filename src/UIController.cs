/*
 * Drives the in-game UI. It listens to other singletons for enemy lists, level loads and skin
 * events, shows the win, lose and skin pop-up panels, and runs the cut-out transition that hides
 * level changes. A win goes through CompleteGame and then _CompleteGame, which pops money and
 * about two seconds later either calls CutOutWin or opens the skin pop-up. The pop-up's claim and
 * give-up buttons also end in CutOutWin, and a loss ends in CutOutLose. Both transitions swap the
 * level only once the cut-out image has shrunk to zero. startedMoneyCount makes money pay out once
 * per level until OnNewLevel clears it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Reached elsewhere through the Singleton base. Every controller reference below is fetched in
/// Start, so these fields are still null if a public method runs before Start.
/// </summary>
public class UIController : Singleton<UIController>
{
    private GameController gameController;
    private DeskController _deskController;
    private SkinController skinController;
    private EnemyController _enemyController;
    private LevelController _levelController;
    /// <summary>
    /// Fetched from this same GameObject in Awake, so a MoneyParticle component must sit beside
    /// this one.
    /// </summary>
    public MoneyParticle moneyParticle;

    [Header("InGameUi")]
    [SerializeField] public TextMeshProUGUI enemycount;
    [SerializeField] public TextMeshProUGUI buttonRightLeft;
    [SerializeField] public Image cutoutImage;
    [SerializeField] public TextMeshProUGUI TapToPlay;

    private Camera camera;

    /// <summary>
    /// Number of desk buttons that were active at the last CheckButtonCount call; ResetParameters
    /// sets it back to zero.
    /// </summary>
    public int buttonCount;

    public AudioClip clipFadeOut;
    public AudioClip clipFadeIn;

    //Settings menu
    [SerializeField] public Button settingsButton;
    [SerializeField] public Button volumeButton;
    [SerializeField] public Button hapticButton;
    [SerializeField] public Button GDPRButton;
    [SerializeField] public Button restartButton;
    [SerializeField] public Button levelPassButton;
    [SerializeField] public Button levelPassButton_crack;
    [SerializeField] public Button claimMoney;
    [SerializeField] public Button claimMoney3X;
    [SerializeField] public Button getSkinButton;
    [SerializeField] public Button unlockRandomSkinWithGold;
    [SerializeField] public Button unlockRandomSkinWithAd;
    [SerializeField] public Button giveUpSkin;
    /// <summary>
    /// Hidden in Start and when settings close. It is shown after the settings buttons finish
    /// sliding out, and only if SDK.Instance.Contact is true.
    /// </summary>
    [SerializeField] public GameObject contrant;

    [SerializeField] public TextMeshProUGUI claimMoneyText;
    [SerializeField] public TextMeshProUGUI claimMoney3XText;
    [SerializeField] public TextMeshProUGUI skinProgressionText;
    
    [SerializeField] public Image hapticImage;
    [SerializeField] public Image volumeImage;
    [SerializeField] public Transform startPosition;
    [SerializeField] public Transform volumePosition;
    [SerializeField] public Transform hapticPosition;
    [SerializeField] public Transform GDPRPosition;
    
    [SerializeField] public TextMeshProUGUI levelHolder;
    [SerializeField] public TextMeshProUGUI levelGold;

    /// <summary>
    /// Filled only when the enemy controller raises enemiesInitialized. MoneyPop iterates it, so
    /// that event must have fired before a level is won.
    /// </summary>
    private List<EnemyEvents> enemies;

    [SerializeField] public GameObject loseScene;
    [SerializeField] public GameObject winScreen;
    [SerializeField] public GameObject winSceneTransparentImage;
    [SerializeField] public GameObject skinPopUp;

    /// <summary>
    /// Tracks whether the settings buttons are slid out; SettingsButton flips it on each press.
    /// </summary>
    public bool isSettingsActive = false;

    /// <summary>
    /// Guards IncreaseMoney so a level pays out once even if the win path runs more than once;
    /// OnNewLevel clears it.
    /// </summary>
    private bool startedMoneyCount = false;

    /// <summary>
    /// Copied from the skin controller on each level load.
    /// </summary>
    public float skinProgression;
    public TextMeshProUGUI goldTextOnShop;
    public GameObject[] skinObjects;
    [SerializeField] public GameObject allSkinsUnlockedGameObject;

    protected override void Awake()
    {
        base.Awake();

        moneyParticle = GetComponent<MoneyParticle>();
        camera = Camera.main;
    }

    private void Start()
    {
        _deskController = Singleton<DeskController>.Request();
        skinController = Singleton<SkinController>.Request();
        _levelController = Singleton<LevelController>.Request();
        gameController = Singleton<GameController>.Request();
        _enemyController = Singleton<EnemyController>.Request();
        // Builds a new list instead of appending, so enemies from an earlier level do not linger.
        _enemyController.enemiesInitialized.AddListener(newList =>
        {
            enemies = new List<EnemyEvents>();
            enemies.AddRange(newList);
        });
        // Each level load resets the win, lose and skin panels through OnNewLevel.
        _levelController.onLevelLoaded.AddListener(OnNewLevel);
        
        
        Singleton<SoundController>.Instance.PlayAudio(clipFadeIn, false, 1, 0, 0.7f);
        
        volumeButton.onClick.AddListener(VolumeButton);
        hapticButton.onClick.AddListener(HapticButton);
        contrant.SetActive(false);
        
        settingsButton.onClick.AddListener(SettingsButton);
        // The restart button is wired to NoThanksButton, so restarting from the lose screen goes
        // through an interstitial ad first.
        restartButton.onClick.AddListener(NoThanksButton);
        levelPassButton.onClick.AddListener(PassLevelButtonEvent);
        levelPassButton_crack.gameObject.SetActive(false);
        giveUpSkin.onClick.AddListener(GiveUpButton);

        // The shop price text is refreshed whenever the skin changes.
        skinController.OnSkinChange.AddListener(UpdateGoldText);
        
        // Once no skin is left to unlock, both unlock buttons are hidden; nothing in this class
        // shows them again.
        skinController.allSkinsUnlocked.AddListener(() =>
        {
            unlockRandomSkinWithAd.gameObject.SetActive(false);
            unlockRandomSkinWithGold.gameObject.SetActive(false);
        });

        // UpdateGoldText ignores its argument, so this call only fills the price text before any
        // skin change happens.
        UpdateGoldText(SkinType.Default);
    }

    private void Update()
    {
        // D runs the win transition, S the lose transition and A the one that moves back a level.
        // Because of the else chain, only one of them fires per frame.
        if (Input.GetKeyDown(KeyCode.D))
        {
            CutOutWin();
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            CutOutLose();
        }
        else if (Input.GetKeyDown(KeyCode.A))
        {
            CutOutPrevious();
        }
    }

    /// <summary>
    /// Listener for the level controller's onLevelLoaded; it puts the UI back into its playing
    /// state for the new level.
    /// </summary>
    void OnNewLevel()
    {
        CheckButtonCount();
        TapToPlayOpen();
        CloseLoseScene();
        skinProgression = skinController.currentSkinProgression;
        winScreen.SetActive(false);
        getSkinButton.gameObject.SetActive(false);
        // Re-arms IncreaseMoney so the new level can pay out.
        startedMoneyCount = false;
        giveUpSkin.gameObject.SetActive(false);

        LevelUpdate();
    }
    
    /// <summary>
    /// The skin argument is unused; the text always shows the current price from game data. For
    /// example, a price of 250 gives x250.
    /// </summary>
    public void UpdateGoldText(SkinType skin)
    {
        goldTextOnShop.text = $"x{gameController.GetGameData().skinPrice}";
    }
    

    /// <summary>
    /// Shows the level's total enemy count with an x prefix; 5 enemies give x5.
    /// </summary>
    public void CheckEnemyCount()
    {
        enemycount.text = "x" + _enemyController.totalEnemyCountOnLevel;
    }
    public void GetSkin()
    {
        // With ads disabled the skin is granted at once; otherwise GiveSkin runs as the rewarded
        // ad's callback.
        if (!gameController.adsDisabled)
        {
            Garvotro.GameLogic.JPSingletonMonoBehaviour<GarvotroManager>.Instance.PlayRewardAd("Claimskin", GiveSkin);
        }
        else
        {
            GiveSkin();
        }
    }

    private void GiveSkin()
    {
        getSkinButton.gameObject.SetActive(false);
        gameController.UnlockSkin(skinController.currentSkinOnProgress);
        skinController.SkinProgressionComplete();
        skinPopUp.SetActive(false);
        winSceneTransparentImage.SetActive(false);
        GameAnalyticsSDK.GameAnalytics.NewAdEvent(GameAnalyticsSDK.GAAdAction.RewardReceived, GameAnalyticsSDK.GAAdType.RewardedVideo, "SDK_NAME", "GetSkin");
        // Closing the pop-up and running the win transition moves on to the next level.
        CutOutWin();
    }


    public void CheckButtonCount()
    {
        // Counts buttons whose isActive flag is set. Three active buttons out of five give the
        // text 3x and a buttonCount of 3.
        DeskController deskController = Singleton<DeskController>.Request();
        var buttonActiveCount = 0;
        foreach (var button in deskController.AllButtons)
        {
            if (button.isActive)
            {
                buttonActiveCount++;
            }
        }

        buttonRightLeft.text = buttonActiveCount.ToString() + "x";
        buttonCount = buttonActiveCount;
    }

    public void PassLevelButtonEvent()
    {
        // Lets the player skip a lost level, directly when ads are disabled or otherwise after a
        // rewarded ad completes.
        if (!gameController.adsDisabled)
        {
            Garvotro.GameLogic.JPSingletonMonoBehaviour<GarvotroManager>.Instance.PlayRewardAd("Passlevel", Pass);
        }
        else
        {
            Pass();
        }
    }

    public void Pass()
    {
        GameAnalyticsSDK.GameAnalytics.NewAdEvent(GameAnalyticsSDK.GAAdAction.RewardReceived, GameAnalyticsSDK.GAAdType.RewardedVideo, "SDK_NAME", "PASS_LEVEL: " + (gameController.GetLevel() + 1));
        loseScene.SetActive(false);
        // Skipping takes the full win path, including money and skin progress.
        CompleteGame();
    }
    public void NoThanksButton()
    {
        // This button does not check adsDisabled, and the lose transition runs only inside the ad
        // callback.
        Garvotro.GameLogic.JPSingletonMonoBehaviour<GarvotroManager>.Instance.PlayInterstitialAd("click", "Nothanks", () =>
        {
            GameAnalyticsSDK.GameAnalytics.NewAdEvent(GameAnalyticsSDK.GAAdAction.Clicked, GameAnalyticsSDK.GAAdType.Interstitial, "SDK_NAME", "NO_THANKS");
            loseScene.SetActive(false);
            CutOutLose();
        });
    }
    
    public void CompleteGame()
    {
        winScreen.SetActive(true);

        // Progress is raised before _CompleteGame reads it, so a win that fills the bar leads
        // straight to the pop-up. With no skin awards left, progress is not touched.
        if (skinController.skinAwards.Count > 0)
        {
            skinController.IncreaseSkinProgress();
        }
        StartCoroutine(_CompleteGame());
    }

    IEnumerator _CompleteGame()
    {
        if (skinController.skinAwards.Count > 0)
        {
            // Below 1 the skin is not yet earned, so the code pays out and moves on. At 1 or more
            // the claim pop-up opens instead of the transition, and the player's choice later
            // triggers CutOutWin.
            if (skinController.GetSkinProgression() < 1)
            {
                MoneyPop();
                // Waits one frame and then two seconds, so the money bursts play out before the
                // screen changes; the other two branches use the same wait.
                yield return null;
                yield return new WaitForSeconds(2);
                
                CutOutWin();
            }
            else
            {
                MoneyPop();
                yield return null;
                yield return new WaitForSeconds(2);
                StartCoroutine(ActivatePopUp());
            }
        }
        else
        {
            MoneyPop();
            yield return null;
            yield return new WaitForSeconds(2);
            CutOutWin();
        }
    }

    void MoneyPop()
    {
        // One burst per enemy, at the enemy's position projected to screen space with the main
        // camera cached in Awake.
        foreach (var ee in enemies)
        {
            moneyParticle.burst(4, camera.WorldToScreenPoint(ee.transform.position));
        }

        // Money is added one second after the bursts start, at the per-level amount times 1.
        StartCoroutine(IncreaseMoney(1, 1));
    }

    IEnumerator ActivatePopUp()
    {
        // The claim and give-up buttons appear one second after the pop-up itself.
        skinPopUp.SetActive(true);
        winSceneTransparentImage.SetActive(true);
        Garvotro.GameLogic.JPSingletonMonoBehaviour<GarvotroManager>.Instance.ImpressionLogEventByGarvotro("Claimskin");
        yield return null;
        yield return new WaitForSeconds(1);
        getSkinButton.gameObject.SetActive(true);
        giveUpSkin.gameObject.SetActive(true);
    }

    IEnumerator IncreaseMoney(float delay, int multiplier)
    {
        yield return new WaitForSeconds(delay);
        // Only the first call per level adds money; later calls wait and then do nothing.
        if (!startedMoneyCount)
        {
            Debug.Log("Started money count");
            gameController.AddMoney(gameController.GetMoneyPerLevel() * multiplier);
            startedMoneyCount = true;
        }
    }

    void GiveUpButton()
    {
        skinPopUp.SetActive(false);
        winSceneTransparentImage.SetActive(false);
        // Declining records the refusal with the skin controller and still advances to the next
        // level.
        skinController.RefusedSkin();
        CutOutWin();
    }

    public void CloseLoseScene()
    {
        loseScene.SetActive(false);
    }

    public void OpenLoseScene()
    {
        loseScene.SetActive(true);
    }

    public void CutOutWin()
    {
        cutoutImage.gameObject.SetActive(true);
        // The size is read before the tween so it can be restored afterwards.
        var originalX = cutoutImage.rectTransform.rect.width;
        var originalY = cutoutImage.rectTransform.rect.height;

        // After 0.3 s the image shrinks to zero over 1 s, with the fade-out sound at the start. At
        // about 1.3 s the level advances behind it. After 0.5 s more the image grows back over 0.3
        // s and hides, about 2.1 s in total.
        cutoutImage.rectTransform.DOSizeDelta(new Vector2(0, 0), 1).SetDelay(0.3f).OnStart(() =>
        {
            Singleton<SoundController>.Instance.PlayAudio(clipFadeOut, false, 1, 0, 0.7f);
        }).OnComplete(() =>
        {
            IncreaseLevel();
            cutoutImage.rectTransform.DOSizeDelta(new Vector2(originalX, originalY), 0.3f).SetDelay(0.5f).OnStart(
                () =>
                {
                    Singleton<SoundController>.Instance.PlayAudio(clipFadeIn, false, 1, 0, 0.7f);
                }).OnComplete(() => { cutoutImage.gameObject.SetActive(false);});
        });
    }
    
    public void TapToPlayOpen()
    {
        // Shown only while GetLevel returns a value below 4; nothing in this class hides it.
        if (gameController.GetLevel() < 4)
        {
            TapToPlay.gameObject.SetActive(true);
        }
    }

    public void CutOutLose()
    {
        // Hides the lose screen itself, so callers do not have to.
        loseScene.SetActive(false);
        cutoutImage.gameObject.SetActive(true);
        var originalX = cutoutImage.rectTransform.rect.width;
        var originalY = cutoutImage.rectTransform.rect.height;
        // Same timing as CutOutWin but with no sound while it closes; the level restarts while the
        // image is fully shrunk.
        cutoutImage.rectTransform.DOSizeDelta(new Vector2(0, 0), 1).SetDelay(0.3f).OnStart(() =>
        {
        }).OnComplete(() =>
        {
            ResetLevel();
            cutoutImage.rectTransform.DOSizeDelta(new Vector2(originalX, originalY), 0.3f).SetDelay(0.5f).OnStart(
                () =>
                {
                    Singleton<SoundController>.Instance.PlayAudio(clipFadeIn, false, 1, 0, 0.7f);
                }).OnComplete(() => { cutoutImage.gameObject.SetActive(false); });
        });
    }

    /// <summary>
    /// The game controller is told of the completion first, then the desk and gravity are reset,
    /// and only then does the level index move on.
    /// </summary>
    public void IncreaseLevel()
    {
        gameController.CompleteGame();
        ResetParameters();
        gameController.IncreaseLevel();
    }

    public void CutOutPrevious()
    {
        cutoutImage.gameObject.SetActive(true);
        var originalX = cutoutImage.rectTransform.rect.width;
        var originalY = cutoutImage.rectTransform.rect.height;
        cutoutImage.rectTransform.DOSizeDelta(new Vector2(0, 0), 1).SetDelay(0.3f).OnStart(() =>
        {
            Singleton<SoundController>.Instance.PlayAudio(clipFadeOut, false, 1, 0, 0.7f);
        }).OnComplete(() =>
        {
            DecreaseLevel();
            cutoutImage.rectTransform.DOSizeDelta(new Vector2(originalX, originalY), 0.3f).SetDelay(0.5f).OnStart(
                () =>
                {
                    Singleton<SoundController>.Instance.PlayAudio(clipFadeIn, false, 1, 0, 0.7f);
                
                }).OnComplete(() => { cutoutImage.gameObject.SetActive(false); });
        });
    }

    public void DecreaseLevel()
    {
        // Moving back is also reported as a completion before the level index goes down.
        gameController.CompleteGame();
        ResetParameters();
        gameController.DecreaseLevel();
    }

    public void ResetLevel()
    {
        // Reports the loss before resetting and restarting the same level.
        gameController.LoseGame();
        ResetParameters();
        gameController.RestartLevel();
    }

    public void ResetParameters()
    {
        // Restores gravity to -9.81 on y so any change to Physics.gravity made during a level does
        // not carry over.
        Physics.gravity = new Vector3(0f,-9.81f,0f);
        // Unlocks the desk, which a pressed button such as buttonFire locks.
        _deskController.buttonsCanToucheable = true;
        buttonCount = 0;
        _deskController.ResetAllButtons();
    }

    public void SettingsButton()
    {
        // Opening enables the three buttons and slides them out over 0.5 s; contrant appears only
        // once the GDPR slide ends.
        if(!isSettingsActive)
        {
            isSettingsActive = true;
            volumeButton.enabled = true;
            hapticButton.enabled = true;
            GDPRButton.enabled = true;
            volumeButton.transform.DOMove(volumePosition.position, 0.5f);
            hapticButton.transform.DOMove(hapticPosition.position, 0.5f);
            GDPRButton.transform.DOMove(GDPRPosition.position, 0.5f).OnComplete(() =>
            {
                contrant.SetActive(SDK.Instance.Contact);
            });
        }
        else
        {
            isSettingsActive = false;
            // Closing slides all three back to startPosition; they stay enabled until the volume
            // slide finishes.
            volumeButton.transform.DOMove(startPosition.position, 0.5f).OnComplete(() =>
            {
                volumeButton.enabled = false;
                hapticButton.enabled = false;
                GDPRButton.enabled = false;
            });
            hapticButton.transform.DOMove(startPosition.position, 0.5f);
            GDPRButton.transform.DOMove(startPosition.position, 0.5f).OnComplete(() =>
            {
                contrant.SetActive(false);
            });
        }
    }
    
    public void LevelUpdate()
    {
        
    }

    public void VolumeButton()
    {
        var soundController = Singleton<SoundController>.Instance;
        // After each press, volumeImage is shown exactly when mute is false.
        if (soundController.mute)
        {
            Debug.Log("Clicked");
            volumeImage.gameObject.SetActive(true);
            soundController.mute = false;
        }
        else
        {
            Debug.Log("Clicked");
            volumeImage.gameObject.SetActive(false);
            soundController.mute = true;
        }
    }

    public void HapticButton()
    {
        var hapticFeedbackController = Singleton<HapticFeedbackController>.Instance;
        // Same toggle as VolumeButton: after each press, hapticImage is shown exactly when haptics
        // are not muted.
        if (hapticFeedbackController.mute)
        {
            Debug.Log("Clicked");
            hapticImage.gameObject.SetActive(true);
            hapticFeedbackController.mute = false;
        }
        else
        {
            Debug.Log("Clicked");
            hapticImage.gameObject.SetActive(false);
            hapticFeedbackController.mute = true;
        }
    }

    /// <summary>
    /// Opens the privacy policy page in the system browser.
    /// </summary>
    public void GDPRButtonFun()
    {
        Application.OpenURL("https://privacy.example/privacy-policy-cn");
    }
}
