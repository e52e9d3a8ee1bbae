/*
 * Pauses or resumes all audio through the global AudioListener.pause flag; SetGameSound just
 * resumes it.
 */
using UnityEngine;

public static class AudioAdaper
{
    public static void Pause()
    {
        AudioListener.pause = true;
    }

    public static void Reset()
    {
        AudioListener.pause = false;
    }

    public static void SetGameSound()
    {
        AudioAdaper.Reset();
    }
}
