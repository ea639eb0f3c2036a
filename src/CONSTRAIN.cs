public class CONSTRAIN
{
    /// <summary>
    /// Games played before the rate prompt, and again after each "Later".
    /// </summary>
    public const int RATE_GAME_PLAY_COUNT = 5;
}
