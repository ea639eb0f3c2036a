/// <summary>
/// Three kinds of offer as plain enum values, numbered 0 to 2 in order.
/// </summary>
public enum OFFERS
{
    FIRST_TIME,
    DAILY,
    WATCH_AD
}
