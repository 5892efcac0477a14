/*
 * Draws an OnGUI debug panel that adds, removes or clears quests on QuestManager.Instance,
 * stepping through testKeys in order so each removal undoes the most recent addition.
 */
using UnityEngine;
using TMPro;

public class QuestDebugUI : MonoBehaviour
{
    [SerializeField] private string[] testKeys = new[] { "search", "talk", "collect" };
    /// <summary>
    /// Count of keys added so far and index of the next one; stays within 0..testKeys.Length.
    /// </summary>
    private int currentIndex = 0;

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 10, 220, 200));

        GUILayout.Label("=== Quest Debug ===");

        if (GUILayout.Button("Добавить квест"))
        {
            if (currentIndex < testKeys.Length)
                QuestManager.Instance.AddQuest(testKeys[currentIndex++]);
        }

        if (GUILayout.Button("Удалить последний"))
        {
            if (currentIndex > 0)
                QuestManager.Instance.RemoveQuest(testKeys[--currentIndex]);
        }

        if (GUILayout.Button("Очистить все"))
        {
            QuestManager.Instance.ClearAll();
            currentIndex = 0;
        }

        GUILayout.Label($"Активных: {currentIndex}/{testKeys.Length}");

        GUILayout.EndArea();
    }
}
