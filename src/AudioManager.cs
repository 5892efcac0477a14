/*
 * Keeps one persistent audio controller across scene loads and sets global and per-source volumes.
 * Awake claims the static Instance or destroys a duplicate, then copies saved master, music and
 * effects levels onto the listener and the two assigned sources. The Update methods later change
 * those same values at runtime, and PlaySfx replays the effects source's own clip.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("Sources")]
    [SerializeField] private AudioSource musicSource;
    [SerializeField] private AudioSource sfxSource;

    public static AudioManager Instance { get; private set; }

    private void Awake()
    {
        // A duplicate destroys its whole GameObject and returns before touching Instance or any
        // volume.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        Instance = this;
        DontDestroyOnLoad(gameObject);
        
        ApplySavedVolumes();
    }
    
    private void ApplySavedVolumes()
    {
        var settings = GameSaveManager.Instance?.Settings;
        if (settings == null) return;

        AudioListener.volume = settings.MasterVolume;

        if (musicSource != null)
            musicSource.volume = settings.MusicVolume;

        if (sfxSource != null)
            sfxSource.volume = settings.SfxVolume;
    }

    public void PlaySfx()
    {
        if (sfxSource == null) return;

        if (sfxSource.clip != null)
            sfxSource.PlayOneShot(sfxSource.clip);
    }
    
    public void UpdateMasterVolume(float value)
    {
        AudioListener.volume = value;
    }

    public void UpdateMusicVolume(float value)
    {
        if (musicSource != null)
            musicSource.volume = value;
    }

    public void UpdateSfxVolume(float value)
    {
        if (sfxSource != null)
            sfxSource.volume = value;
    }
}
