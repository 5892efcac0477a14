/*
 * Runs a stand that takes keyed pickup items from the player's held slot and shows a matching
 * visual for each key. Interact checks the item with CanAcceptItem, places it with TryPlaceItem,
 * and only then removes it from the inventory. Each placement runs CheckCondition, which acts once
 * when enough distinct keys are placed: it unlocks the second-floor door and loads scene 2, or
 * opens the quest door and records it in the stand save data. Start reads GameSaveManager's data
 * to restore the opened state and the visuals.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StandVisualEntry
{
    public string itemKey;
    public GameObject visualObject;
}

public class ItemStand : InteractableBase
{
    /// <summary>
    /// Compared with the number of distinct placed keys. Only keys listed in itemVisuals can be
    /// placed.
    /// </summary>
    [SerializeField] private int requiredCount = 3;
    [SerializeField] private List<StandVisualEntry> itemVisuals = new();
    [SerializeField] private bool NeedToSave = true;
    [SerializeField] private bool isStandTo2Floor;
    [SerializeField] private QuestDoor questDoor;
    
    [SerializeField] private DoorToNewScene doorToNewScene;
    [SerializeField] private StartEndGame startEndGame;
    [SerializeField] private Transform DoorPosition;


    public bool IsDoorOpened { get; private set; }

    /// <summary>
    /// Holds only what was placed since the scene started. Start never refills it from the save;
    /// restored visuals come from the opened flag.
    /// </summary>
    private readonly HashSet<string> _placedKeys = new();
    private Dictionary<string, GameObject> _visualMap;

    private void Start()
    {
        _visualMap = new Dictionary<string, GameObject>();

        foreach (StandVisualEntry entry in itemVisuals)
        {
            if (entry == null || string.IsNullOrEmpty(entry.itemKey))
            {
                continue;
            }
            // With duplicate keys the first entry holds the map slot, but every entry's visual is
            // still hidden below.
            if (!_visualMap.ContainsKey(entry.itemKey))
            {
                _visualMap.Add(entry.itemKey, entry.visualObject);
            }
            if (entry.visualObject != null)
            {
                entry.visualObject.SetActive(false);
            }
        }

        GameSaveManager mgr = GameSaveManager.Instance;
        if (mgr != null && mgr.Data != null && mgr.Data.Stand != null)
        {
            IsDoorOpened = mgr.Data.Stand.IsDoorOpened;
        }
        else
        {
            IsDoorOpened = false;
        }

        if (IsDoorOpened)
        {
          RestorePlacedVisuals();
        }

        // If the second-floor door exists and saving is on, the door follows the saved flag, and
        // if the flag is already set every visual is shown again.
        if (doorToNewScene != null && NeedToSave)
        {
            doorToNewScene.CanBeInteracted = mgr.Data.CanGoToSecondFloor;
            if (mgr.Data.CanGoToSecondFloor)
            {
                foreach (var entry in itemVisuals)
                {
                    entry.visualObject.SetActive(true);
                }
            }
        }
    }

    public override void Interact(PlayerInventory inventory)
    {
        if (inventory == null)
        {
            return;
        }
        PickupItem item = inventory.GetCurrentItem();
        if (item == null)
        {
            return;
        }
        if (!CanAcceptItem(item))
        {
            return;
        }
        if (!TryPlaceItem(item))
        {
            return;
        }
        // Runs only after a successful placement, so a rejected or duplicate item stays in the
        // player's hand.
        inventory.RemoveCurrentItem();
    }

    public bool CanAcceptItem(PickupItem pickupItem)
    {
        if (pickupItem == null)
        {
            return false;
        }
        if (!pickupItem.IsStandItem)
        {
            return false;
        }
        if (string.IsNullOrEmpty(pickupItem.StandItemKey))
        {
            return false;
        }

        return _visualMap.ContainsKey(pickupItem.StandItemKey);
    }

    public bool TryPlaceItem(PickupItem pickupItem)
    {
        if (pickupItem == null)
        {
            return false;
        }
        if (!CanAcceptItem(pickupItem))
        {
            return false;
        }
        // Keeps the count to distinct keys: placing key "A" twice leaves the count at 1 and the
        // second item unplaced.
        if (_placedKeys.Contains(pickupItem.StandItemKey))
        {
            return false;
        }
        _placedKeys.Add(pickupItem.StandItemKey);
        if (_visualMap.TryGetValue(pickupItem.StandItemKey, out GameObject visual) && visual != null)
        {
            visual.SetActive(true);
        }
        
        // The placed item is hidden rather than destroyed.
        pickupItem.gameObject.SetActive(false);
        CheckCondition();

        return true;
    }

    private void CheckCondition()
    {
        // Makes reaching the threshold fire only once. A stand restored as opened ignores later
        // placements.
        if (IsDoorOpened)
        {
            return;
        }

        if (_placedKeys.Count >= requiredCount)
        {
            IsDoorOpened = true;
            if (doorToNewScene != null)
            {
                GameSaveManager.Instance.Data.CanGoToSecondFloor = true;
                // Writes the door's world position as the saved player position, which
                // PlayerPositionSaver.Load applies to the player.
                GameSaveManager.Instance.Data.PlayerPosition.PX = DoorPosition.position.x;
                GameSaveManager.Instance.Data.PlayerPosition.PY = DoorPosition.position.y;
                GameSaveManager.Instance.Data.PlayerPosition.PZ = DoorPosition.position.z;
                doorToNewScene.CanBeInteracted = true;
            }

            if (isStandTo2Floor)
            {
                QuestManager.Instance.AddQuest(QuestKeys.FindFragments);
                
                // Unity finishes the load on the next frame, so the save below is still filed
                // under the current scene's build index.
                UnityEngine.SceneManagement.SceneManager.LoadScene(2);
            }
            else
            {
                // Only the stand that opens a door records it; the stand to the second floor has its flag.
                GameSaveManager.Instance.Data.Stand.IsDoorOpened = true;
                questDoor.Open();
                QuestManager.Instance.AddQuest(QuestKeys.FindStatue);
        
                if (startEndGame != null)
                    startEndGame.OnOpenPodval.Invoke();
            }

            // Writes the whole data to this scene's own save file.
            SaveSystem.SaveScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex, GameSaveManager.Instance.Data);
        }
    }

    /// <summary>
    /// Shows every configured visual, not just the keys that were placed, and opens the first
    /// StandDoor found in the scene.
    /// </summary>
    private void RestorePlacedVisuals()
    {
        foreach (StandVisualEntry e in itemVisuals)
        {
            if (e != null && e.visualObject != null)
            {
                e.visualObject.SetActive(true);
            }
        }
        StandDoor door = FindFirstObjectByType<StandDoor>();
        if (door != null)
        {
            door.Open();
        }
    }
}
