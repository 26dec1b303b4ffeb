/*
 * Plays clip once each time the object is enabled, with random variation.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaySound : MonoBehaviour
{
    [SerializeField]
    private float defaultVolume = 0.5f;
    [SerializeField]
    private float volumeOffset = 0.2f;

    [SerializeField]
    private float defaultPitch = 1f;
    [SerializeField]
    private float pitchOffset = 0.5f;

    private AudioSource audioSource;

    [SerializeField]
    private AudioClip clip;

    private void OnEnable()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.playOnAwake = false;
        // With the default values the volume falls in 0.3–0.7 and the pitch in 0.5–1.5.
        PlayMySound();
    }

    private void PlayMySound()
    {
        audioSource.volume = Random.Range(defaultVolume - volumeOffset, defaultVolume + volumeOffset);
        audioSource.pitch = Random.Range(defaultPitch - pitchOffset, defaultPitch + pitchOffset);
        audioSource.clip = clip;
        audioSource.Play();
    }
}
