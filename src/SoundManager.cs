/*
 * Plays sound effects and music through a static façade backed by one persistent GameObject with
 * three AudioSources, created lazily by the first PlaySFX or PlayMusic call. Volumes are loaded
 * from and saved to PlayerPrefs, and the music level is the global music volume times a per-track
 * volume. A crossfade copies the current track onto a second source and lets Update ramp the two
 * volumes against each other over the requested time. The stop, volume and mute methods use the
 * sources directly, so they depend on one of the play methods having run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    static GameObject soundPlayerObj;
    static SoundManager me;
    static AudioSource sfxSource;
    static AudioSource musicSource;
    static AudioSource musicFadeSource;

    static float soundVolume = 0.75f;
    static float musicVolume = 0.65f;

    /// <summary>
    /// Per-track multiplier from the last PlayMusic call, kept so a later music-volume change or
    /// crossfade scales against it.
    /// </summary>
    static float currMusicTrackVolume = 1.0f;

    static AudioLibrary lib;

    /// <summary>
    /// Holds each effect clip while it plays. A clip played twice appears twice, and each
    /// CleanAfterTime removes one copy after its own delay.
    /// </summary>
    static List<AudioClip> clipReferenceList = new List<AudioClip>();

    /// <summary>
    /// Crossfade length and elapsed time. Update keeps fading while fadeTimer is below fadeTime;
    /// both start at zero, so Update is idle until a fade begins.
    /// </summary>
    static float fadeTime;
    static float fadeTimer;

    static void Init()
    {
        soundPlayerObj = new GameObject();
        me = soundPlayerObj.AddComponent<SoundManager>();
        DontDestroyOnLoad(soundPlayerObj);
        soundPlayerObj.name = "SoundManager";

        sfxSource = soundPlayerObj.AddComponent<AudioSource>();
        // Reads the stored volume with the current value as the default, then writes it back so
        // the key exists from the first run.
        soundVolume = PlayerPrefs.GetFloat("soundVolume", soundVolume);
        sfxSource.volume = soundVolume;
        PlayerPrefs.SetFloat("soundVolume", soundVolume);

        musicSource = soundPlayerObj.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.priority = 0;
        musicVolume = PlayerPrefs.GetFloat("musicVolume", musicVolume);
        musicSource.volume = musicVolume;
        PlayerPrefs.SetFloat("musicVolume", musicVolume);

        musicFadeSource = soundPlayerObj.AddComponent<AudioSource>();
        musicFadeSource.priority = 0;

        lib = AudioLibrary.GetSingleton();
    }

    public static void PlaySFX(AudioEffectType type, float vol = 1.0f)
    {
        if (soundPlayerObj == null)
            Init();
        
        AudioClip clip = lib.GetAudioClip(type);

        if(clip == null)
        {
            Debug.LogWarning("No audioclip");
            return;
        }
        
        clipReferenceList.Add(clip);

        sfxSource.PlayOneShot(clip, vol);
        // The coroutine runs on the hidden instance because the static method has no MonoBehaviour
        // of its own.
        me.StartCoroutine(CleanAfterTime(clip.length, clip));
    }
    
    public static IEnumerator CleanAfterTime(float time, AudioClip clip)
    {
        yield return new WaitForSeconds(time);
        
        clipReferenceList.Remove(clip);
    }
    
    public static void PlayMusic(AudioEffectType type, float vol = 1.0f, float fadeWithPrevTrack = 0.0f, bool looping = true)
    {
        if (soundPlayerObj == null)
            Init();

        // A crossfade happens only when a positive fade time is given and a track is already
        // playing; otherwise the new clip simply replaces the old one.
        if (fadeWithPrevTrack > 0.0f && musicSource.clip != null && musicSource.isPlaying)
        {
            fadeTime = fadeWithPrevTrack;
            fadeTimer = 0.0f;

            musicFadeSource.Stop();

            musicFadeSource.volume = musicSource.volume;
            musicFadeSource.loop = musicSource.loop;
            musicFadeSource.clip = musicSource.clip;
            // The outgoing track continues from the sample position it had reached, so the fade
            // source picks up without a jump.
            musicFadeSource.timeSamples = musicSource.timeSamples;
            musicFadeSource.Play();
        }

        currMusicTrackVolume = vol;

        musicSource.volume = musicVolume * currMusicTrackVolume;
        musicSource.loop = looping;
        musicSource.clip = lib.GetAudioClip(type);
        musicSource.Play();
    }

    public static void StopMusic()
    {
        musicSource.Stop();
        musicFadeSource.Stop();
    }

    public static void SetSFXVolume(float volume)
    {
        PlayerPrefs.SetFloat("soundVolume", volume);

        soundVolume = volume;
        sfxSource.volume = soundVolume;
    }

    public static void SetMusicVolume(float volume)
    {
        PlayerPrefs.SetFloat("musicVolume", volume);

        musicVolume = volume;
        musicSource.volume = musicVolume * currMusicTrackVolume;
    }

    public static void MuteAudio(bool value)
    {
        sfxSource.mute = value;
        musicSource.mute = value;
        musicFadeSource.mute = value;
    }

    public static void MuteMusic(bool value)
    {
        musicSource.mute = value;
    }

    public static void MuteSFX(bool value)
    {
        sfxSource.mute = value;
    }

    void Update()
    {
        if (fadeTimer >= fadeTime)
            return;

        fadeTimer += Time.deltaTime;

        if(fadeTimer > fadeTime)
        {
            fadeTimer = fadeTime;
            musicFadeSource.Stop();
        }

        // Linear crossfade. For example, with a 2 s fade, musicVolume 0.65 and track volume 1,
        // after 0.5 s the outgoing source is 0.65 × 0.75 ≈ 0.49 and the incoming one 0.65 × 0.25 ≈
        // 0.16. They reach 0 and 0.65 once the timer is clamped at the end.
        musicFadeSource.volume = (musicVolume * currMusicTrackVolume) * (1.0f - (fadeTimer / fadeTime));
        musicSource.volume = (musicVolume * currMusicTrackVolume) * ((fadeTimer / fadeTime));

    }
}
