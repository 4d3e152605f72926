/*
 * Converts between Unity colors and hex strings: ColorToHex writes RRGGBBAA, and HexToColor reads
 * six or eight hex digits back, using full opacity when no alpha pair is given.
 */
using UnityEngine;
using System.Globalization;

public class ColorUtils
{
    public ColorUtils()
    {

    }

    public static string ColorToHex(Color color)
    {
        // Each 0–1 channel is scaled to 0–255 and rounded, e.g. Color(1, 0.2, 0, 1) gives 255, 51,
        // 0, 255 and so "FF3300FF".
        int red = Mathf.RoundToInt(color.r * 255f);
        int green = Mathf.RoundToInt(color.g * 255f);
        int blue = Mathf.RoundToInt(color.b * 255f);
        int alpha = Mathf.RoundToInt(color.a * 255f);

        string hex = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", red, green, blue, alpha);

        return hex;
    }

    public static Color HexToColor(string hex)
    {
        hex = hex.Replace("0x", ""); //in case the string is formatted 0xFFFFFF
        hex = hex.Replace("#", ""); //in case the string is formatted #FFFFFF
        byte a = 255;
        // At least six characters must remain after stripping, or Substring throws; a non-hex
        // character makes byte.Parse throw.
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

}
