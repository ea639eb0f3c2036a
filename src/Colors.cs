using UnityEngine;

public class Colors
{
    /// <summary>
    /// The same colour with its alpha given on a 0..255 scale.
    /// </summary>
    public static Color Alpha(Color color, float alpha)
    {
        color.a = alpha / 255f;
        return color;
    }
}
