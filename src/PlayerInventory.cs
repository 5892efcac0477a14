using UnityEngine;

/// <summary>
/// A set number of slots; the number keys choose the slot whose item is in hand.
/// </summary>
public class PlayerInventory : MonoBehaviour
{
    [SerializeField] private PlayerInputReader input;
    [SerializeField] private int slotCount = 5;

    private PickupItem[] _slots;
    private int _currentSlot;

    public PickupItem[] Slots => _slots;
    public int CurrentSlot => _currentSlot;

    private void Awake()
    {
        _slots = new PickupItem[slotCount];
    }

    private void Update()
    {
        int slot = input.SelectedSlot;
        if (slot >= 0 && slot < _slots.Length)
            _currentSlot = slot;
    }

    /// <summary>
    /// An item taken from the world leaves it (hidden); a copy made for the inventory is already
    /// hidden.
    /// </summary>
    public bool TryAddItem(PickupItem item, bool takenFromWorld)
    {
        for (int i = 0; i < _slots.Length; i++)
        {
            if (_slots[i] != null) continue;

            _slots[i] = item;
            if (takenFromWorld)
                item.gameObject.SetActive(false);
            return true;
        }

        return false;
    }

    public PickupItem GetCurrentItem()
    {
        return _slots[_currentSlot];
    }

    public void RemoveCurrentItem()
    {
        _slots[_currentSlot] = null;
    }
}
