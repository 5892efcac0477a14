/// <summary>
/// Serializable pair of a quest key and its hint text.
/// </summary>
[System.Serializable]
public class QuestEntry
{
    public string key;
    public string hint;
}
