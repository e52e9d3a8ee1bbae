/*
 * Static hook taking an impression callback, which its empty body never invokes.
 */
using System;
using UnityEngine;

public class GAFyberIntegration
{
    public static void ListenForImpressions(Action<string> callback)
    {

    }
}
