/// <summary>
/// State and setting keys shared by the scripts.
/// </summary>
public static class helper
{
    // False while the game is preloaded; the first tap starts play.
    public static bool isGamePlay = false;
    // PlayerPrefs key of the time-of-day setting; any value but GAME_DAY means night.
    public const string GAME_TIME = "GAME_TIME";
    public const int GAME_DAY = 0;
}
