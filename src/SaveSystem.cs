/*
 * Offers static file helpers under the persistent data path. Each scene build index has its own
 * JSON save, Save_Scene{n}.json, and audio settings go in Settings.json. Loads fall back to fresh
 * defaults when a file is missing, empty or parses to null. Saves skip null data and overwrite the
 * whole file.
 */
using System.IO;
using UnityEngine;

public static class SaveSystem
{
    private static string SceneSavePath(int sceneIndex) =>
        Path.Combine(Application.persistentDataPath, $"Save_Scene{sceneIndex}.json");

    private static string SettingsPath => Path.Combine(Application.persistentDataPath, "Settings.json");

    public static GameSaveData LoadScene(int sceneIndex)
    {
        string path = SceneSavePath(sceneIndex);
        if (!File.Exists(path))
        {
            return new GameSaveData();
        }
        string json = File.ReadAllText(path);
        if (string.IsNullOrEmpty(json))
        {
            return new GameSaveData();
        }
        GameSaveData data = JsonUtility.FromJson<GameSaveData>(json);
        if (data == null)
        {
            data = new GameSaveData();
        }
        // Only the parsed data needs this, since a new GameSaveData is already filled by its
        // constructor.
        data.Validate();
        return data;
    }

    public static void SaveScene(int sceneIndex, GameSaveData data)
    {
        if (data == null)
        {
            return;
        }

        File.WriteAllText(SceneSavePath(sceneIndex), JsonUtility.ToJson(data, true));
    }

    public static void DeleteScene(int sceneIndex)
    {
        string p = SceneSavePath(sceneIndex);
        if (File.Exists(p))
        {
            File.Delete(p);
        }
    }

    public static void DeleteAllScenes()
    {
        // The pattern matches every per-scene file, such as Save_Scene0.json and Save_Scene2.json.
        // The inventory save is removed as well.
        string[] files = Directory.GetFiles(Application.persistentDataPath, "Save_Scene*.json");
        foreach (string f in files)
        {
            File.Delete(f);
        }

        if (File.Exists(InventorySaver.SavePath))
        {
            File.Delete(InventorySaver.SavePath);
        }
    }

    /// <summary>
    /// Checks only that the file exists, not whether its contents parse.
    /// </summary>
    public static bool SceneExists(int sceneIndex) => File.Exists(SceneSavePath(sceneIndex));

    public static AudioSettingsData LoadSettings()
    {
        if (!File.Exists(SettingsPath))
        {
            return new AudioSettingsData();
        }

        string json = File.ReadAllText(SettingsPath);
        if (string.IsNullOrEmpty(json))
        {
            return new AudioSettingsData();
        }
        AudioSettingsData data = JsonUtility.FromJson<AudioSettingsData>(json);
        // Falls back to full-volume defaults when parsing yields null.
        return data ?? new AudioSettingsData();
    }

    public static void SaveSettings(AudioSettingsData data)
    {
        if (data == null)
        {
            return;
        }

        File.WriteAllText(SettingsPath, JsonUtility.ToJson(data, true));
    }
}
