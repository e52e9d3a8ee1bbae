/*
 * Base for the handler that Dowork calls with the raw msg of each code 8 message.
 */
using UnityEngine;

public abstract class QueryGameDataListener : MonoBehaviour
{
    //敏感词
    public abstract void onResourceResult(string msg);

   
}
