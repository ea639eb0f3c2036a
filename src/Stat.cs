/*
 * Keeps running totals in PlayerPrefs: one more game for each call of SetGamePlayCounts, the
 * current ScoreManager.score for each call of SetScore, and the given seconds for each call of
 * CountSeconds. A missing key reads as 0, so each total starts from zero.
 */
using UnityEngine;

/// <summary>
/// Play statistics kept in PlayerPrefs.
/// </summary>
public class Stat
{
    const string GAME_PLAY_COUNT = "GamePlayCount";
    const string TOTAL_SCORE = "TotalScore";
    const string TOTAL_SECONDS = "TotalSeconds";

    public static string GetTotalGamePlayed()
    {
        // Returned as text, which RateApp parses back into an int.
        return PlayerPrefs.GetInt(GAME_PLAY_COUNT).ToString();
    }

    public static void SetGamePlayCounts()
    {
        PlayerPrefs.SetInt(GAME_PLAY_COUNT, PlayerPrefs.GetInt(GAME_PLAY_COUNT) + 1);
    }

    /// <summary>
    /// True until the tutorial has been finished once.
    /// </summary>
    public static bool IsFirstTime()
    {
        return PlayerPrefs.GetInt(CONSTANT.IS_FIRST_TIME) == 0;
    }

    public static void SetScore()
    {
        PlayerPrefs.SetInt(TOTAL_SCORE, PlayerPrefs.GetInt(TOTAL_SCORE) + ScoreManager.score);
    }

    public static void CountSeconds(float seconds)
    {
        PlayerPrefs.SetFloat(TOTAL_SECONDS, PlayerPrefs.GetFloat(TOTAL_SECONDS) + seconds);
    }
}
