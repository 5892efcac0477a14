using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the player's inventory across scenes in its own file, as the item table IDs of the items.
/// </summary>
public class InventorySaver : SaveableObject
{
    public static string SavePath => Path.Combine(Application.persistentDataPath, "Inventory.json");

    private PlayerInventory _inventory;

    [System.Serializable]
    private class InventorySaveData
    {
        public List<int> ItemIds = new List<int>();
    }

    protected override void Awake()
    {
        base.Awake();
        _inventory = GetComponent<PlayerInventory>();
    }

    /// <summary>
    /// Writes its own file rather than into the scene data, so the inventory follows the player.
    /// </summary>
    public override void Save(GameSaveData data)
    {
        var save = new InventorySaveData();
        foreach (PickupItem item in _inventory.Slots)
        {
            if (item != null)
                save.ItemIds.Add(item.ItemId);
        }

        File.WriteAllText(SavePath, JsonUtility.ToJson(save, true));
    }

    /// <summary>
    /// Fills only an empty inventory, with hidden copies from the item table, as DebugItemGiver does.
    /// </summary>
    public override void Load(GameSaveData data)
    {
        if (!File.Exists(SavePath)) return;
        foreach (PickupItem item in _inventory.Slots)
        {
            if (item != null) return;
        }

        InventorySaveData save = JsonUtility.FromJson<InventorySaveData>(File.ReadAllText(SavePath));
        if (save == null) return;

        foreach (int id in save.ItemIds)
        {
            PickupItem prefab = DataBases.ItemById.GetItemById(id);
            if (prefab == null) continue;

            PickupItem copy = Instantiate(prefab);
            copy.gameObject.SetActive(false);
            if (!_inventory.TryAddItem(copy, false))
                Destroy(copy.gameObject);
        }
    }
}
