/// <summary>
/// Purchase check: true only while the store holds the item as bought.
/// </summary>
public class UIWarningC4
{
    public static bool GetBool(string key)
    {
        return IStore.IsPurchased(key);
    }
}
