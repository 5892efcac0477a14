/*
 * Plays named music and sound effects by cloning template AudioSources and remembering the clone
 * per clip entry. Each play looks the name up in the serialized soundClips list, instantiates
 * musicObj or sfxObject, optionally places and parents it at a Transform, and starts it. Effect
 * clones destroy themselves after the clip length, and StopSFX uses the tracking dictionary to cut
 * one short. Instance is a persistent singleton, so callers reach it from any scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManagerDN : MonoBehaviour
{
    public static AudioManagerDN Instance;
    
    private Dictionary<SoundClip, AudioSource> musicClips = new Dictionary<SoundClip, AudioSource>();
    private Dictionary<SoundClip, AudioSource> sfxClips = new Dictionary<SoundClip, AudioSource>();
    
    [SerializeField] private List<SoundClip> soundClips = new List<SoundClip>();
    [SerializeField] private AudioSource musicObj;
    [SerializeField] private AudioSource sfxObject;
    
    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
    
    private AudioClip GetClipByName(string clipName)
    {
        // List.Find returns a default SoundClip when no name matches, so its clip is null and the
        // warning path covers a missing name.
        SoundClip foundClip = soundClips.Find(s => s.name == clipName);
        if (foundClip.clip == null)
        {
            Debug.LogWarning($"Аудиоклип с именем '{clipName}' не найден!");
        }
        return foundClip.clip;
    }

    public void PlayMusic(string musicName, Transform position, bool loop = true)
    {
        var clip = GetClipByName(musicName);
        if (clip == null) return;

        var musicTemp = Instantiate(musicObj);
        // TryAdd keeps the first source tracked for an entry; replaying the same name while it is
        // tracked starts a new clone without replacing the dictionary value.
        musicClips.TryAdd(soundClips.Find(s => s.name == musicName), musicTemp);
        if (position != null) 
        {
            musicTemp.transform.position = position.position;
            // Parenting makes the sound follow the target and be destroyed with it; with no target
            // the clone stays at the scene root.
            musicTemp.transform.SetParent(position);
        }
        musicTemp.clip = clip;
        musicTemp.loop = loop;
        musicTemp.spatialBlend = 0;
        musicTemp.Play();
    }
    
    public void PlayMusic(AudioClip clip, Transform position, bool loop = true)
    {
        var musicTemp = Instantiate(musicObj);

        if (position != null) 
        {
            musicTemp.transform.position = position.position;
            musicTemp.transform.SetParent(position);
        }
        musicTemp.clip = clip;
        musicTemp.loop = loop;
        musicTemp.spatialBlend = 0;
        musicTemp.Play();
    }

    /// <summary>
    /// The default spatialBlend of 1 gives a fully 3D sound at the given position; callers pass 0
    /// for flat 2D playback.
    /// </summary>
    public void PlaySFX(string sfxName, Transform position, float spatialBlend = 1f)
    {
        var clip = GetClipByName(sfxName);
        if (clip == null) return;

        var sfxTemp = Instantiate(sfxObject);
        sfxClips.TryAdd(soundClips.Find(s => s.name == sfxName), sfxTemp);
        
        if (position != null)
        {
            sfxTemp.transform.position = position.position;
            sfxTemp.transform.SetParent(position);
        }
        sfxTemp.clip = clip;
        sfxTemp.spatialBlend = spatialBlend;
        sfxTemp.Play();
        // The spawned source is removed once its clip has played out.
        Destroy(sfxTemp.gameObject, clip.length);
    }

    public void StopSFX(string sfxName)
    {
        sfxClips.TryGetValue(soundClips.Find(s => s.name == sfxName), out var sfxTemp);
        if (sfxTemp != null)
        {
            sfxTemp.Stop();
            Destroy(sfxTemp.gameObject);
        }
        // Removed even when the source is already gone, so the name can be tracked again.
        sfxClips.Remove(soundClips.Find(s => s.name == sfxName));
    }

    /// <summary>
    /// Used as a dictionary key, so entries compare by both name and clip through default struct
    /// equality.
    /// </summary>
    [System.Serializable]
    public struct SoundClip
    {
        public string name;
        public AudioClip clip;
    }
}
