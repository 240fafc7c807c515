using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sound effects and music tracks that the game names. The two volumes run from 0 to 1
/// and are kept in PlayerPrefs.
/// </summary>
public class AudioController : MonoBehaviour
{
    private const string kMusicVolumeKey = "XCOM_MusicVolume";
    private const string kSFxVolumeKey = "XCOM_SFxVolume";

    public AudioSource MusicSource;
    public AudioSource SFxSource;

    /// <summary>
    /// PlayRandomMusic picks one of these for the timed phase.
    /// </summary>
    public List<string> TimedPhaseTracks = new List<string> { "TimedPhase1", "TimedPhase2", "TimedPhase3" };

    private static AudioController _instance;
    public static AudioController Instance { get { return _instance; } }

    private string _curTrack;

    public float MusicVolume
    {
        get { return MusicSource.volume; }
        set { MusicSource.volume = Mathf.Clamp(value, 0f, 1f); }
    }

    public float SFxVolume
    {
        get { return SFxSource.volume; }
        set { SFxSource.volume = Mathf.Clamp(value, 0f, 1f); }
    }

    void Awake()
    {
        _instance = this;
        MusicVolume = PlayerPrefs.GetFloat(kMusicVolumeKey, 1f);
        SFxVolume = PlayerPrefs.GetFloat(kSFxVolumeKey, 1f);
    }

    /// <summary>
    /// Sets the volumes in PlayerPrefs; the caller writes them to disk.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.SetFloat(kMusicVolumeKey, _instance.MusicVolume);
        PlayerPrefs.SetFloat(kSFxVolumeKey, _instance.SFxVolume);
    }

    public static void Play(SoundHookID sound)
    {
        if (_instance == null || sound == SoundHookID.Invalid)
            return;

        _instance.SFxSource.PlayOneShot(Resources.Load<AudioClip>("Audio/SFx/" + sound));
    }

    public static void PlayMusicLooping(string track)
    {
        PlayMusic(track, true);
    }

    public static void PlayMusicNoLoop(string track)
    {
        PlayMusic(track, false);
    }

    public static void PlayRandomMusic()
    {
        if (_instance != null)
            PlayMusicLooping(_instance.TimedPhaseTracks.GetRandomElement());
    }

    /// <summary>
    /// The track already playing is not restarted.
    /// </summary>
    private static void PlayMusic(string track, bool loop)
    {
        if (_instance == null || _instance._curTrack == track)
            return;

        _instance._curTrack = track;
        AudioSource source = _instance.MusicSource;
        source.clip = Resources.Load<AudioClip>("Audio/Music/" + track);
        source.loop = loop;
        source.Play();
    }
}
