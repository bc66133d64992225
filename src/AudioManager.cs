/*
 * Keeps one audio object alive across scene loads and builds a case-insensitive clip lookup from
 * its clip array. On start it applies the saved music and effect volumes. The volume setters
 * update the live sources and write the value to PlayerPrefs so it lasts between sessions. The
 * effect setter also passes the value to GameMap and GameManager when they exist. Playback finds
 * clips by lowercased name and plays them as one-shots.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    private AudioClip[] audioClips;

    //List all audiosource
    public List<AudioSource> audioSources;
    //Save audio to play by name
    public Dictionary<string, AudioClip> dicClips = new Dictionary<string, AudioClip>();
    //Audiosource for music maanager
    public AudioSource musicSource;
    //Default
    [HideInInspector]
    public static float musicVolumeDefault = 0.4f;
    [HideInInspector]
    public float musicVolume = 0.7f, effectVolume = 1;

    void Awake()
    {
        // The first instance takes the slot and survives scene changes, and any later copy
        // destroys its own object.
        if (Singleton<AudioManager>.instance == null)
        {
            Singleton<AudioManager>.instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Singleton<AudioManager>.instance != null)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // The static default of 0.4 overrides the field's 0.7 initializer before the saved value
        // is read, so a player with no saved setting gets 0.4.
        musicVolume = musicVolumeDefault;
        foreach (var clip in audioClips)
        {

            // Keys are lowercased so lookups ignore case, and two clips whose names differ only in
            // case make Add throw.
            dicClips.Add(clip.name.ToLower(), clip);
        }
        
        //If music setting exist
        musicVolume = PlayerPrefs.GetFloat("MUSIC_VOLUME", musicVolume);
        effectVolume = PlayerPrefs.GetFloat("EFFECT_VOLUME", effectVolume);
        // Every effect source gets the same volume, while music uses its own source.
        foreach (var item in audioSources)
        {
            item.volume = effectVolume;
        }

        musicSource.volume = musicVolume;
    }

    /// <summary>
    /// Get music volume
    /// </summary>
    public float GetMusicVolume()
    {
        return musicVolume;
    }

    /// <summary>
    /// Get effect volume
    /// </summary>
    public float GetEffectVolume()
    {
        return effectVolume;
    }

    /// <summary>
    /// Set music volume
    /// </summary>
    /// <param name="value"></param>
    public void SetMusicVolume(float value)
    {
        musicVolume = value;
        musicSource.volume = musicVolume;
        PlayerPrefs.SetFloat("MUSIC_VOLUME", musicVolume);
    }

    /// <summary>
    /// Set effect volume
    /// </summary>
    /// <param name="value"></param>
    public void SetEffectVolume(float value)
    {
        effectVolume = value;
        foreach (var source in audioSources)
        {
            source.volume = effectVolume;
        }

        PlayerPrefs.SetFloat("EFFECT_VOLUME", effectVolume);

        //If GameMap
        if (GameMap.Instance != null)
        {
            GameMap.Instance.SetEffectVolume(value);
        }
        if (GameManager.Instance != null)
        {
            GameManager.Instance.SetEffectVolume(value);
        }
    }

    /// <summary>
    /// Play any sound through any audiosource
    /// </summary>
    /// <param name="source"></param>
    /// <param name="name"></param>
    public void Play(AudioSource source, string name)
    {
        // An unknown name throws KeyNotFoundException from the dictionary indexer.
        source.PlayOneShot(dicClips[name.ToLower()]);
    }

    /// <summary>
    /// Use audiosource from audioSources
    /// </summary>
    /// <param name="name"></param>
    public void Play(string name)
    {
        // Always uses the first effect source, so the list needs at least one entry.
        audioSources[0].PlayOneShot(dicClips[name.ToLower()]);
    }
}
