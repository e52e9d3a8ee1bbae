/*
 * Sits between game code and MarReceive. Start adds a MarReceive to this object, registers this
 * SDK as its ad listener and reads the channel value from Android. From that value it decides
 * debug mode and whether the contact and more-games entries are shown. Ad calls such as Banner,
 * Inters, Video and NativeAd either log and show local placeholder objects in debug mode, or
 * forward to MarReceive. Video queues each reward request, and the later RewardVideo callback
 * dequeues it and reports success for code "1".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using MoreMountains.NiceVibrations;
using UnityEngine.UI;
public class SDK : ADListener {

    [HeaderAttribute("游戏重置")]
    public bool received = false;
    /// <summary>
    /// In debug mode this enum would pick the channel string through AndroidHonor.DHonor instead of
    /// asking Android.
    /// </summary>
    [HeaderAttribute("测试平台")]   public Honor _honor=Honor.OPPO;
    [HeaderAttribute("是否进行测试")]   public  bool isdebug=false;
    [HeaderAttribute("是否图形广告")]   public bool isAd=false;
    [HeaderAttribute("激励视频")]   public Video_ video;
    /// <summary>
    /// AndroidToast needs this window to have a child named Text that carries a UI Text component.
    /// </summary>
    [HeaderAttribute("错误窗口")] public GameObject tips;
    [HeaderAttribute("ban广告")]    public GameObject banner_;
    [HeaderAttribute("原生广告")]    public GameObject native_;
    [HeaderAttribute("Inter广告")] public GameObject inter_;
    [HeaderAttribute("是否登陆")]   public bool isLogin=true;
    [HeaderAttribute("-------提示文本路径,用/分级--------")] public string TipsPath="Tips/Text";

    private MarReceive marReceive;

    /// <summary>
    /// The Contact and OpenGame properties wrap these statics, so their values outlive any one SDK
    /// instance.
    /// </summary>
    public static bool S_contact;
    public static bool S_openGame;
    #region 私有
    public enum Honor
    {
        XIAOMI=0,
        OPPO,
        VIVO,
        HUAWEI,
        OTHER
    }
    public enum Video_{
    fail,Finish
     }
    private class AndroidHonor
    {
        /// <summary>
        /// Holds the channel string chosen in Start and is compared against the named properties
        /// below.
        /// </summary>
        private static string honornumber;
        public static string DefHonor
        {
            get { return "1000"; }
        }
        public static string Honornumber
        {
            get { return honornumber; }
            set { honornumber = value; }
        }
        public static string XIAOMI { get { return "1005";} }
        public static string OPPO { get { return "1007"; } }
        public static string VIVO { get { return "1008"; } }
        public static string HUAWEI { get { return "1012"; } }
        public static string OTHER { get { return "1238"; } }
        /// <summary>
        /// Maps the Honor enum's int value to the matching property, in declaration order; any
        /// other value gives the OPPO string.
        /// </summary>
        public static string DHonor(int i)
        {
            switch (i)
            {
                case 0:return XIAOMI;
                case 1: return OPPO;
                case 2: return VIVO;
                case 3: return HUAWEI;
                case 4: return OTHER;
               default: return OPPO;
            }
        }
    }

    public static SDK Instance { get; private set; }


    #endregion
    

    /// <summary>
    /// A first-in, first-out queue of pending reward requests. Each Video call that starts an ad
    /// enqueues one and each RewardVideo dequeues one, so callbacks are matched to requests by
    /// order.
    /// </summary>
    private Queue<AReward.ADData> RewardCallback = new Queue<AReward.ADData>();

    public GameObject Tips
    {
        get
        {
            return tips;
        }

        set
        {
            tips = value;
        }
    }
    public bool Contact
    {
        get
        {
            return S_contact;
        }

        set
        {
            S_contact = value;
        }
    }
    public bool OpenGame
    {
        get
        {
            return S_openGame;
        }

        set
        {
            S_openGame = value;
        }
    }
    void Awake ()
    {
      // A later SDK destroys the object of the earlier one and takes its place, so the newest
      // instance wins.
      if ( Instance==null)
            Instance = this;
        else
        {
            Destroy(Instance.gameObject);
            Instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
           // These lines override the Inspector values, so debug mode can only be entered through
           // the channel check below.
           isdebug  =false;
           isLogin  = true;
        // AddComponent runs the new MarReceive's Awake immediately, which renames this GameObject,
        // and GetComponent in marInit can then find it.
        gameObject.AddComponent<MarReceive>();

            //没有初始化进行再次加载
        marInit(Instance);

        Tips.SetActive(false);
        if (marReceive == null)
        {
            marInit(Instance);
        }

   

        // isdebug is false at this point, so the channel string comes from
        // marReceive.getChannelName.
        AndroidHonor.Honornumber = isdebug?AndroidHonor.DHonor((int)_honor):marReceive.getChannelName();

     

        // A channel string equal to DefHonor turns on debug mode, after which ad calls log and
        // show placeholders instead of calling Android.
        if (AndroidHonor.Honornumber == AndroidHonor.DefHonor||isdebug)
        {
             isdebug = true;
             print("dev-----DeBug Mode：" + AndroidHonor.Honornumber);
             print("SDK Start-----dev");
        }


        // Contact is off for the XIAOMI and HUAWEI strings and on for every other string; OpenGame
        // is on only for the OPPO string.
        Contact =!(AndroidHonor.Honornumber==AndroidHonor.XIAOMI || AndroidHonor.Honornumber == AndroidHonor.HUAWEI);
        OpenGame = AndroidHonor.Honornumber==AndroidHonor.OPPO;

        // Both singletons must have run Awake before this Start; SwitchOpenGame(false) deactivates
        // the openGame object.
        openGame.Instance.SwitchOpenGame(OpenGame);
        Contanct.Instance.SwitchContanct(Contact);


        // When received is ticked, all saved PlayerPrefs are wiped on every startup.
        if (received)
        {
            PlayerPrefs.DeleteAll();
        }
      
    }

    private void OnEnable()
    {
       
    }

    

       // Update is called once per frame
     void Update () {
    // On Android the back button is reported as KeyCode.Escape.
    if (Input.GetKeyUp (KeyCode.Escape)) {    //Esc键监听 
   
      // If the activity says it handles exit, the Exit code is sent to it; otherwise the app quits
      // directly.
      if(marReceive.isSupportExit())
       { marReceive.Exit();
        }            
      else{
         Application.Quit();
      }     
        }
    }

    #region 初始化
    void marInit(ADListener adListener)
    {
        // Fetches the MarReceive added in Start, registers this SDK as its ad listener and then
        // copies the debug and login flags into it.
        marReceive = GetComponent<MarReceive>();
        marReceive.initADListener(adListener);
        if(marReceive.adListener==null){
          print("adListener is null");
        }
      
        if (marReceive == null)
        {
            print("Error! MarReceive initialization failed");
            return;
        }

        marReceive.isgebug = isdebug;
        marReceive.isLogin = isLogin;
     
    }

   
    #endregion

    #region Banner
    /// <summary>
    /// 横幅广告的展示和关闭
    /// </summary>
    /// <param name="code">"0"、"1" 展示横幅，"2" 关闭横幅</param>
    public int Banner(string code = "0")
    {
        // In debug mode every code returns 100 and nothing is sent. banner_ is shown only when
        // isAd is set, and code "2" does not hide it.
        if (isdebug)
        {
            if(isAd){
                  banner_.SetActive(true);
            }
           
             print("------------------------------------------------------------------------->"+"Banner:"+code);
             return 100;
        }
        // Outside debug mode, "0" and "1" show the banner and "2" hides it, each returning 100.
        // Any other code returns 200 without a call; for example, Banner("3") gives 200.
        switch (code)
        {
            case "0":
            case "1":
                marReceive.ShowBanner(code);
                return 100;
            case "2":
                marReceive.HideBanner();   //取消Banner
                return 100;
            default:
                return 200;
        }
    }
    #endregion



    #region 插屏广告
    public void Inters()
    {       
        if (isdebug)
        {
            if(isAd){
                  inter_.SetActive(true);
            }   
            print("------------------------------------------------------------------------->"+"Inters");
            return;
        }
        // The interstitial is requested 0.8 s later through Invoke by method name, so renaming
        // intes stops the call without a compile error.
        Invoke("intes",0.8f); 
    }

    protected void intes(){
         if( marReceive.getIntersFlag()){
            marReceive.ShowInters();
        }
    }
    #endregion




    #region 激励视频
    /// <summary>
    /// 观看奖励
    /// </summary>
    /// <param name="R">Trigger 是否成功完成 如果没有网络 ｜广告不存在 请｜将TRIGGER 返回 false</param>
    /// <returns> 启动广告 如果 启动失败，返回 false </returns>
    public bool Video(AReward.ADData R)
    {
      
        if (isdebug)
        {
           print("------------------------------------------------------------------------->"+"Vides");
            // In debug mode the request is queued and RewardVideo runs at once, using the video
            // field's int value as the code. Finish gives "1" and a successful callback; fail
            // gives "0", the toast and a failed callback.
            RewardCallback.Enqueue(R);

            RewardVideo(((int)video).ToString ());
            return video == Video_.Finish;
        }
        // Outside debug mode a request is queued only when the activity reports a video as ready;
        // ShowReward checks the same flag again before sending.
        if(marReceive.getVideoFlag()){
               RewardCallback.Enqueue(R);
               marReceive.ShowReward();  
               return true;
         }
        // When no ad is ready, the toast is shown and the callback is never queued or called.
        AndroidToast("暂时没有获取到广告");
        return false;

    }
#endregion



    #region 应用宝图形广告
    //点击更多游戏 
    public void OpenMoreGame(){

       if (isdebug)
        {
           print("------------------------------------------------------------------------->"+"OpenMoreGame:更多游戏");
            return;
        }
        marReceive.OpenMoreGame();
        }


        public bool NativeAd(string funname)
    {
        //初始化
        #region init
        if (AndroidHonor.Honornumber == AndroidHonor.VIVO) {             
                   this.Banner("0");            

              return true;  
        }

        // Only the XIAOMI and OPPO strings reach the native ad calls; every other channel returns
        // false.
        if (AndroidHonor.Honornumber == AndroidHonor.XIAOMI || AndroidHonor.Honornumber == AndroidHonor.OPPO)
        {
            if(isdebug)
            { 
                if(isAd){
                    native_.SetActive(true);
                }
                print("------------------------------------------------------------------------->"+"原生:"+funname);
                return true;    
            }
            // "show" returns true only when a big native ad is loaded. "hide" and "click" always
            // forward and return true. Any other name, or a show with nothing loaded, falls
            // through to false.
            switch (funname)
            {
                case "show":
                    if (marReceive.getBigNativeFlag())
                    {
                        marReceive.showBigNative();
                        return true;

                    }
                    break;
                case "hide":
                    marReceive.hideBigNative();
                    return true;
                case "click":
                    marReceive.checkBigNative();
                    return true;

            }
        }
        #endregion

        return false;
    }
    #endregion


    #region Android 提示框
    /// <summary>
    /// 调用Android 提示框文本
    /// </summary>
    /// <param name="info">文本内容</param>
    public void AndroidToast(string info)
    {
        // The in-game tips window appears and close hides it 1.5 s later in both debug and
        // release; only the Android toast is skipped in debug mode.
        Tips.SetActive(true);
        tips.transform.Find("Text").gameObject.GetComponent<Text>().text = info ;
        Invoke("close",1.5f);
        if (isdebug)
        {

            return;
        }

        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
        // Android toasts must be created on the UI thread, so the call is posted through
        // runOnUiThread.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {           
            Toast.CallStatic<AndroidJavaObject>("makeText", currentActivity, info, Toast.GetStatic<int>("LENGTH_LONG")).Call("show");
        }));

    }

    private void close()
    {
        Tips.SetActive(false);
    }
#endregion







    #region 回调函数

    public override void RewardVideo(string code)
    {
        if(code=="0"){//中途退出 进行提示
            AndroidToast("领取失败~ \n 视频中途退出。。。。。");
        }
        // Every code, including "0", dequeues one pending request; any code other than "1" reports
        // failure with that request's OperValue.
        AReward.ADData v = RewardCallback.Dequeue();
        v.SuccesscCallback?.Invoke(code=="1", v.OperValue);
    }


    #endregion
}
