using UnityEngine;

/// <summary>
/// The running build's version, and whether it differs from the one that ran last.
/// </summary>
public static class SoftwareVersion
{
    private const string LastVersionKey = "LastSoftwareVersion";
    private static bool? _isVersionChanged;

    static SoftwareVersion()
    {
        // The host's reset stands for the program ending; the next run asks again.
        Host.OnReset += () => _isVersionChanged = null;
    }

    public static string ShortVersion { get { return Application.version; } }

    /// <summary>
    /// True on the first launch after an update (or the very first launch); the answer holds for
    /// the whole run.
    /// </summary>
    public static bool IsVersionChanged
    {
        get
        {
            if (_isVersionChanged == null)
            {
                _isVersionChanged = PlayerPrefs.GetString(LastVersionKey, string.Empty) != ShortVersion;
                PlayerPrefs.SetString(LastVersionKey, ShortVersion);
            }
            return _isVersionChanged.Value;
        }
    }
}
