/*
 * ScriptableObject asset mapping integer ids to PickupItem prefabs, edited as a serialized
 * dictionary in the Inspector.
 */
using AYellowpaper.SerializedCollections;
using UnityEngine;

[CreateAssetMenu(fileName = "ItemById", menuName = "DataBase/ItemById")]
public class ItemById : ScriptableObject
{
    [SerializeField] private SerializedDictionary<int, PickupItem> itemById;
    public PickupItem GetItemById(int id)
    {
        if (itemById.TryGetValue(id, out var item))
            return item;

        // Callers get null; DebugItemGiver logs its own warning too.
        Debug.LogWarning($"Item with ID {id} not found in ItemById database.");
        return null;
    }
}
