/// <summary>
/// Holds a static price and game-state flags that any code can read or set.
/// </summary>
public class GlobalData {
	public static int ItemPrice = 100;

	public static bool isInGamePlay, isInGameOver, isInPause;
	public static bool isInTutorial, isInRevival;
	public static bool isRatePending = false;
	public static bool isToAutoPlay;
}
