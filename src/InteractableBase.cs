using UnityEngine;

/// <summary>
/// Base for things the player uses; the prompt text is set in the scene.
/// </summary>
public abstract class InteractableBase : MonoBehaviour, IInteractable
{
    [SerializeField] private string interactText = "Нажмите E, чтобы взаимодействовать";

    public virtual string GetInteractText() => interactText;

    public abstract void Interact(PlayerInventory inventory);
}
