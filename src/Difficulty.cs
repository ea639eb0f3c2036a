using UnityEngine;

/// <summary>
/// Round settings, set from the score at the start of each round. The last ones are saved at game
/// over and loaded again for a revival.
/// </summary>
public static class Difficulty
{
    public static int NUMBER_OF_CUPS = 3;
    public static int NUMBER_OF_SHUFFLES = 15;
    public static float SHUFFLE_SPEED = 0.5f;

    const string KEY_CUPS = "last_difficulty_cups";
    const string KEY_SHUFFLES = "last_difficulty_shuffles";
    const string KEY_SPEED = "last_difficulty_speed";

    /// <summary>
    /// A 4th cup from score 5, a 5th from 10; one more shuffle every 5 points up to 25; the
    /// interval between swaps shrinks by 0.01 s a point down to 0.25 s.
    /// </summary>
    public static void SetDifficulty(int score)
    {
        NUMBER_OF_CUPS = score >= 10 ? 5 : score >= 5 ? 4 : 3;
        NUMBER_OF_SHUFFLES = Mathf.Min(15 + score / 5, 25);
        SHUFFLE_SPEED = Mathf.Max(0.5f - score * 0.01f, 0.25f);
    }

    public static void SetLastDifficulty()
    {
        PlayerPrefs.SetInt(KEY_CUPS, NUMBER_OF_CUPS);
        PlayerPrefs.SetInt(KEY_SHUFFLES, NUMBER_OF_SHUFFLES);
        PlayerPrefs.SetFloat(KEY_SPEED, SHUFFLE_SPEED);
    }

    public static void GetLastDifficulty()
    {
        NUMBER_OF_CUPS = PlayerPrefs.GetInt(KEY_CUPS, 3);
        NUMBER_OF_SHUFFLES = PlayerPrefs.GetInt(KEY_SHUFFLES, 15);
        SHUFFLE_SPEED = PlayerPrefs.GetFloat(KEY_SPEED, 0.5f);
    }
}

/// <summary>
/// Camera positions (CameraMove.MoveCamera) for 4 and 5 cups; 1 fits 3 cups.
/// </summary>
public static class AddMinusBallDifficulty
{
    public const int ADD_3RD = 2;
    public const int ADD_4TH = 3;
}
