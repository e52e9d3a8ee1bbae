// Stand-in for the phone's Java side (AndroidJavaClass, AndroidJavaObject, AndroidJavaRunnable).
// The activity answers the channel from GAME_CHANNEL (default 1000, the development channel),
// says from GAME_PHONE whether ads are loaded ("ads") and the phone has its own exit dialog
// ("exit"), both no when unset, runs runOnUiThread, and logs every other call; a Toast logs its
// text when shown.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        protected readonly string className;
        readonly object[] state;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; state = args; }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "runOnUiThread") ((AndroidJavaRunnable)args[0])();
            else if (className == "android.widget.Toast" && methodName == "show") Debug.Log("[Android] Toast: " + state[1]);
            else Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "reqeustChannelValue") return (T)(object)(Environment.GetEnvironmentVariable("GAME_CHANNEL") ?? "1000");
            var phone = Environment.GetEnvironmentVariable("GAME_PHONE") ?? "";
            if (methodName is "getVideoFlag" or "getIntersFlag" or "getBigNativeFlag") return (T)(object)phone.Contains("ads");
            if (methodName == "isSupportExit") return (T)(object)phone.Contains("exit");
            Debug.Log("[Android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            if (className == "android.widget.Toast" && fieldName == "LENGTH_LONG") return (T)(object)1;
            return default;
        }

        public T CallStatic<T>(string methodName, params object[] args) =>
            className == "android.widget.Toast" && methodName == "makeText" ? (T)(object)new AndroidJavaObject(className, args) : default;
    }
}
