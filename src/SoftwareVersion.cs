using UnityEngine;

/// <summary>
/// The running build's version, and whether it differs from the one that ran last.
/// </summary>
public static class SoftwareVersion
{
    private const string LastVersionKey = "LastSoftwareVersion";

    public static string ShortVersion { get { return Application.version; } }

    /// <summary>
    /// True on the first launch after an update (or the very first launch). Reading it records the
    /// running version, so it is read once a run, by the splash.
    /// </summary>
    public static bool IsVersionChanged
    {
        get
        {
            var changed = PlayerPrefs.GetString(LastVersionKey, string.Empty) != ShortVersion;
            PlayerPrefs.SetString(LastVersionKey, ShortVersion);
            return changed;
        }
    }
}
