/*
 * Copies a pickup's active state, position and rotation into the item list of GameSaveData under
 * the inherited Id, and restores them on load. Save replaces the entry through SetItem. Load does
 * nothing if there is no entry. For an inactive item it only hides the object.
 */
using UnityEngine;

public class PickupItemSaver : SaveableObject
{
    private PickupItem _item;

    protected override void Awake()
    {
        base.Awake();
        _item = GetComponent<PickupItem>();
    }

    public override void Save(GameSaveData data)
    {
        ItemSaveEntry entry = new ItemSaveEntry
        {
            Id = Id,
            ActiveInWorld = gameObject.activeSelf,
            PX = transform.position.x,
            PY = transform.position.y,
            PZ = transform.position.z,

            RX = transform.rotation.x,
            RY = transform.rotation.y,
            RZ = transform.rotation.z,
            RW = transform.rotation.w
        };

        data.SetItem(entry);
    }

    public override void Load(GameSaveData data)
    {
        ItemSaveEntry entry = data.GetItem(Id);

        if (entry == null)
            return;

        gameObject.SetActive(entry.ActiveInWorld);

        if (!entry.ActiveInWorld)
            return;

        transform.position = new Vector3(entry.PX, entry.PY, entry.PZ);
        transform.rotation = new Quaternion(entry.RX, entry.RY, entry.RZ, entry.RW);

        // Zeroing the velocities stops the restored item from carrying motion from before the
        // move. It falls back to its own Rigidbody when there is no PickupItem.
        Rigidbody rb = _item != null ? _item.Rigidbody : GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.linearVelocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
    }
}
