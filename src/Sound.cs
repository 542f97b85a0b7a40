/*
 * Wraps this object's AudioSource with optional fades. play starts the source only if it is not
 * already playing, fading volume up from 0 over fadeTime via DeltaAnimator. stop fades the volume
 * down and then stops, or stops at once when fadeTime is 0. The stored volume is clamped to 0..1
 * and applied only while GameApplication's soundEnabled is true; otherwise the source is muted.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    
    
    [SerializeField]
    private float _volume = 1.0f;
    private AudioSource source;

    public float volume
    {
        set
        {
            _volume = Mathf.Clamp01(value);
            updateVolume();
        }
    }

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void play()
    {
        play(0f);
    }
    
    public void play(float fadeTime)
    {     
        if (!source.isPlaying)
        {
            if(fadeTime > 0.0f)
            {
                // Setting the volume directly to 0 keeps playback silent until the animator's
                // first callback; the fade then writes each delta into volume, replacing any value
                // set earlier.
                source.volume = 0.0f;
                DeltaAnimator.createAndStart(gameObject, fadeUp, fadeTime);
            }

            source.Play();
        }
    }

    public void stop()
    {
       stop(0f);
    }

    public void stop(float fadeTime)
    {
        if (source.isPlaying)
        {
            if(fadeTime > 0.0f)
            {
                DeltaAnimator.createAndStart(gameObject, fadeDown, fadeTime);
            }
            else
            {
                source.Stop();
            }
        }
    }

    public void updateVolume()
    {
        source.volume = GameApplication.instance.soundEnabled ? _volume : 0f;
    }

    private void fadeUp(float delta, bool finisht)
    {
        volume = delta;
    }

    /// <summary>
    /// Fades from full volume to zero whatever the volume was before, and stops only when finished,
    /// leaving the volume full again for the next play.
    /// </summary>
    private void fadeDown(float delta, bool finisht)
    {
        volume = 1.0f - delta;
        if(finisht)
        {
            source.Stop();
            volume = 1.0f;
        }
    }
}
