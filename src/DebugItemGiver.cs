/*
 * Gives items to the player inventory from the I, O and P keys for testing, each key mapped to an
 * item id set in the Inspector.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class DebugItemGiver : MonoBehaviour
{
    [SerializeField] private PlayerInventory inventory;

    [SerializeField] private int itemIdForI;
    [SerializeField] private int itemIdForO;
    [SerializeField] private int itemIdForP;

    void Update()
    {
        if (Keyboard.current.iKey.wasPressedThisFrame) GiveItem(itemIdForI);
        if (Keyboard.current.oKey.wasPressedThisFrame) GiveItem(itemIdForO);
        if (Keyboard.current.pKey.wasPressedThisFrame) GiveItem(itemIdForP);
    }

    private void GiveItem(int id)
    {
        // A negative id turns that key off.
        if (id < 0) return;

        var prefab = DataBases.ItemById.GetItemById(id);
        if (prefab == null)
        {
            Debug.LogWarning($"DebugItemGiver: item '{id}' not found");
            return;
        }
        
        var newItem = Instantiate(prefab);
        // The copy stays inactive when stored, and is destroyed if the inventory refuses it so no
        // stray object is left in the scene.
        newItem.gameObject.SetActive(false);

        if (!inventory.TryAddItem(newItem, false))
        {
            Debug.LogWarning("DebugItemGiver: inventory is full");
            Destroy(newItem.gameObject);
        }
    }
}
