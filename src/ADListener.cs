/*
 * Abstract behaviour whose subclasses implement RewardVideo, receiving a string code.
 */
using UnityEngine;


public abstract class ADListener : MonoBehaviour
{
    abstract public void RewardVideo(string code);

}
