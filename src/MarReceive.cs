/*
 * Bridges Unity and the current Android activity using int message codes and JSON strings.
 * Outgoing requests go through SendMessageToAndroid, which passes a SendAndroid code and a string
 * to the activity's ReciveMessageFromUnity method. Readiness flags and the channel value are
 * instead read by calling activity methods directly. Incoming messages arrive on
 * recieveMessageFromAndroid as JSON holding type and msg fields, and Dowork routes them to the
 * listener objects registered through the init methods. Awake renames the object and keeps it
 * across scene loads, so GetInstance can always find it by name.
 */
using UnityEngine;
using LitJson;


    public class MarReceive : MonoBehaviour
    {
        /// <summary>
        /// SDK.marInit copies its login flag here; nothing in this class reads it.
        /// </summary>
        public bool isLogin = false;

        #region 单例模式
        /// <summary>
        /// Assigned only by GetInstance, not by Awake, so it stays null until GetInstance has been
        /// called once.
        /// </summary>
        public static MarReceive instance;
        #endregion

        #region 变量
        /// <summary>
        /// SDK.marInit copies its debug flag here; nothing in this class reads it.
        /// </summary>
        public bool isgebug = true;   //是否调试模式
        #endregion


        #region 事件回调
        /// <summary>
        /// This field is public because SDK.marInit reads it back after registering itself, to log
        /// when it is null.
        /// </summary>
        public ADListener adListener;
        private LoginListener loginListener;
        private PayListener payListener;
        private GiftListener giftListener;
        private QueryGameDataListener QueryGameDataListener;
        #endregion

        //获取游戏物体，将来自Android的消息存放到这个游戏物体上.
        public static MarReceive GetInstance()
        {
            // Looks the object up by the name Awake gives it. Each call repeats the scene search
            // and overwrites the static field.
            instance = GameObject.Find("MarReceive").GetComponent<MarReceive>();
            return instance;
        }
        //--------------------- 直接传入 Action
        public void initADListener(ADListener adListener)
        {
            // Each init method replaces any earlier listener, so only one listener of each kind is
            // held at a time.
            this.adListener = adListener;
        }

        public void initLoginListener(LoginListener loginListener)
        {
            this.loginListener = loginListener;
        }

        public void initPayListener(PayListener payListener)
        {
            this.payListener = payListener;
        }
        public void initGiftListener(GiftListener giftListener)
        {
            this.giftListener = giftListener;
        }

        public void initQueryGameDataListener(QueryGameDataListener QueryGameDataListener){
            this.QueryGameDataListener = QueryGameDataListener;
        }

        void Awake()
        {
            // The name must match the string GetInstance searches for; a second copy would carry
            // the same name.
            this.gameObject.name = "MarReceive";
            //DontDestroyOnLoad加在object上，表示Android回调的时候也永远都不会被destroy，永远保持；就可以接受到回调了
            DontDestroyOnLoad(this);
        }
        /// <summary>
        /// Android调用
        /// </summary>
        /// <param name="data"></param>
        public void recieveMessageFromAndroid(string data)
        {
            // The data must be a JSON object whose type field holds an integer, possibly as a
            // string, and whose msg field is passed on as a string. For example,
            // {"type":5,"msg":"..."} is routed to the PayResult case with the inner text as msg.
            JsonData data1 = JsonMapper.ToObject(new JsonReader(data));        
            // int.Parse throws a FormatException if type is not a whole number.
            int  type = int.Parse( data1["type"].ToString());
            string msgs = data1["msg"].ToString();

            
            Dowork(type,msgs);

        }


        /// <summary>
        /// Routes a message type from FromAndroid to its listener. The init and login cases check
        /// for a null listener; every other case expects its listener to have been registered
        /// first.
        /// </summary>
        public void Dowork(int Type,string msg)
        {

            // Cases compare against the FromAndroid constants. The Exit code 4, and any code
            // outside 0 to 8, does nothing.
            switch (Type)
            {
                case (int)FromAndroid.InitSDKSuccessful:
                    Debug.Log("Unity InitSDKSuccessful ================================= MSRSDK =============================== 调用成功");
                    if(loginListener!=null) loginListener.InitSDKSuccessful();
                    break;
                case (int)FromAndroid.InitSDKFail:
                    Debug.Log("Unity InitSDKFail ================================= MSRSDK =============================== 调用失败");
                    if(loginListener!=null) loginListener.InitSDKFail();
                    break;
                case (int)FromAndroid.LoginSuccess:
                    Debug.Log("Unity LoginSuccess=================================MSRSDK===============================调用成功");
                    if(loginListener!=null) loginListener.LoginSuccess();
                    break;
                case (int)FromAndroid.LoginFail:
                    Debug.Log("Unity LoginFail====================================MSRSDK===============================调用失败");
                    if(loginListener!=null) loginListener.LoginFail();
                    break;
                case (int)FromAndroid.PayResult:
                    // For PayResult the msg is itself a JSON string holding payResult, productId
                    // and orderId. payResult goes through ToString and int.Parse, so it may arrive
                    // as a number or as a numeric string.
                    JsonData data1 = JsonMapper.ToObject(new JsonReader(msg));        
                    int payResul = int.Parse(data1["payResult"].ToString());
                    string productId  = data1["productId"].ToString();
                    string orderId  = data1["orderId"].ToString();
                    payListener.PayResult(payResul, productId, orderId);
                    break;
                  case (int)FromAndroid.onRedeemResult:
                    JsonData data12 = JsonMapper.ToObject(new JsonReader(msg));        
                    // propNumber is read with LitJson's explicit int conversion instead of
                    // parsing, so unlike payResult it must arrive as a JSON integer, not as text.
                    int RedeemResul = (int)data12["propNumber"];
                    string propType  = data12["propType"].ToString();
                    string msg2  = data12["msg"].ToString();
                    giftListener.onRedeemResult(RedeemResul, propType, msg2);
                    break;
                case (int)FromAndroid.onResult: //播放视频
                    // The raw msg reaches the ad listener unchanged; SDK.RewardVideo treats "1" as
                    // success and "0" as an early exit.
                    adListener.RewardVideo(msg);
                    break;

                  case (int)FromAndroid.onResourceResult: //敏感屏蔽词
                    // The whole msg string goes to the registered QueryGameDataListener without
                    // parsing.
                    QueryGameDataListener.onResourceResult(msg);
                    break;

                case (int)FromAndroid.Exit:
                                        
                    break;    
                default:
                    break;
                           
            }
        }       
        /***************************************SDK接口********************************************************/
        /// <summary>
        /// 账户登录
        /// </summary>
        #region 账户登录登出  
        public void Login()
        {
            // Requests that carry no data still send an empty string as the second argument.
            SendMessageToAndroid((int)SendAndroid.Login, "");
            Debug.Log("Unity调用登录");
        }
        #endregion
        
        /// <summary>
        /// 支付接口 ，Price：价格 单位分，如1元，传入100  ProductId：商品Id ProductName：商品名称 ProductDesc：商品描述
        /// </summary>
        #region 支付 
        public void Pay(int Price, string ProductId, string ProductName, string ProductDesc)
        {
            // Builds a JSON object with four keys. For example, Pay(100, "p1", "Coins", "Pack")
            // sends {"Price":100,"ProductId":"p1","ProductName":"Coins","ProductDesc":"Pack"}
            // under code 2.
            JsonData data1 = new JsonData();
            data1["Price"] = Price; data1["ProductId"] = ProductId; data1["ProductName"] = ProductName; data1["ProductDesc"] = ProductDesc;
            string payInfo = data1.ToJson();
           SendMessageToAndroid((int)SendAndroid.Pay, payInfo);
        }
        #endregion

        /// <summary>
        /// 物品发送完成 ，orderId：订单号
        /// </summary>
        #region 物品发送
        public void setPropDeliveredComplete(string orderId)
        {
             // The order id is sent as the raw payload, not wrapped in JSON.
             SendMessageToAndroid((int)SendAndroid.payOK, orderId);
        }
        //兑换码
        public void Gift(string msg)
       {
            // The redeem text is forwarded as is; its result returns as code 6 and goes to the
            // gift listener.
            SendMessageToAndroid((int)SendAndroid.Gift, msg);
        }

        #endregion

        /// <summary>
        /// Banner  广告
        /// </summary>

        #region Banner

        public void ShowBanner(string msg){
            // The code string is forwarded unchanged; SDK.Banner only ever passes "0" or "1" here.
            SendMessageToAndroid((int)SendAndroid.BannerAD, msg);  //传入code
        }
         /// <summary>
         /// 关闭 横幅
         /// </summary>
        public void HideBanner()
        {
              SendMessageToAndroid((int)SendAndroid.HideBanner, "");
        }

       


        /// <summary>
        /// 开屏
        /// </summary>
        public void ShowSplash(){
            SendMessageToAndroid((int)SendAndroid.ShowSplash, "");
            }
        /// <summary>
        /// 插屏
        /// </summary>
        public  void ShowInters()
        {
            // The show request is sent only when the activity reports an interstitial as ready.
            // SDK.intes checks the same flag first, so that path asks the activity twice.
            if( getIntersFlag()){
            SendMessageToAndroid((int)SendAndroid.ShowInterVideo, "");
            }
        }

        /// <summary>
        /// 激励视頻,为获取到资源可做判断是否请求重新加载
        /// </summary>
        public void ShowReward()
        {
         // The rewarded video is requested only when the activity reports one as ready; otherwise
         // nothing is sent.
         if (getVideoFlag()) {
               SendMessageToAndroid((int)SendAndroid.ShowRewardedVideo, ""); 
         }
        }

        #endregion
        /// <summary>
        /// 游戏退出方法/调用中心
        /// </summary>
      
        public void Exit()
        {
              SendMessageToAndroid((int)SendAndroid.Exit, "");      
        }
        /**
        获取敏感词
        */
       public void queryGameData(string Url){
             // The URL goes out under code 12; results arriving under code 8 are routed by Dowork
             // to QueryGameDataListener.
             SendMessageToAndroid((int)SendAndroid.queryGameData, Url);    
       }
        //打开论坛
      public void Openforum(){
            SendMessageToAndroid((int)SendAndroid.OpenMoment, "");  
        }
        /*
        获取原生视频是否加载 （小米、op）
        */
         public bool getBigNativeFlag(){
           // Each flag query builds a fresh AndroidJavaClass, fetches currentActivity and calls
           // the named boolean method, rather than using the message-code path. These calls work
           // only in an Android player.
           AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//调用unity3d来获取当前activity
          AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
             bool isFlag = jo.Call<bool>("getBigNativeFlag");     
         return isFlag;  
         }  
        /*
        插屏
        */ 
         public bool getIntersFlag(){
          AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//调用unity3d来获取当前activity
             AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
             
                bool isFlag = jo.Call<bool>("getIntersFlag");
         
         return isFlag;  
         }  
          /*
        激励视频
        */ 

          public bool getVideoFlag(){
             AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//调用unity3d来获取当前activity
             AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            
             bool isFlag = jo.Call<bool>("getVideoFlag");
               
         return isFlag;  
         }  




        /**
         * 大图广告
         */
        public void showBigNative(){
           // The big native ad is shown with code 19; whether one is loaded is read through
           // getBigNativeFlag.
           SendMessageToAndroid((int)SendAndroid.showBigNative,"");
        }

          public void hideBigNative()
        {
           SendMessageToAndroid((int)SendAndroid.hideBigNative, "");      
        }
         /**
        检测大图广告
        */ 
           public void checkBigNative()
        {
           SendMessageToAndroid((int)SendAndroid.checkBigNative, "");     
        }
        /**
        应用盒子大图广告
        */ 
          public void OpenMoreGame()
        {
           SendMessageToAndroid((int)SendAndroid.OpenMoreGame, "");  
        }  

        /// <summary>
        /// 判断Android手机是否有退出键，如果不支持，那么调用暴力退出接口
        /// </summary>
         public bool isSupportExit()
         {
           AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//调用unity3d来获取当前activity
           AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
           // SDK.Update uses this result to choose between sending the Exit code and calling
           // Application.Quit.
           bool bExit = jo.Call<bool>("isSupportExit");        // 调用android的方法
           return bExit;
         }


         /// <summary>
         /// 封装的发送消息给Android的方法
         /// </summary>
        public void SendMessageToAndroid(int Type, string msg)   //根据Type类型，给Android传递不同的msg信息
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//调用unity3d来获取当前activity
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // Type and msg become the two arguments of the activity's ReciveMessageFromUnity, in
            // this order, so the Java method must take an int and a string.
            jo.Call("ReciveMessageFromUnity", Type,msg);
         
        }
        //获取渠道标识
        public string getChannelName(){
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//调用unity3d来获取当前activity
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            // The method name reqeustChannelValue must match the activity's method exactly. The
            // returned string sets SDK's channel and decides its debug mode.
            string Name= jo.Call<string>("reqeustChannelValue");//调用activity的方法
            return Name;
        }
       /// <summary>
       /// 
       /// FromAndroid：表示Android传送过来的方法;
       /// 
       /// SendAndroid：表示Unity 主动调用Android的方法;
       /// </summary>
       #region Android发送消息

       public class FromAndroid
        {
            /// <summary>
            /// Codes that Android sends in the type field, compared in Dowork; the activity must
            /// use these exact values.
            /// </summary>
            public const int InitSDKSuccessful = 0;           // SDK初始化成功回调
            public const int InitSDKFail = 1;                 // SDK初始化失败回调

            public const int LoginSuccess = 2;              // 登录成功回调
            public const int LoginFail = 3;                // 登录失败回调

            public const int Exit = 4;                // 退出方法

            public const int PayResult = 5;                    // 支付回调方法  用户进入支付流程，状态回调1  支付成功回调2  支付失败回调3 支付中0

            public const int onRedeemResult = 6;                    // 兑换码回调

            public const int onResult = 7;                    // 激励视频回调

              public const int onResourceResult = 8;         //资源请求回调

        }

        #endregion

        #region Unity发送消息
        /// <summary>
        /// Codes passed to ReciveMessageFromUnity. Values 9 and 10 are skipped, so the numbering is
        /// not contiguous.
        /// </summary>
        public class SendAndroid
        {
            public const int InitSDK = 0;                    // 初始化SDK

            public const int Login = 1;                    // 登录
        
            public const int Pay = 2;                      // 支付
        
            public const int ShowInterVideo = 3;      // 插屏的展示
        
            public const int BannerAD = 4;         // 横幅广告的展示      

            public const int ShowRewardedVideo = 5;  // 激励视频的展示            

            public const int Gift = 6;               // 兑换码

            public const int payOK = 7;              // 物品发送完成  


            public const int Exit = 8;                    // 退出

            public const int ShowSplash = 11;                    // 展示开屏广告

            public const int queryGameData = 12;                    // 资源请求地址

            public const int OpenMoment = 13;      //打开论坛

            public const int HideBanner = 14;         //关闭横幅

            public const int getBigNativeFlag = 15;          //加载大图
            public const int hideBigNative = 16;          //关闭大图
              public const int checkBigNative = 17;          //检查大图
             public const int OpenMoreGame = 18;          //更多游戏方法  盒子
             public const int showBigNative = 19;


        }
        #endregion




    }
