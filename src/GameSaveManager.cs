using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent singleton that holds the active scene's save data and hands it to every registered
/// saveable once the scene's objects are awake.
/// </summary>
public class GameSaveManager : MonoBehaviour
{
    public static GameSaveManager Instance { get; private set; }

    public GameSaveData Data { get; private set; }
    public AudioSettingsData Settings { get; private set; }
    /// <summary>
    /// Outlives a scene load, so the next scene's AttackSequence can show the day panel.
    /// </summary>
    public bool ShouldShowDayPanel { get; set; }

    private void Awake()
    {
        // A second copy, for example from reloading the scene, destroys itself so the first
        // instance and its data survive.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        Settings = SaveSystem.LoadSettings();
        Data = SaveSystem.LoadScene(SceneManager.GetActiveScene().buildIndex);
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Raised after the new scene's objects woke, the first scene's included, so every saveable has
    /// registered by now.
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Data = SaveSystem.LoadScene(scene.buildIndex);

        if (SaveRegistry.Instance == null) return;
        foreach (SaveableObject saveable in SaveRegistry.Instance.Saveables)
        {
            saveable.Load(Data);
        }
    }

    public void Save()
    {
        if (SaveRegistry.Instance != null)
        {
            foreach (SaveableObject saveable in SaveRegistry.Instance.Saveables)
            {
                saveable.Save(Data);
            }
        }

        SaveSystem.SaveScene(SceneManager.GetActiveScene().buildIndex, Data);
    }
}
