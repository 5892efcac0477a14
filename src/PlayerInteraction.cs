using TMPro;
using UnityEngine;

/// <summary>
/// Finds the nearest interactable within reach in front of the player's camera, shows its prompt and
/// uses it on the use key.
/// </summary>
public class PlayerInteraction : MonoBehaviour
{
    [SerializeField] private PlayerInputReader input;
    [SerializeField] private PlayerInventory inventory;
    [SerializeField] private Transform viewPoint;
    [SerializeField] private float reach = 3f;
    [SerializeField] private LayerMask interactMask;
    [SerializeField] private TMP_Text promptText;

    private void Update()
    {
        IInteractable target = FindTarget();
        promptText.gameObject.SetActive(target != null);
        if (target == null) return;

        promptText.text = target.GetInteractText();
        if (input.UsePressed)
            target.Interact(inventory);
    }

    /// <summary>
    /// The sphere lies in front of the view point and reaches from it to reach.
    /// </summary>
    private IInteractable FindTarget()
    {
        IInteractable nearest = null;
        float minDist = float.MaxValue;
        Vector3 center = viewPoint.position + viewPoint.forward * (reach / 2f);

        foreach (Collider hit in Physics.OverlapSphere(center, reach / 2f, interactMask))
        {
            IInteractable interactable = hit.GetComponent<IInteractable>();
            if (interactable == null) continue;

            float dist = Vector3.Distance(viewPoint.position, hit.transform.position);
            if (dist < minDist)
            {
                minDist = dist;
                nearest = interactable;
            }
        }

        return nearest;
    }
}
