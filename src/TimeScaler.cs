using UnityEngine;

namespace UnityGame.Utility
{
    /// <summary>
    /// Stops game time and game sound while an ad or a popup holds the game, and starts them again.
    /// </summary>
    public static class TimeScaler
    {
        public static void Pause()
        {
            Time.timeScale = 0f;
            AudioAdaper.Pause();
        }

        public static void Resume()
        {
            Time.timeScale = 1f;
            AudioAdaper.SetGameSound();
        }
    }
}
