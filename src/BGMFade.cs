/*
 * Fades an AudioSource on the same object in and out by driving its volume from coroutines, so
 * music starts and stops without a hard cut. Play and Pause each start one fade. TransitionToClip
 * runs a fade-out and, after the same duration, plays a new clip with a fade-in.
 */
using System.Collections;
using UnityEngine;

public class BGMFade : MonoBehaviour
{
    public float maxVolume = 0.8f;
    public float fadeOutTime=1f;
    public float fadeInTime=1f;
    public bool playAutomatically=false;

    private AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        if(playAutomatically){
            Play();
        }
    }

    /// <summary>
    /// Ramps the volume linearly from 0 to maxVolume. With the defaults, half a second in the
    /// volume is 0.5 × 0.8 = 0.4. The assignment after the loop pins the exact peak once time runs
    /// out.
    /// </summary>
    IEnumerator FadeIn(float fadeTime){
        source.volume = 0f;
        source.Play();

        float startTime = Time.time;
        float endTime = Time.time + fadeTime;

        while(Time.time < endTime){
            source.volume = ((Time.time-startTime)/fadeTime) * maxVolume;
            yield return null;
        }

        source.volume = maxVolume;
    }

    IEnumerator FadeOut(float fadeTime){
        source.volume = maxVolume;

        float startTime = Time.time;
        float endTime = Time.time + fadeTime;

        while(Time.time < endTime){
            source.volume = (1.0f - (Time.time-startTime)/fadeTime) * maxVolume;
            yield return null;
        }

        // The source is stopped, not paused, so a later Play begins the clip from its start.
        source.volume = 0f;
        source.Stop();
    }

    public void Play(AudioClip clip = null){
        if(clip != null)
            source.clip = clip;
            
        StartCoroutine(FadeIn(fadeInTime));
    }

    public void Pause(){
        StartCoroutine(FadeOut(fadeOutTime));
    }

    public void TransitionToClip(AudioClip new_clip){
        Pause();
        StartCoroutine(PlayAfterFadeOut(new_clip));
    }

    IEnumerator PlayAfterFadeOut(AudioClip new_clip){
        yield return new WaitForSeconds(fadeOutTime);
        Play(new_clip);
    }
}
