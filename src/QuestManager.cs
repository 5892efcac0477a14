/*
 * Shows active quests as UI entries. AddQuest finds the key in allQuests, creates the prefab under
 * gridParent with the quest's hint, and tracks it by key. RemoveQuest and ClearAll destroy those
 * entries. Awake sets Instance to the most recent instance.
 */
using System.Collections.Generic;
using Quest;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    [SerializeField] private Transform gridParent;
    [SerializeField] private QuestObject questItemPrefab;
    [SerializeField] private QuestEntry[] allQuests; 

    public static QuestManager Instance;
    private readonly Dictionary<string, GameObject> activeQuests = new Dictionary<string, GameObject>();

    private void Awake()
    {
        Instance = this;
    }

    public void AddQuest(string key)
    {
        // Ignores repeated keys so each quest has at most one UI entry.
        if (activeQuests.ContainsKey(key))
            return;

        QuestEntry entry = null;
        // Searches in order, so the first entry with a matching key wins.
        foreach (QuestEntry q in allQuests)
        {
            if (q.key == key)
            {
                entry = q;
                break;
            }
        }

        if (entry == null)
        {
            Debug.LogWarning($"[QuestManager] Quest key not found: {key}");
            return;
        }

        QuestObject questObject = Instantiate(questItemPrefab, gridParent);
        questObject.SetText(entry.hint);
        activeQuests[key] = questObject.gameObject;
    }

    public void RemoveQuest(string key)
    {
        if (!activeQuests.TryGetValue(key, out GameObject go))
            return;

        Destroy(go);
        // Destroy finishes at the end of the frame, but the key is removed now, so HasQuest
        // returns false right away.
        activeQuests.Remove(key);
    }

    public bool HasQuest(string key)
    {
        return activeQuests.ContainsKey(key);
    }

    public void ClearAll()
    {
        foreach (GameObject go in activeQuests.Values)
            Destroy(go);

        activeQuests.Clear();
    }
}
