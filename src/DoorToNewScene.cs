/*
 * Interactable door that loads a build-index scene while CanBeInteracted is set; FinalDoor sets
 * that flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DoorToNewScene : MonoBehaviour, IInteractable
{
    [SerializeField] private int sceneIndexToLoad = 1;
    public bool CanBeInteracted = true;
    
    public void Interact()
    {
        if (CanBeInteracted)
            SceneManager.LoadScene(sceneIndexToLoad);
    }

    public string GetInteractText()
    {
        return "Нажмите F, чтобы открыть дверь";
    }

    /// <summary>
    /// The inventory is ignored; this overload delegates to Interact.
    /// </summary>
    public void Interact(PlayerInventory playerInventory)
    {
        Interact();
    }
}
