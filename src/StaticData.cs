/// <summary>
/// The stats of the current run.
/// </summary>
public static class StaticData
{
    public static int   Bonuses;
    public static int   Score;

    public static float Distanse;
    public static float BigSpeedDistanse;

    public static void Init()
    {
        Bonuses = 0;
        Score = 0;
        Distanse = 0.0f;
        BigSpeedDistanse = 0.0f;
    }
}
