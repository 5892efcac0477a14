/// <summary>
/// Contract for objects that supply prompt text and act on a player inventory.
/// </summary>
public interface IInteractable
{
    public string GetInteractText();
    public void Interact(PlayerInventory playerInventory);
}
