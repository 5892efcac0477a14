/// <summary>
/// Two named actions: Invoke is zero and GoToMenu is one.
/// </summary>
public enum TextWork
{
    Invoke,
    GoToMenu
}
