/// <summary>
/// Shared string constants for four quest keys, replacing repeated literals.
/// </summary>
public static class QuestKeys
{
    public const string SearchHouse = "search_house";
    public const string SaveCapybara = "save_capybara";
    public const string FindFragments = "find_fragments";
    public const string FindStatue = "find_statue";
}
