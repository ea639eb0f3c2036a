/*
 * Collects shared preference-style string keys, store and social page addresses, and score-board
 * identifiers as constants, plus two keys derived at runtime from the app's identifier and
 * version.
 */
using System.Collections.Generic;
using UnityEngine;

public class CONSTANT {
    public const string IS_FIRST_TIME = "IsFirstTime";
    public const string KEY_FIRST_AD_SERVED = "FirstAdServed";
    public const string HOLDER = "Holder";
    public const string IS_TRIGGER = "isTrigger";
    public const string IS_LOGGED_IN = "CS_IS_LOGGED_IN";
    public const string ALREADY_RATE_KEY = "reviewKey";
    public const string RATE_AT_GAMEPLAY_KEY = "rate_at_gameplay_key";
    public const string RATE_URL = "https://play.google.com/store/apps/details?id=com.example.tabletopper";
    public const string STORE_URL = "https://play.google.com/store/apps/dev?id=DEVELOPER_ID_PLACEHOLDER";
    public const string FB_PAGE_LINK = "https://www.facebook.com/ExampleStudio";

    /// <summary>
    /// Recomputed on every read by joining identifier and version with a hyphen, so identifier
    /// "com.app" and version "1.2" give "com.app-1.2".
    /// </summary>
    public static string BUNDLE_VERSION {
        get {
            return Application.identifier + "-" + Application.version;
        }
    }

    /// <summary>
    /// Because the suffix includes the version, each new app version produces a different key
    /// string.
    /// </summary>
    public static string IS_FIRST_TIME_HOUSEAD {
        get {
            return "Is_First_Time_HouseAd" + BUNDLE_VERSION;
        }
    }

    // for score board
    public const string KEY_HS = "key_hs";
    public const string LEADERBOARD_ID = "LEADERBOARD_ID_PLACEHOLDER";
    /// <summary>
    /// Seven integer keys, 5 through 500, each map to one achievement id; being static rather than
    /// const, the dictionary can be changed at runtime.
    /// </summary>
    public static Dictionary<int, string> ACHIEVEMENT_IDS = new Dictionary<int, string>() {
        { 5, "ACHIEVEMENT_5_ID_PLACEHOLDER" },
        { 10, "ACHIEVEMENT_10_ID_PLACEHOLDER" },
        { 25, "ACHIEVEMENT_25_ID_PLACEHOLDER" },
        { 50, "ACHIEVEMENT_50_ID_PLACEHOLDER" },
        { 100, "ACHIEVEMENT_100_ID_PLACEHOLDER" },
        { 200, "ACHIEVEMENT_200_ID_PLACEHOLDER" },
        { 500, "ACHIEVEMENT_500_ID_PLACEHOLDER" },
    };
}
