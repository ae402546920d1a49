/*
 * Holds shared on/off flags, identifiers and text colours for two partners, and maps a partner
 * identifier to its colour.
 */
using UnityEngine;

public static class ClubData3pSettings
{
    public static bool IsSkyProActive;
    public static bool IsIgorsActive;

    public const string SkyProRemoteId = "SKYPRO_REMOTE";
    public const string SkyProPartnerId = "SKYPRO";

    public const string IgorsRemoteId = "IGOR_REMOTE";
    public const string IgorsPartnerId = "IGOR";

    public static Color32 SkyProTextColor = new Color32(255, 103, 0, 255); // Orange
    public static Color32 IgorsTextColor = new Color32(11, 97, 255, 255); // Blue

    public static Color32 GetTextColorByPartnerId(string partnerId)
    {
	    // Matching is exact and case-sensitive. Any other identifier, including null, falls back
	    // to black. The colour fields are mutable statics, so the result follows any later
	    // reassignment.
	    switch (partnerId)
	    {
			case SkyProPartnerId:
				return SkyProTextColor;

			case IgorsPartnerId:
				return IgorsTextColor;

			default:
				return Color.black;
		}
	}


}
