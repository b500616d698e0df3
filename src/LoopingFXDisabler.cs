using UnityEngine;
using System.Collections;

/// <summary>
/// RequireComponent guarantees that the GetComponent&lt;ParticleSystem&gt; calls below find one.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class LoopingFXDisabler : MonoBehaviour
{
    [SerializeField]
    [Tooltip("Sound fade out speed in volume unit per second.")]
    private float m_SoundFadeOutSpeed = 2.0f;

    public void Play()
    {
        // The object is activated first so the particle system and audio can play, and so a later
        // smooth Stop can start its coroutine.
        gameObject.SetActive(true);
        ParticleSystem particleSystem = GetComponent<ParticleSystem>();
        particleSystem.Play();

        // There should be only one audiosource, so GetComponentInChildren is acceptable
        AudioSource audioSource = GetComponentInChildren<AudioSource>();
        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    // Can be called by cinematic director to test if fx support the fact that looping effect doesn't exist anymore
    public void Stop(bool stopSmoothly)
    {
        ParticleSystem particleSystem = GetComponent<ParticleSystem>();
        // A coroutine cannot start on an inactive object, so an inactive object always takes the
        // immediate stop-and-clear path.
        if (stopSmoothly == true && gameObject.activeInHierarchy == true)
        {
            // StopEmitting lets live particles finish their lifetime. The coroutine deactivates
            // the object once none remain.
            particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            StartCoroutine(WaitForEndOfParticleSystemAndSound(particleSystem));
        }
        else
        {
            particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            AudioSource audioSource = GetComponentInChildren<AudioSource>();
            if (audioSource != null)
            {
                audioSource.Stop();
            }
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The sound fades out first, and only then are the particles awaited. Total time is the fade
    /// plus any particle time left.
    /// </summary>
    private IEnumerator WaitForEndOfParticleSystemAndSound(ParticleSystem particleSystem)
    {
        AudioSource audioSource = GetComponentInChildren<AudioSource>();

        if (audioSource != null)
        {
            /////
            // Wait for volume fade out of the audiosource. Prefer this approach
            // because there's no clean way to stop looping audio source
            float originalVolume = audioSource.volume;
            while (audioSource.volume > 0.0f)
            {
                // At 2.0 per second, a volume of 1.0 reaches 0 in 0.5 seconds. Clamp01 stops
                // exactly at 0, so the loop ends.
                audioSource.volume = Mathf.Clamp01(audioSource.volume - m_SoundFadeOutSpeed * Time.deltaTime);
                yield return null;
            }
            audioSource.Stop();
            // The volume is restored after Stop so the next Play starts at the original level.
            audioSource.volume = originalVolume;
            // End of waiting for volume fade out
            /////
        }


        while (particleSystem.isPlaying)
        {
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
