using UnityEngine;

/// <summary>
/// Hides the player at its hide point on use and lets them out on the next use.
/// </summary>
public class HidingPlace : InteractableBase
{
    [SerializeField] private Transform hidePoint;

    public override void Interact(PlayerInventory inventory)
    {
        if (inventory == null) return;

        PlayerMover mover = inventory.GetComponent<PlayerMover>();
        if (mover.IsHidden)
            mover.Unhide();
        else
            mover.Hide(hidePoint);
    }
}
