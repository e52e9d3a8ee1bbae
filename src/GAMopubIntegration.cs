/*
 * Static hook taking an impression callback, which its empty body never invokes.
 */
using System;
using UnityEngine;

public class GAMopubIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {
       
    }
}
