/*
 * Adds each listed quest key to QuestManager in Start, after Awake has set the scene's Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestStarter : MonoBehaviour
{
    [SerializeField] private List<string> questToStart;
    private void Start()
    {
        foreach (var quest in questToStart)
        {
            QuestManager.Instance.AddQuest(quest);
        }
    }
}
