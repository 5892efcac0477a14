/*
 * Raises OnStealCapibara and doubles the player's three movement speeds when this component is
 * disabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class FinalStandTrigger : MonoBehaviour
{
    public UnityEvent OnStealCapibara;
    [SerializeField] private PlayerMover playerMover;
    private bool _triggered;

    private void OnDisable()
    {
        // Runs on every disable, before the guard; the event and speed doubling happen once, e.g.
        // walk 3 becomes 6.
        QuestManager.Instance.AddQuest("run");
        
        if (_triggered) return;
        
        _triggered = true;
        OnStealCapibara?.Invoke();

        if (playerMover != null)
        {
            playerMover.CrouchSpeed *= 2f;
            playerMover.WalkSpeed *= 2f;
            playerMover.SprintSpeed *= 2f;
        }
    }
}
