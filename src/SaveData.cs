/*
 * Defines the serializable save model used with JsonUtility. GameSaveData gathers the puzzle,
 * stand, keypad and player-position records, a day count, painting and item lists, and the
 * second-floor flag. The constructor and Validate keep nested members non-null. The Get and Set
 * methods look up and upsert entries by Id with linear scans. AudioSettingsData is stored apart
 * and defaults every volume to 1.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameSaveData
{
    public PuzzleSaveData SlidingPuzzle;
    public StandSaveData Stand;
    public KeypadSaveData Keypad;
    public PlayerPositionData PlayerPosition;
    public int DayCount;
    public List<PaintingSaveEntry> Paintings;
    public List<ItemSaveEntry> Items;
    public bool CanGoToSecondFloor;

    public GameSaveData()
    {
        SlidingPuzzle = new PuzzleSaveData();
        Stand = new StandSaveData();
        Keypad = new KeypadSaveData();
        PlayerPosition = new PlayerPositionData();
        Paintings = new List<PaintingSaveEntry>();
        Items = new List<ItemSaveEntry>();
    }

    /// <summary>
    /// Refills any nested member that is null, for example after deserialization, and keeps
    /// existing values so callers can use them without null checks.
    /// </summary>
    public void Validate()
    {
        if (SlidingPuzzle == null) SlidingPuzzle = new PuzzleSaveData();
        if (Stand == null) Stand = new StandSaveData();
        if (Keypad == null) Keypad = new KeypadSaveData();
        if (PlayerPosition == null) PlayerPosition = new PlayerPositionData();
        if (Paintings == null) Paintings = new List<PaintingSaveEntry>();
        if (Items == null) Items = new List<ItemSaveEntry>();
    }

    public PaintingSaveEntry GetPainting(string id)
    {
        foreach (PaintingSaveEntry p in Paintings)
        {
            // Returns the first entry with a matching Id, or null if there is none.
            if (p.Id == id)
            {
                return p;
            }
        }

        return null;
    }

    public void SetPainting(PaintingSaveEntry entry)
    {
        for (int i = 0; i < Paintings.Count; i++)
        {
            // Upserts the entry. For paintings "a" and "b", setting "b" replaces index 1 and the
            // count stays at 2, while setting "c" appends it as a third entry.
            if (Paintings[i].Id == entry.Id)
            {
                Paintings[i] = entry;
                return;
            }
        }
        Paintings.Add(entry);
    }

    public ItemSaveEntry GetItem(string id)
    {
        foreach (ItemSaveEntry it in Items)
        {
            if (it.Id == id)
            {
                return it;
            }
        }

        return null;
    }

    public void SetItem(ItemSaveEntry entry)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            // Matches by Id like SetPainting: it replaces the first entry with the same Id or
            // appends a new one.
            if (Items[i].Id == entry.Id)
            {
                Items[i] = entry;
                return;
            }
        }
        Items.Add(entry);
    }
}

[System.Serializable]
public class PuzzleSaveData
{
    public int[] State;
    public bool IsSolved;
}

[System.Serializable]
public class StandSaveData
{
    public bool IsDoorOpened;
}

[System.Serializable]
public class KeypadSaveData
{
    public bool IsUnlocked;
}

[System.Serializable]
public class AudioSettingsData
{
    public float MasterVolume;
    public float MusicVolume;
    public float SfxVolume;

    public AudioSettingsData()
    {
        // These defaults apply whenever no usable settings file exists.
        MasterVolume = 1f;
        MusicVolume = 1f;
        SfxVolume = 1f;
    }
}

[System.Serializable]
public class PlayerPositionData
{
    public float PX, PY, PZ;
    /// <summary>
    /// Only yaw is kept. Load rebuilds the rotation as (0, RotY, 0).
    /// </summary>
    public float RotY;
}

[System.Serializable]
public class PaintingSaveEntry
{
    public string Id;
    public bool IsFallen;
    public float PX, PY, PZ;
    public float RX, RY, RZ, RW;
}

[System.Serializable]
public class ItemSaveEntry
{
    public string Id;
    public bool ActiveInWorld;
    public float PX, PY, PZ;
    /// <summary>
    /// Rotation is stored as quaternion components, not angles.
    /// </summary>
    public float RX, RY, RZ, RW;
}
