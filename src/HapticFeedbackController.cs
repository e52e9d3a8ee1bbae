/*
 * Each public method passes one fixed HapticTypes value to the private Vibrate, the only place
 * that checks mute before calling MMVibrationManager.Haptic.
 */
using MoreMountains.NiceVibrations;

namespace WelneVex.Scripts.HapticNamespace
{
    /// <summary>
    /// Plays the phone's haptics unless the player muted them in the settings.
    /// </summary>
    public class HapticFeedbackController : Singleton<HapticFeedbackController>
    {
        /// <summary>
        /// Read on every call, so a change applies to the next vibration; nothing in this class
        /// saves it.
        /// </summary>
        public bool mute;

        public void VibrateMedium()
        {
            Vibrate(HapticTypes.MediumImpact);
        }

        public void VibrateHeavy()
        {
            Vibrate(HapticTypes.HeavyImpact);
        }

        public void VibrateSuccess()
        {
            Vibrate(HapticTypes.Success);
        }

        public void VibrateFailure()
        {
            Vibrate(HapticTypes.Failure);
        }

        void Vibrate(HapticTypes type)
        {
            if (!mute)
            {
                MMVibrationManager.Haptic(type);
            }
        }
    }
}
