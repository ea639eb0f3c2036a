using UnityEngine;

/// <summary>
/// The running score and the best one. Both are read back from PlayerPrefs when scene 0 loads.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;
    public static int score;
    public static int highScore;
    const string LAST_SCORE = "LastScore";

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        score = GetLastScore();
        highScore = PlayerPrefs.GetInt(CONSTANT.KEY_HS);
    }

    public static void SaveLastScore()
    {
        PlayerPrefs.SetInt(LAST_SCORE, score);
    }

    public static int GetLastScore()
    {
        return PlayerPrefs.GetInt(LAST_SCORE);
    }

    /// <summary>
    /// A new best is saved and sent to the leaderboard.
    /// </summary>
    public void SaveHighScore()
    {
        if (score > highScore)
        {
            highScore = score;
            PlayerPrefs.SetInt(CONSTANT.KEY_HS, highScore);
            SocialService.SetScore(highScore);
        }
    }

    /// <summary>
    /// Runs before SaveHighScore, so a new best is shown as the high score here already.
    /// </summary>
    public void SetScoreToGameOverUI()
    {
        ContextMenu.Instance.menuScoreValue.text = score.ToString();
        ContextMenu.Instance.menuHighScoreValue.text = Mathf.Max(score, highScore).ToString();
    }
}
