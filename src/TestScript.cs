/*
 * Plays the first six clips of audios through SoundController, one per frame. The array needs at
 * least six entries, or the index runs out of range.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TestScript : MonoBehaviour
{
    public AudioClip[] audios;
    private void Start()
    {
        StartCoroutine(AudioCoroutine());
    }

    IEnumerator AudioCoroutine()
    {
        SoundController.Instance.PlayAudio(audios[0], false, 1, 0, .7f);
        // Yielding one frame between calls spaces the plays, so each delay coroutine picks its
        // source on a different frame.
        yield return null;
        SoundController.Instance.PlayAudio(audios[1], false, 1, 0, .7f);
        yield return null;
        SoundController.Instance.PlayAudio(audios[2], false, 1, 0, .7f);
        yield return null;
        SoundController.Instance.PlayAudio(audios[3], false, 1, 0, .7f);
        yield return null;
        SoundController.Instance.PlayAudio(audios[4], false, 1, 0, .7f);
        yield return null;
        SoundController.Instance.PlayAudio(audios[5], false, 1, 0, .7f);
        yield return null;
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
