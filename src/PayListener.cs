/*
 * Base for the handler that Dowork calls with each parsed PayResult message.
 */
using UnityEngine;

public abstract class PayListener : MonoBehaviour
{
    public abstract void PayResult(int code,string productId,string orderId );
}
