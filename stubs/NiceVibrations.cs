// Stand-in for MoreMountains.NiceVibrations: the phone's vibrator is not here, so each haptic
// is logged.
using UnityEngine;

namespace MoreMountains.NiceVibrations
{
    public enum HapticTypes { Success, Failure, MediumImpact, HeavyImpact }

    public static class MMVibrationManager
    {
        public static void Haptic(HapticTypes type) => Debug.Log("[Haptic] " + type);
    }
}
