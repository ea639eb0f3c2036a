/// <summary>
/// Holds the game's user-facing English text as public static string fields, so callers read them
/// as Messages.name without an instance. None of them is const or readonly, so any code can
/// reassign one at runtime.
/// </summary>
public class Messages
{
    public static string access_permission = "Access Permission";
    public static string accept = "ACCEPT";
    public static string congratulation = "CONGRATULATION!";
    /// <summary>
    /// Share message body; the hashtag and the download link are both inside this one string, so
    /// they change together here.
    /// </summary>
    public static string download_this_amazing_game = "#Tabletopper is so much FUN!!!Download this amazing game! https://game-download.example/get";
    public static string exit = "EXIT";
    public static string if_you_like_this_game = "If you like the game, would you please leave a review?";
    public static string later = "LATER";
    public static string more = "more";
    public static string no = "NO";
    public static string needs_read_write = "Tabbletopper needs read and write permission to include screenshot in your share message.";
    public static string oops = "OOPS!";
    public static string ok = "OK";
    public static string paused = "PAUSED";
    public static string quit_game = "QUIT THE GAME?";
    public static string rate = "RATE";
    public static string resume = "RESUME";
    public static string resume_game = "RESUME GAME?";
    public static string removed_all_ad = "Removed all ADS!!";
    public static string restored_all_items = "Restored all items!";
    /// <summary>
    /// Share title; it repeats the hashtag at the start of download_this_amazing_game, so renaming
    /// one means editing both.
    /// </summary>
    public static string shared_title = "#Tabletopper";
    public static string share_anyway = "SHARE ANYWAY";
    public static string there_was_a_problem_connection_to_the_network = "There was a problem connecting to the network! Try again.";
    public static string there_was_a_problem_during_purchase = "There was a problem during purchase! Please try again.";
    public static string there_was_a_problem_during_restore_purchase = "There was a problem during restore purchase! Please try again.";
    public static string yes = "YES";
}
