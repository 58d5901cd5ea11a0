/*
 * InitMusic first loads the stored settings into GameProperties and then starts or stops the music
 * source. The play methods check the flags each time they are called, so they follow later changes
 * to the settings.
 */
using UnityEngine;

/// <summary>
/// Background music plays only while music is enabled, and the interface sounds only while sounds
/// are enabled.
/// </summary>
public class MenuMusicController : MonoBehaviour
{
    public AudioSource musicAudioSource;
    public AudioSource soundsAudioSource;

    public AudioClip clickSound;
    public AudioClip swooshSound;
    public AudioClip drillSound;

    public void InitMusic()
    {
        GameProperties.InitSoundMusicProperties();
        if (GameProperties.isMusicEnabled)
        {
            PlayBackgroundMusic();
        }
        else
        {
            StopBackgroundMusic();
        }
    }

    public void PlayBackgroundMusic()
    {
        // The isPlaying check keeps a track that is already running from restarting on repeated
        // calls.
        if (GameProperties.isMusicEnabled && !musicAudioSource.isPlaying)
        {
            musicAudioSource.Play();
        }
    }

    public void StopBackgroundMusic()
    {
        musicAudioSource.Stop();
    }

    public void PlayClickSound()
    {
        PlaySound(clickSound);
    }

    public void PlaySwooshSound()
    {
        PlaySound(swooshSound);
    }

    public void PlayDrillSound()
    {
        PlaySound(drillSound);
    }

    private void PlaySound(AudioClip clip)
    {
        if (GameProperties.isSoundsEnabled)
        {
            // PlayOneShot on a separate source lets clicks overlap each other without touching the
            // music.
            soundsAudioSource.PlayOneShot(clip);
        }
    }
}
