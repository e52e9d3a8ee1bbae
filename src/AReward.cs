/*
 * Defines ad kinds, operation kinds, an on/off switch and the ADData struct, which bundles an ad
 * kind, a callback taking a bool and an int, and an integer value. ADStructure builds one,
 * defaulting to ADtype.Vides, no callback and zero.
 */
using System;
using UnityEngine;


public class AReward : MonoBehaviour
{
    public enum ADtype
    {
        Banner,
        Native,
        Inters,
        Vides,
    }

    public enum operType
    {
        Resurrection,
        Recharge,
        Buy
    }


    public struct ADData
    {
        public ADtype adtype;
        /// <summary>
        /// Call back success or not
        /// </summary>
        public Action<bool, int> SuccesscCallback;
        public int OperValue;

    }

    public enum SwitchValue
    {
        off,
        on
    }
    public static ADData ADStructure(Action<bool, int> S = null, ADtype T = ADtype.Vides, int V = 0)
    {
        ADData aDData = new ADData()
        {
            adtype = T,
            SuccesscCallback = S,
            OperValue = V
        };
        return aDData;
    }
}
