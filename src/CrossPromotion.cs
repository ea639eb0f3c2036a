/*
 * Downloads a JSON list of promoted games once per session, keeps it in memory and on disk, and
 * uses it both to fill a "more games" panel and to show a rotating full-screen interstitial. Start
 * loads the panel images in featuredOrder order. The static ShowInterstitial acts only on every
 * third call and picks the next entry in interstitialOrder whose package is not installed, keeping
 * its place in PlayerPrefs. Both canvases open and close through coroutine animations, and two
 * static flags report whether each is visible. Every static entry point goes through the single
 * Instance set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class CrossPromotion : MonoBehaviour
{
	public static CrossPromotion Instance;

	public string bundleId;
	public string urlScheme;

	private GameObject interstitialCanvas;
	private GameObject moreGamesCanvas;

	private Image bgInterstitialImage;
	private RawImage downloadInterstitialImage;
	private Image closeInterstitialButton;

	private const string INTERSTITIAL_ORDER = "IntOrder";
	private const string INTERSTITIA_COUNT = "CpIntCount";

	/// <summary>
	/// Static, so the visibility flags are shared by every caller of the static API and are read
	/// through IsShowingInterstitialAd and IsShowingMoreGames.
	/// </summary>
	private static bool isShowingMoreGames;
	private static bool isShowingInterstitial;

	public RawImage[] creativeImages;
	public Text moreText;

	/// <summary>
	/// Serialized slots whose count sets how many downloads DownloadMoreGames tries; a slot keeps
	/// its Inspector content when its download fails.
	/// </summary>
	[SerializeField]
	private List<MoreGames> moreGamesList = new List<MoreGames>();
	private Vector3 zoomInScale = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Used as the target position of the panel's slide-in, so the panel ends at its parent's
	/// origin.
	/// </summary>
	private Vector3 zoomOutScale = Vector3.zero;

	/// <summary>
	/// Empty means nothing has been fetched yet; once set, it serves every later request without
	/// network access.
	/// </summary>
	private string jsonString = string.Empty;

	[Serializable]
	public class MoreGames
	{
		public Texture2D creativeTexutes;
		public string iOSLink;
		public string androidLink;
	}

	private void Awake()
	{
		// Only the first instance registers and looks up its children. The named children must
		// exist, or Find returns null and the .gameObject access throws.
		if (Instance == null)
		{
			Instance = this;

			interstitialCanvas = transform.Find("InterstitialCanvas").gameObject;
			moreGamesCanvas = transform.Find("MoreGamesCanvas").gameObject;

			bgInterstitialImage = interstitialCanvas.transform.Find("BG").gameObject.GetComponent<Image>();
			downloadInterstitialImage = interstitialCanvas.transform.Find("DownloadImage").gameObject.GetComponent<RawImage>();
			closeInterstitialButton = interstitialCanvas.transform.Find("Close").gameObject.GetComponent<Image>();

			// Starts hidden and fully transparent, so the first Fade(1) fades in from alpha 0.
			ResetInterstitialCanvas();
		}
	}

	private void Start()
	{
		FetchMoreGames();
	}

	public void More()
	{
		Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
	}

	public static void ShowInterstitial()
	{
		if (Instance != null)
		{
			if (Instance.IsToShowInterstitialAd())
			{
				Instance.FetchAndShowInterstitial();
			}
		}
	}
            
	private bool IsToShowInterstitialAd()
	{
		// Worked example: a stored count of 0 becomes 1 and 1 becomes 2, both returning false; 2
		// becomes 3, which resets to 0 and returns true, so every third call shows.
		int count = PlayerPrefs.GetInt(INTERSTITIA_COUNT);
		count++;

		if (count > 2)
		{
			count = 0;
			PlayerPrefs.SetInt(INTERSTITIA_COUNT, 0);

			return true;
		}

		PlayerPrefs.SetInt(INTERSTITIA_COUNT, count);
		return false;
	}

            

	private void FetchAndShowInterstitial()
	{
		StartCoroutine(GetJSONFromServer(node =>
		{
			if (node != null)
			{
				// sort by interstitial order
				List<JSONNode> shortedOrderList = PerformInsertionSort(node, "interstitialOrder");
				int length = shortedOrderList.Count;
				int i = 0;
				// Resumes one past the last shown entry and wraps to 0 at the end. With 3 entries
				// and a stored 2, the search starts at 0. If entry 0 is installed and entry 1 is
				// not, entry 1 is shown and 1 is saved. The scan never wraps back to entries
				// before the start point. If all of them are installed, the incremented start
				// value is saved anyway.
				int order = GetCurrentOrder(INTERSTITIAL_ORDER);
				order++;

				if (order >= length)
					order = 0;

				i = order;
				for (; i < length; i++)
				{
					string buildId = shortedOrderList[i]["buildId"];
					string urlScheme = shortedOrderList[i]["urlScheme"];
					string interstitialOrder = shortedOrderList[i]["interstitialOrder"];

					if (!IsAlreadyInstalled(buildId, urlScheme))
					{
						// The click target is set before the image arrives; the canvas appears
						// only if the download succeeds.
						downloadInterstitialImage.gameObject.GetComponent<GameInfo>().appUrl = GetUrl(shortedOrderList[i]);
						StartCoroutine(DownloadAndShowInterstitial(shortedOrderList[i]["interstitialImageLink"]));
						order = i;
						break;
					}
				}

				SetCurrentOrder(INTERSTITIAL_ORDER, order);
			}
		}));
	}

	private IEnumerator DownloadAndShowInterstitial(string imageUrl)
	{
		WWW www = new WWW(imageUrl);
		www.threadPriority = ThreadPriority.Low;
		yield return www;
		// On a download error nothing is shown and isShowingInterstitial stays false.
		if (www.error == null)
		{
			downloadInterstitialImage.texture = www.texture;
			StartCoroutine(ShowingInterstitialAd());
		}
	}

	private IEnumerator ShowingInterstitialAd()
	{
		isShowingInterstitial = true;
		interstitialCanvas.SetActive(true);
		StartCoroutine(Fade(1));
		yield return null;
	}

	private void FetchMoreGames()
	{
		StartCoroutine(GetJSONFromServer(node =>
		{
			if (node != null)
			{
				StartCoroutine(DownloadMoreGames(PerformInsertionSort(node, "featuredOrder")));
			}
		}));
	}

	private IEnumerator DownloadMoreGames(List<JSONNode> shortedOrderList)
	{
		int length = moreGamesList.Count;
		int i = 0;
		for (; i < length; i++)
		{
			// The first slot gets the large featured image and every later slot gets a thumbnail.
			// The sorted list must have at least as many entries as moreGamesList.
			WWW www = new WWW(shortedOrderList[i][i != 0 ? "thumbnailImageLink" : "featuredImageLink"]);
			www.threadPriority = ThreadPriority.Low;
			yield return www;
			if (www.error == null)
			{
				MoreGames moreGames = new MoreGames();
				moreGames.creativeTexutes = www.texture;
				moreGames.iOSLink = shortedOrderList[i]["iosUrl"];
				moreGames.androidLink = shortedOrderList[i]["androidUrl"];
				moreGamesList[i] = moreGames;
			}
		}
	}

	public static void ShowMoreGames()
	{
		Instance.moreText.text = Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.more));
		Instance.ShowingMoreGames();
	}

	private void ShowingMoreGames()
	{
		// Repeated calls while the panel is open or still closing do nothing; ClosingMoreGames
		// clears the flag only after its slide-out ends.
		if (!isShowingMoreGames)
		{
			isShowingMoreGames = true;

			int length = moreGamesList.Count;
			// creativeImages needs at least as many elements as moreGamesList, and each element
			// needs a GameInfo component.
			for (int i = 0; i < length; i++)
			{
				GameInfo gameInfo = creativeImages[i].GetComponent<GameInfo>();
				gameInfo.iosUrl = moreGamesList[i].iOSLink;
				gameInfo.androidUrl = moreGamesList[i].androidLink;
				creativeImages[i].texture = moreGamesList[i].creativeTexutes;
			}

			moreGamesCanvas.SetActive(true);

			GameObject g = moreGamesCanvas.transform.Find("Base").gameObject;
			// Places Base 500 units below its rest position so that MoveTo slides it up.
			g.transform.localPosition = new Vector3(0, -500, 0);
			StartCoroutine(MoveTo(g, zoomOutScale, 0.2f));
		}
	}

	public static void CloseMoreGames()
	{
		if (isShowingMoreGames)
		{
			Instance.StartCoroutine(Instance.ClosingMoreGames());
		}
	}

	public void CloseMoreGamesCanvas()
	{
		CrossPromotion.CloseMoreGames();
	}

	private List<JSONNode> PerformInsertionSort(JSONNode node, string order)
	{
		List<JSONNode> shortedOrderList = new List<JSONNode>();
		int length = node.Count;
		int i;
		for (i = 0; i < length; i++)
		{
			// int.Parse throws if an entry lacks an integer value for this key, and that stops the
			// whole sort.
			int ord = int.Parse(node[i][order]);

			// Keeps entries with a positive order only. It drops any entry whose buildId appears
			// as a substring of this app's bundleId, and repeated nodes are added once.
			if (ord > 0 && !bundleId.Contains(node[i]["buildId"]) && !shortedOrderList.Contains(node[i]))
			{
				shortedOrderList.Add(node[i]);
			}
		}

		// Insertion Sort to sort the JSON data based on the order
		for (i = 0; i < shortedOrderList.Count - 1; i++)
		{		
			// Moves element i+1 leftward past every larger neighbour. Equal orders are never
			// swapped, so entries with the same order keep their input order. The result is
			// ascending.
			for (int j = i + 1; j > 0; j--)
			{
				if (int.Parse(shortedOrderList[j - 1][order]) > int.Parse(shortedOrderList[j][order]))
				{
					JSONNode temp = shortedOrderList[j - 1];
					shortedOrderList[j - 1] = shortedOrderList[j];
					shortedOrderList[j] = temp;
				}
			}
		}

		return shortedOrderList;
	}

	private IEnumerator GetJSONFromServer(Action<JSONNode> node)
	{
		// A failed request leaves jsonString empty, so the next call tries the network again.
		if (jsonString == string.Empty)
		{
			WWW www = new WWW("https://crosspromo.example/api");
			www.threadPriority = ThreadPriority.Low;
			yield return www;
			if (www.error == null)
			{
				jsonString = www.text;

				// With no saved file yet, the first download is saved. Any other exception is
				// swallowed, so the callback still runs.
				try
				{
					string r = CrossPromotion.GetJSONStringFromResources();

					// Null means no file exists yet. An empty file is never overwritten. A saved
					// copy that differs from the download restarts the interstitial rotation at 0.
					if (r == null)
						Save("games.json", jsonString);
					else if (r != string.Empty && string.Compare(jsonString, r) != 0)
					{
						// reset the Int ORDER count if the JSON data is updated
						SetCurrentOrder(INTERSTITIAL_ORDER, 0);
						Save("games.json", jsonString);
					}
				}
				catch
				{

				}

				// The callback runs whether or not saving succeeded.
				node(JSON.Parse(this.jsonString));
			}
			else
			{
				node(null);
			}
		}
		else
		{
			node(JSON.Parse(this.jsonString));
		}

		yield return null;
	}

	private int GetCurrentOrder(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	private void SetCurrentOrder(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	private int GetNextInterstitialOrder(int length)
	{		
		int order =	PlayerPrefs.GetInt(INTERSTITIAL_ORDER);

		// Returns a 1-based position: 1 when nothing is stored or the stored value has reached
		// length, otherwise the stored value plus one.
		if (order == 0 || order >= length)
			return 1;
		else
			return order + 1;
	}

	private bool IsReleased(JSONNode node, int i)
	{
		return node[i.ToString()]["androidLink"] != null;
	}

	private bool IsAlreadyInstalled(string buildId, string urlScheme)
	{
		AndroidJavaClass unity_jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject unity_jo = unity_jc.GetStatic<AndroidJavaObject>("currentActivity");

		AndroidJavaObject pm = unity_jo.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject intent = null;

		try
		{
			// A null launch intent, or any exception from the call, counts as not installed. Only
			// buildId is checked.
			intent = pm.Call<AndroidJavaObject>("getLaunchIntentForPackage", buildId);
		}
		catch (Exception)
		{
		}

		if (intent == null)
			return false;
		else
			return true;
	}
            

	/// <summary>
	/// Fade advances by Time.deltaTime, so it would never finish while paused. The canvas is hidden
	/// and reset directly instead.
	/// </summary>
	public static void CloseInterstitialAd()
	{
		if (Time.timeScale == 0)
		{
			isShowingInterstitial = false;
			Instance.ResetInterstitialCanvas();
		}
		else
		{
			Instance.StartCoroutine(Instance.Closing());
		}
	}

	public void HideInterstitialAd()
	{
		// Always fades, whatever the time scale; under timeScale 0 the fade never finishes.
		Instance.StartCoroutine(Instance.Closing());

	}

	private void ResetInterstitialCanvas()
	{
		interstitialCanvas.SetActive(false);

		Color bgImage = bgInterstitialImage.color;
		Color downloadImage = downloadInterstitialImage.color;
		Color closeImage = closeInterstitialButton.color;

		bgImage.a = 0;
		downloadImage.a = 0;
		closeImage.a = 0;

		bgInterstitialImage.color = bgImage;
		downloadInterstitialImage.color = downloadImage;
		closeInterstitialButton.color = closeImage;
	}

	private IEnumerator ClosingMoreGames()
	{
		GameObject g = moreGamesCanvas.transform.Find("Base").gameObject;

		yield return StartCoroutine(MoveTo(g, new Vector3(0, -500, 0), 0.2f));

		isShowingMoreGames = false;
		moreGamesCanvas.SetActive(false);
	}

	private IEnumerator Closing()
	{
		// The canvas is deactivated only after the fade completes, so the fade-out stays visible.
		yield return StartCoroutine(Fade(0));

		isShowingInterstitial = false;
		interstitialCanvas.SetActive(false);
	}

	private IEnumerator Fade(float alpha)
	{
		float elapsedTime = 0;

		Color bgImage = bgInterstitialImage.color;
		Color bgTemp = bgImage;

		Color downloadImage = downloadInterstitialImage.color;
		Color downloadImageTemp = downloadImage;

		Color closeImage = closeInterstitialButton.color;
		Color closeImageTemp = closeImage;

		// Showing dims the background to 0.7 alpha while the image and close button go fully
		// opaque. Hiding sends all three to 0.
		bgTemp.a = alpha == 0 ? 0 : 0.7f;
		downloadImageTemp.a = alpha;
		closeImageTemp.a = alpha;

		while (elapsedTime < 1)
		{
			// About 0.3 seconds in total; at 60 fps each step is roughly 0.056, so about 18
			// frames. Lerp clamps t at 1, so the last overshoot is harmless.
			elapsedTime += Time.deltaTime / 0.3f;

			bgInterstitialImage.color = Color.Lerp(bgImage, bgTemp, elapsedTime);
			downloadInterstitialImage.color = Color.Lerp(downloadImage, downloadImageTemp, elapsedTime);
			closeInterstitialButton.color = Color.Lerp(closeImage, closeImageTemp, elapsedTime);

			yield return null;
		}
	}

	private IEnumerator MoveTo(GameObject gameObject, Vector3 position, float duration)
	{
		Vector3 origin = gameObject.transform.localPosition;

		float elapsedTime = 0;
		while (elapsedTime < 1)
		{
			// A duration of 0 makes the step infinite. Lerp clamps it, so the move finishes in one
			// frame.
			elapsedTime += Time.deltaTime / duration;

			gameObject.transform.localPosition = Vector3.Lerp(origin, position, elapsedTime);
			yield return null;
		}
	}

	public static bool IsShowingInterstitialAd()
	{
		return isShowingInterstitial;
	}

	public static bool IsShowingMoreGames()
	{
		return isShowingMoreGames;
	}

	private void Save(string fileName, string contents)
	{
		// Files go under persistentDataPath in a _MoreGames folder, which is created on first
		// save.
		if (!System.IO.Directory.Exists(GetPath() + "_MoreGames"))
		{
			System.IO.Directory.CreateDirectory(GetPath() + "_MoreGames");
		}

		System.IO.File.WriteAllText(GetPath() + "_MoreGames/" + fileName, contents);
	}

	public static string GetJSONStringFromResources()
	{
		string path = GetPath() + "_MoreGames/games.json";
		// Returns null rather than an empty string when the file is absent; GetJSONFromServer
		// depends on that difference.
		return System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : null;
	}

	private static string GetPath()
	{
		return Application.persistentDataPath + "/";
	}

	private string GetUrl(JSONNode node)
	{
		// The interstitial always links to the Android store URL, whatever the platform.
		return node["androidUrl"];
	}
}
