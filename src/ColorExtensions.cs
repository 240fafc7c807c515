/*
 * Turns a Color into a bracketed RGBA hex tag for inline UI text coloring.
 */
using UnityEngine;

public static class ColorExtensions
{
    public static string GetNGUIHexColor(this Color color)
    {
        // Each channel is scaled to 0..255 and printed as two hex digits. Color(1, 0.5, 0, 1)
        // gives [FF8000FF], since 127.5 rounds to 128.
        return string.Format("[{0:X02}{1:X02}{2:X02}{3:X02}]", Mathf.RoundToInt(color.r * 255f), Mathf.RoundToInt(color.g * 255f), Mathf.RoundToInt(color.b * 255f), Mathf.RoundToInt(color.a * 255f));
    }
}
