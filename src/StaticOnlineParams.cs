/// <summary>
/// Parameters the game takes from its online settings.
/// </summary>
public static class StaticOnlineParams
{
    // Levels to play for each skin after the first one.
    public static int online_SkinRewardLevelCount = 5;
}
