// Stand-in for the Google Play Games plug-in: sign-in (fails when env SIGN_IN_FAILS=1), scores and achievements kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>SIGN_IN_FAILS=1: every sign-in fails; tests may set it.</summary>
        public static bool SignInFails { get; set; } = Environment.GetEnvironmentVariable("SIGN_IN_FAILS") == "1";
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        readonly User user = new User();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly List<string> unlocked = new List<string>();

        class User : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                // Sign-in is settled inside the call, so the callback runs before Authenticate
                // returns; the Play Games plug-in completes sign-in asynchronously.
                authenticated = !SignInFails;
                Console.WriteLine(authenticated ? "Play Games: signed in" : "Play Games: sign-in failed");
                callback(authenticated);
            }
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        public void SignOut()
        {
            user.authenticated = false;
            Console.WriteLine("Play Games: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!scores.TryGetValue(board, out long best) || score > best)) scores[board] = score;
            if (user.authenticated) Console.WriteLine("Play Games: score " + score + " reported to " + board);
            callback?.Invoke(user.authenticated);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated && progress >= 100 && !unlocked.Contains(achievementID))
            {
                unlocked.Add(achievementID);
                Console.WriteLine("Play Games: achievement unlocked " + achievementID);
            }
            callback?.Invoke(user.authenticated);
        }

        /// <summary>
        /// Prints each board's best reported score to the console instead of opening the plug-in's
        /// leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI() =>
            Console.WriteLine("Leaderboard: " + (scores.Count == 0 ? "(no scores)" : string.Join(", ", scores.Select(s => s.Key + " " + s.Value))));

        public void ShowAchievementsUI() =>
            Console.WriteLine("Achievements: " + (unlocked.Count == 0 ? "(none unlocked)" : string.Join(", ", unlocked)));
    }
}
