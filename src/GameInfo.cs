/*
 * Opens appUrl through Application.OpenURL; only an exactly empty appUrl, not null, falls back to
 * androidUrl.
 */
using UnityEngine;

public class GameInfo : MonoBehaviour
{
    public string appUrl;
    public string iosUrl;
    public string androidUrl;

    public void Open()
    {
        if (appUrl == string.Empty)
        {
            Application.OpenURL(androidUrl);
            return;
        }
        Application.OpenURL(appUrl);
    }
}
