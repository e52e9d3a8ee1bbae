/*
 * Abstract behaviour with separate success and failure callbacks for SDK initialisation and login.
 */
using UnityEngine;

public abstract class LoginListener : MonoBehaviour
{
    public abstract void InitSDKSuccessful();
    public abstract void InitSDKFail();
    public abstract void LoginSuccess();
    public abstract void LoginFail();
}
