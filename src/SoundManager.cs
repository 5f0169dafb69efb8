using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects while Sounds is on, and the music while Music is on.
/// </summary>
public class SoundManager : MonoBehaviour
{
    [SerializeField] AudioSource soundSource = default;
    [SerializeField] AudioSource musicSource = default;
    /// <summary>
    /// One clip per SoundType, in the enum's order.
    /// </summary>
    [SerializeField] List<AudioClip> sounds = default;

    void OnEnable()
    {
        Managers.PlayerManager.MusicOn.OnChanged += ResetMusic;
        ResetMusic();
    }

    void OnDisable()
    {
        if (Managers.IsActive)
        {
            Managers.PlayerManager.MusicOn.OnChanged -= ResetMusic;
        }
    }

    void ResetMusic()
    {
        if (!Managers.PlayerManager.MusicOn.Value)
        {
            musicSource.Stop();
        }
        else if (!musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }

    public void PlaySound(SoundType soundType)
    {
        if (Managers.PlayerManager.SoundsOn.Value)
        {
            soundSource.PlayOneShot(sounds[(int)soundType]);
        }
    }
}
