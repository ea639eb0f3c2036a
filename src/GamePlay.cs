using System.Collections;
using UnityEngine;

/// <summary>
/// The round loop: once GlobalData.isInGamePlay turns true (Manage.DoPlay or DoTutorial) and after
/// each right pick, the ball is shown under a random cup, then the cups shuffle and a pick is
/// awaited. Each cup's ButtonSprite calls Pick.
/// </summary>
public class GamePlay : MonoBehaviour
{
    public static GamePlay Instance;
    public bool isPlayed;
    public GameObject tutorialHand;
    public Vector3 handOffset = new Vector3(0, 0.5f, 0);

    bool isStarted;
    bool isWaitingForPick;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Difficulty is static and keeps the last game's values across the reload; a new game
        // starts from score 0 (a revival loads its own in Manage.Start).
        Difficulty.SetDifficulty(0);
        tutorialHand.SetActive(false);
    }

    void Start()
    {
        if (GlobalData.isToAutoPlay)
        {
            GlobalData.isToAutoPlay = false;
            Manage.Instance.DoPlay();
        }
    }

    void Update()
    {
        if (GlobalData.isInGamePlay && !isStarted)
        {
            isStarted = true;
            StartCoroutine(_Round(0f));
        }

        if (tutorialHand.activeSelf)
        {
            tutorialHand.transform.position = Ball.Instance.transform.position + handOffset;
        }
    }

    IEnumerator _Round(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The tutorial is one round of the easiest shuffle.
        Difficulty.SetDifficulty(GlobalData.isInTutorial ? 0 : ScoreManager.score);
        CupManager.Instance.ResetToInitialState();
        // Activates a new 4th or 5th cup before the ball may go under it.
        CupManager.Instance.AddCups(Difficulty.NUMBER_OF_CUPS);

        Ball.Instance.SetCup(CupManager.Instance.cups[Random.Range(0, Difficulty.NUMBER_OF_CUPS)]);
        Ball.Instance.ShowBall();
        yield return PV.W_1;

        CupManager.Instance.Move();
        isWaitingForPick = true;
    }

    /// <summary>
    /// Counts only when a round waits for a pick and the shuffle has ended.
    /// </summary>
    public void Pick(Cup cup)
    {
        if (!isWaitingForPick || !CupManager.Instance.isAutoMoveEnd)
        {
            return;
        }

        isWaitingForPick = false;
        Ball.Instance.ShowBall();

        if (GlobalData.isInTutorial)
        {
            PlayerPrefs.SetInt(CONSTANT.IS_FIRST_TIME, 1);
            Manage.Instance.CancleTutorial();
        }
        else if (Ball.Instance.transform.parent == cup.transform)
        {
            ScoreManager.score++;
            ContextMenu.Instance.gamePlayScore.text = ScoreManager.score.ToString();
            SoundManager.Instance.PlaySound(ScoreManager.score % 2 == 0 ? SoundManager.Instance.point2 : SoundManager.Instance.point1);
            SocialService.Instance.UnlockAchivementCheck();
            StartCoroutine(_Round(1f));
        }
        else
        {
            SoundManager.Instance.PlaySound(SoundManager.Instance.gameOver1);
            Manage.Instance.DoGameOver();
        }
    }
}
