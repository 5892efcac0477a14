using UnityEngine;

/// <summary>
/// An item that using picks up into the inventory; stand items carry the key the item stand accepts.
/// </summary>
public class PickupItem : InteractableBase
{
    [SerializeField] private int itemId;
    [SerializeField] private bool isStandItem;
    [SerializeField] private string standItemKey;

    /// <summary>
    /// Its ID in the item table DataBases.ItemById.
    /// </summary>
    public int ItemId => itemId;
    public bool IsStandItem => isStandItem;
    public string StandItemKey => standItemKey;
    public Rigidbody Rigidbody => GetComponent<Rigidbody>();

    public override void Interact(PlayerInventory inventory)
    {
        if (inventory == null) return;
        inventory.TryAddItem(this, true);
    }
}
