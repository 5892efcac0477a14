/*
 * Serves as the base for objects saved into GameSaveData. It joins SaveRegistry in Awake and
 * leaves it on destroy, and registration is skipped if no registry Instance exists yet.
 */
using UnityEngine;

public abstract class SaveableObject : MonoBehaviour
{
    [SerializeField] private string id;
    public string Id => id;

    protected virtual void Awake()
    {
        SaveRegistry.Instance?.Register(this);
    }

    protected virtual void OnDestroy()
    {
        SaveRegistry.Instance?.Unregister(this);
    }

    public abstract void Save(GameSaveData data);
    public abstract void Load(GameSaveData data);
}
