/*
 * Abstract behaviour whose subclasses receive a redeem result: a number, a type string and a
 * message.
 */
using UnityEngine;

public abstract class GiftListener : MonoBehaviour
{
    public abstract void onRedeemResult(int propNumber, string propType, string msg);
}
