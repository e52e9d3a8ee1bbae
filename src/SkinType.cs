/// <summary>
/// The figures' skins; Default is always unlocked.
/// </summary>
public enum SkinType
{
    Default,
    Police,
    Cowboy,
    Ninja,
    Robot
}
