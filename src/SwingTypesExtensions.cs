/*
 * Extension methods that map each SwingTypes value to a short display label and a color; any value
 * outside the four handled cases gets an empty label or white.
 */
using UnityEngine;

public static class SwingTypesExtensions
{
    public static string GetSwingTypeString(this SwingTypes type)
    {
        switch (type)
        {
            case SwingTypes.OneQuarter:     return "PITCH";
            case SwingTypes.Half:           return "1/2";
            case SwingTypes.ThreeQuarters:  return "3/4";
            case SwingTypes.Full:           return "FULL";
        }

        // -------------------

        return string.Empty;
    }

    // --------------------------------------

    public static Color32 GetSwingTypeColor(this SwingTypes type)
    {
        switch (type)
        {
            // Alpha is 255 in every case, so each swing color is fully opaque; the white fallback
            // converts implicitly from Color to Color32.
            case SwingTypes.OneQuarter: return new Color32(221, 70, 185, 255);
            case SwingTypes.Half:       return new Color32(166, 251, 60, 255);
            case SwingTypes.ThreeQuarters: return new Color32(36, 185, 253, 255);
            case SwingTypes.Full:       return new Color32(254, 243, 53, 255);
        }

        // -------------------

        return Color.white;
    }
}
