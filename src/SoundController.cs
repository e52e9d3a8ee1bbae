/*
 * Singleton audio pool. Awake gathers the child AudioSources. PlayAudio does nothing when muted;
 * otherwise it starts a coroutine that waits the delay, takes the first source that is not
 * playing, and creates a new child source when none is free. Looping clips get a timed stop. Every
 * level load stops all sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class SoundController : Singleton<SoundController>
{
    public List<AudioSource> AudioSources;
    public List<AudioClip> Clips;
    public bool mute;
    protected override void Awake()
    {
        base.Awake();
        AudioSources = new List<AudioSource>();
        AudioSources.AddRange(GetComponentsInChildren<AudioSource>());
    }
    private void Start()
    {
        // LevelController.Instance must exist by the time this Start runs.
        LevelController.Instance.onLevelLoaded.AddListener(StopAllAudioSource);
    }
    IEnumerator PlayAudioCoroutine(AudioClip clip, bool isLoop, float duration, float WaitTime, float volume)
    {
        // The free source is picked after the delay, so a source still busy at call time can be
        // chosen.
        yield return new WaitForSeconds(WaitTime);

        AudioSource source = null;
        foreach (var c in AudioSources)
        {
            if (!c.isPlaying)
            {
                source = c;
                break;
            }
        }

        // The pool only grows. For example, with three sources all playing, a fourth is created
        // and kept for later calls.
        if (source == null)
        {
            GameObject empty = new GameObject();
            empty.transform.SetParent(transform);
            empty.transform.localPosition = Vector3.zero;
            AudioSource audio = empty.AddComponent<AudioSource>();
            AudioSources.Add(audio);
            source = audio;
        }

        source.clip = clip;
        source.loop = isLoop;
        source.volume = volume;
        source.Play();
        // A non-looping clip stops on its own, so duration is ignored.
        if (isLoop)
        {
            StartCoroutine(StopSource(source, duration));
        }
    }

    /// <summary>
    /// Plays the first free audiosource
    /// </summary>
    /// <param name="clip">Audio to play</param>
    /// <param name="isLoop">Does the clip looping</param>
    /// <param name="duration">Duration in seconds if loop, if not this can be anything</param>

    public void PlayAudio(AudioClip clip, bool isLoop = false, float duration = 1, float setDelay = 0, float volume = 0.7f)
    {

        // Mute is read only when the call is made. Clips already waiting out their delay still
        // play.
        if (mute)
            return;


        StartCoroutine(PlayAudioCoroutine(clip, isLoop, duration,setDelay,volume));
    }
    IEnumerator StopSource(AudioSource source, float duration)
    {
        // A source that was stopped and took another clip meanwhile is left playing.
        AudioClip clip = source.clip;
        yield return new WaitForSeconds(duration);
        if (source.clip == clip) source.Stop();
    }

    void StopAllAudioSource()
    {
        foreach (var c in AudioSources)
            c.Stop();
    }

}
