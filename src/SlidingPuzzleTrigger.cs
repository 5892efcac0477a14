using UnityEngine;

/// <summary>
/// Opens and closes its puzzle panel on use; a solved puzzle leaves it unusable.
/// </summary>
public class SlidingPuzzleTrigger : InteractableBase
{
    [SerializeField] private SlidingPuzzleUI puzzle;

    public bool IsSolved { get; private set; }

    public override void Interact(PlayerInventory inventory)
    {
        if (IsSolved) return;
        puzzle.Toggle();
    }

    /// <summary>
    /// Solved in play: its collider goes, so the player's interaction no longer finds it.
    /// </summary>
    public void ApplySolvedVisual()
    {
        IsSolved = true;
        Collider trigger = GetComponent<Collider>();
        if (trigger != null)
            trigger.enabled = false;
    }

    /// <summary>
    /// Loaded solved: the puzzle's door opens at once, without its swing.
    /// </summary>
    public void MakeSolvedState()
    {
        ApplySolvedVisual();
        if (puzzle.QuestDoor != null)
            puzzle.QuestDoor.ImmediatelyOpen();
    }
}
