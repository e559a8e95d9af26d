/// <summary>
/// The settings that the game's menu chooses; 1 means on for the music values.
/// </summary>
public static class CommonData
{
    public static int   gameMusic = 1;
    public static int   menuMusic = 1;
    public static float sensivity = 1.0f;

    public static int   selectedMotorcycle = 0;
    public static int   selectedTrace = 0;
}
