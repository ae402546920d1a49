using System.Linq;
using UnityEngine;

/// <summary>
/// The club catalogue: each club's id, name and type, its icon and sprite, the tracer colour
/// palette and the launch windows a well struck shot falls in. A compare club ("7I#2") is the club
/// named before the '#'.
/// </summary>
public static class Club
{
    public const string UndefinedClubName = "UNDEFINED";
    public const string UndefinedClubId = "0";
    public const string UndefinedClubType = "Undefined";

    public enum ClubIconType
    {
        Undefined,
        Driver,
        Wood,
        Hybrid,
        Iron,
        Wedge,
        Putter
    }

    /// <summary>
    /// Launch angle and landing (descent) angle in degrees, backspin in rpm.
    /// </summary>
    public class OptimalShotRanges
    {
        public float MinLaunch;
        public float MaxLaunch;
        public float MinBackspin;
        public float MaxBackspin;
        public float MinLanding;
        public float MaxLanding;

        public OptimalShotRanges(float minLaunch, float maxLaunch, float minBackspin, float maxBackspin, float minLanding, float maxLanding)
        {
            MinLaunch = minLaunch;
            MaxLaunch = maxLaunch;
            MinBackspin = minBackspin;
            MaxBackspin = maxBackspin;
            MinLanding = minLanding;
            MaxLanding = maxLanding;
        }
    }

    private class ClubInfo
    {
        public readonly string Id;
        public readonly string Name;
        public readonly string Type;
        public readonly ClubIconType IconType;
        public readonly OptimalShotRanges Ranges;

        public ClubInfo(string id, string name, string type, ClubIconType iconType, OptimalShotRanges ranges)
        {
            Id = id;
            Name = name;
            Type = type;
            IconType = iconType;
            Ranges = ranges;
        }
    }

    private static readonly OptimalShotRanges DriverRanges = new OptimalShotRanges(10f, 15f, 2000f, 3000f, 32f, 42f);
    private static readonly OptimalShotRanges WoodRanges = new OptimalShotRanges(11f, 16f, 3000f, 4200f, 40f, 47f);
    private static readonly OptimalShotRanges HybridRanges = new OptimalShotRanges(12f, 17f, 3800f, 4800f, 43f, 49f);
    private static readonly OptimalShotRanges LongIronRanges = new OptimalShotRanges(12f, 16f, 4000f, 5200f, 44f, 49f);
    private static readonly OptimalShotRanges ShortIronRanges = new OptimalShotRanges(16f, 22f, 5500f, 8000f, 47f, 52f);
    private static readonly OptimalShotRanges WedgeRanges = new OptimalShotRanges(24f, 32f, 8000f, 10500f, 50f, 55f);

    private static readonly ClubInfo[] Clubs =
    {
        new ClubInfo("1", "DR", "Driver", ClubIconType.Driver, DriverRanges),
        new ClubInfo("2", "3W", "Wood", ClubIconType.Wood, WoodRanges),
        new ClubInfo("3", "5W", "Wood", ClubIconType.Wood, WoodRanges),
        new ClubInfo("4", "7W", "Wood", ClubIconType.Wood, WoodRanges),
        new ClubInfo("5", "2H", "Hybrid", ClubIconType.Hybrid, HybridRanges),
        new ClubInfo("6", "3H", "Hybrid", ClubIconType.Hybrid, HybridRanges),
        new ClubInfo("7", "4H", "Hybrid", ClubIconType.Hybrid, HybridRanges),
        new ClubInfo("8", "5H", "Hybrid", ClubIconType.Hybrid, HybridRanges),
        new ClubInfo("9", "3I", "Iron", ClubIconType.Iron, LongIronRanges),
        new ClubInfo("10", "4I", "Iron", ClubIconType.Iron, LongIronRanges),
        new ClubInfo("11", "5I", "Iron", ClubIconType.Iron, LongIronRanges),
        new ClubInfo("12", "6I", "Iron", ClubIconType.Iron, ShortIronRanges),
        new ClubInfo("13", "7I", "Iron", ClubIconType.Iron, ShortIronRanges),
        new ClubInfo("14", "8I", "Iron", ClubIconType.Iron, ShortIronRanges),
        new ClubInfo("15", "9I", "Iron", ClubIconType.Iron, ShortIronRanges),
        new ClubInfo("16", "PW", "Wedge", ClubIconType.Wedge, WedgeRanges),
        new ClubInfo("17", "GW", "Wedge", ClubIconType.Wedge, WedgeRanges),
        new ClubInfo("18", "SW", "Sand Wedge", ClubIconType.Wedge, WedgeRanges),
        new ClubInfo("19", "LW", "Wedge", ClubIconType.Wedge, WedgeRanges),
        new ClubInfo("20", "PT", "Putter", ClubIconType.Putter, null)
    };

    /// <summary>
    /// The tracer palette. Even entries are light (dark text on them), odd entries dark (white
    /// text).
    /// </summary>
    private static readonly Color[] ClubColors =
    {
        new Color(0.55f, 0.9f, 0.35f),
        new Color(0.11f, 0.42f, 0.82f),
        new Color(1f, 0.84f, 0.16f),
        new Color(0.84f, 0.18f, 0.18f),
        new Color(0.45f, 0.85f, 0.95f),
        new Color(0.5f, 0.22f, 0.7f)
    };

    /// <summary>
    /// Any index from 0 up; the palette repeats.
    /// </summary>
    public static Color GetClubColorByIndex(int index)
    {
        return ClubColors[GetAdaptedColorIndex(index)];
    }

    /// <summary>
    /// A tracer index folded into the palette, 0 to 5.
    /// </summary>
    public static int GetAdaptedColorIndex(int tracerIndex)
    {
        return tracerIndex % ClubColors.Length;
    }

    /// <summary>
    /// Sprite under Resources/_Textures/clubs/; unknown names get the "UNDEFINED" one.
    /// </summary>
    public static string GetClubHighresSpriteName(string clubName)
    {
        var club = FindByName(clubName);
        return "club_" + (club != null ? club.Name : UndefinedClubName).ToLowerInvariant();
    }

    public static ClubIconType GetIconType(string clubName)
    {
        var club = FindByName(clubName);
        return club != null ? club.IconType : ClubIconType.Undefined;
    }

    /// <summary>
    /// The club's id, or UndefinedClubId for a name not in the catalogue.
    /// </summary>
    public static string GetClubIDFromName(string clubName)
    {
        var club = FindByName(clubName);
        return club != null ? club.Id : UndefinedClubId;
    }

    /// <summary>
    /// One of "Driver", "Wood", "Hybrid", "Iron", "Wedge", "Sand Wedge", "Putter", or "Undefined".
    /// </summary>
    public static string GetTypeFromID(string clubId)
    {
        var club = FindById(clubId);
        return club != null ? club.Type : UndefinedClubType;
    }

    /// <summary>
    /// The club's name; a value that is no club id comes back unchanged.
    /// </summary>
    public static string GetClubNameFromID(string clubId)
    {
        var club = FindById(clubId);
        return club != null ? club.Name : clubId;
    }

    /// <summary>
    /// The windows of a well struck shot with this club; null for an undefined club or the putter.
    /// </summary>
    public static OptimalShotRanges GetClubOptimalShotRanges(string clubId, float ballSpeedMph)
    {
        var club = FindById(clubId);
        return club != null ? club.Ranges : null;
    }

    private static ClubInfo FindByName(string clubName)
    {
        if (string.IsNullOrEmpty(clubName))
        {
            return null;
        }

        // A compare club is labelled with its use count, e.g. "7I#2".
        string baseName = clubName.Split('#')[0];
        return Clubs.FirstOrDefault(club => club.Name == baseName);
    }

    private static ClubInfo FindById(string clubId)
    {
        return Clubs.FirstOrDefault(club => club.Id == clubId);
    }
}
