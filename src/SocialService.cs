/*
 * Wraps Unity's Social API on Google Play Games. Start activates the platform and signs in
 * silently when the stored flag says the player was logged in. The leaderboard and achievement
 * screens sign in on demand and show a network error popup if that fails. Achievement and score
 * reports are sent only while authenticated and are dropped otherwise. Share captures the screen
 * and hands the image to ShareAPI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Services.API;
using GooglePlayGames;

public class SocialService : MonoBehaviour 
{
	public static SocialService Instance;
	
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}
	
	void Start()
	{
		PlayGamesPlatform.Activate();
		CheckLogin();
	}

	public void UnlockAchivementCheck()
	{
		// Achievements are keyed by exact score; e.g. if 50 is a key, its achievement unlocks only
		// when the score equals 50.
		if(CONSTANT.ACHIEVEMENT_IDS.ContainsKey(ScoreManager.score))
		{
			UnlockAchievement(CONSTANT.ACHIEVEMENT_IDS[ScoreManager.score]);
		}
	}
	
	void CheckLogin()
	{
		if (IsAlreadyLoggedIn())
		{
			Login((bool success) => {});
		}
	}
	
	public static void Login(System.Action<bool> success)
	{
		// An already authenticated user gets success true at once, without another Authenticate
		// call.
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool done) =>
			{
				if(done)
				{
					SetLoginStatus(true);
					success(true);
					// After a successful sign-in the stored high score is submitted to the
					// leaderboard.
					SetScore(ScoreManager.highScore);
				}
				else
				{
					SetLoginStatus(false);
					success(false);
				}
			});
		}
		else
		{
			success(true);
		}
	}
	
	public static void UnlockAchievement(string id)
	{
		if(Social.localUser.authenticated)
		{
			// A progress of 100 marks the achievement fully unlocked; the result is ignored.
			Social.ReportProgress(id, 100.0f, (bool success) => {});
		}
	}
	
	public static void SetScore(int score)
	{
		if(Social.localUser.authenticated)
		{
			Social.ReportScore(score, CONSTANT.LEADERBOARD_ID, (bool success) => {});
		}
	}
	
	public static void ShowLeaderBoard()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			Login((bool success) => {
				if(success)
				{
					Social.ShowLeaderboardUI();
				}
				else
				{
					// The static path reaches the popup through Instance, so it needs the
					// component to have run Awake.
					Instance.ShowError();
				}
			});
		}
	}
	
	public static void ShowAchievement()
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			Login((bool success) => {
				if(success)
				{
					Social.ShowAchievementsUI();
				}
				else
				{
					Instance.ShowError();
				}
			});
		}
	}
	
	public static void LogOut()
	{
		// The flag is stored first so the next Start does not sign in again.
		SetLoginStatus(false);
		PlayGamesPlatform.Instance.SignOut();
	}
	
	static bool IsAlreadyLoggedIn()
	{
        // The encoding is inverted: 0 means logged in. A missing key also reads 0, so a fresh
        // install attempts sign-in at Start.
        return PlayerPrefs.GetInt(CONSTANT.IS_LOGGED_IN) == 0;
	}
	
	static void SetLoginStatus(bool loggedIn)
	{
        PlayerPrefs.SetInt(CONSTANT.IS_LOGGED_IN, loggedIn ? 0 : 1);
	}
	
	static bool IsAchievementAlreadyUnlocked(string id)
	{
		return PlayerPrefs.GetInt(id) == 1;
	}
	
	public void Share(string title, string message)
	{
		StartCoroutine(_Sharing(title, message));
	}
	
	IEnumerator _Sharing(string title, string message)
	{
		// Waiting for the end of the frame lets ReadPixels copy the fully rendered frame.
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		// Apply uploads the read pixels so the texture holds them when handed to ShareAPI.
		tex.Apply();
		ShareAPI.ShareImage(title, message, tex);
	}
	
    void ShowError()
    {
		Notification.Instance.OpenPopUp(
			Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)),
			Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)),
			Notification.TYPE.ERROR
		);
    }
}
