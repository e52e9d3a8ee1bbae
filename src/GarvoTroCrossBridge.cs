using UnityEngine;

public class GarvoTroCrossBridge : MonoBehaviour
{
    public static GarvoTroCrossBridge garvoTroCrossBridge = new GarvoTroCrossBridge();
    private AndroidJavaObject crossBridge;

    private GarvoTroCrossBridge()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        crossBridge = new AndroidJavaObject("com.garvotro.unitycrossbridge.UnityCrossBridge");
#endif
    }

    public static GarvoTroCrossBridge getInstance()
    {
        return garvoTroCrossBridge;
    }

    public void SendUrl2Adjust(string urlString, string position)
    {
#if UNITY_EDITOR
#else
        crossBridge?.Call("SendUrl2Adjust",urlString, position);
#endif
    }
}
