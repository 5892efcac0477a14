/*
 * Keeps a persistent list of SaveableObjects. The first instance survives scene loads and later
 * duplicates destroy their own GameObject. Register ignores repeats and Unregister removes the
 * object.
 */
using System.Collections.Generic;
using UnityEngine;


public class SaveRegistry : MonoBehaviour
{
    public static SaveRegistry Instance { get; private set; }

    private readonly List<SaveableObject> saveables = new();
    public IReadOnlyList<SaveableObject> Saveables => saveables;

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

    public void Register(SaveableObject obj)
    {
        if (!saveables.Contains(obj))
        {
            saveables.Add(obj);
        }
    }

    public void Unregister(SaveableObject obj)
    {
        saveables.Remove(obj);
    }
}
