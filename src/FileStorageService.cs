/*
 * Keeps one GameSaveData as indented JSON in save.json under Unity's persistent data path. Load
 * returns fresh defaults when the file is missing or parses to null, and Delete removes the file
 * if it exists.
 */
using System.IO;
using UnityEngine;

public class FileStorageService : IStorageService
{
    private string Path => System.IO.Path.Combine(Application.persistentDataPath, "save.json");
    public void Save(GameSaveData data)
    {
        if (data == null)
        {
            return;
        }
        
        string json = JsonUtility.ToJson(data, true);
        File.WriteAllText(Path, json);
    }

    public GameSaveData Load()
    {
        if (!File.Exists(Path))
        {
            return new GameSaveData();
        }

        string json = File.ReadAllText(Path);
        return JsonUtility.FromJson<GameSaveData>(json) ?? new GameSaveData();
    }

    public void Delete()
    {
        if (File.Exists(Path)) 
            File.Delete(Path);
    }
}
