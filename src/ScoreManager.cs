using UnityEngine;

/// <summary>
/// The running score and the best one. The score is read back from PlayerPrefs once, when the
/// program starts, and then lives on across scene loads. The best one is read back each time scene 0 loads.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static ScoreManager Instance;
    public static int score;
    public static int highScore;
    const string LAST_SCORE = "LastScore";
    static bool isLastScoreRead;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        if (!isLastScoreRead)
        {
            isLastScoreRead = true;
            score = GetLastScore();
        }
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
