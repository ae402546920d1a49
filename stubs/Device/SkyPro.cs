// Stand-in for the SkyPro club sensor (its Bluetooth LE manager and reading) and the smartsg club-sensor SDK's result type: no hardware; the service finds no sensor and delivers no reading.
using System;
using UnityEngine;

/// <summary>
/// Bluetooth LE link to the SkyPro club sensor. Once started it looks for the sensor; here none
/// is found, so it reports no status change and no data.
/// </summary>
public static class SkyProBLEManager
{
    /// <summary>The service has been started and not stopped.</summary>
    public static bool IsRunning { get; private set; }

    /// <summary>A sensor is connected and ready to read swings: never, as none is found.</summary>
    public static bool IsReady => false;

    /// <summary>A swing reading is being transferred from the sensor: never.</summary>
    public static bool IsReadInProgress => false;

    /// <summary>Raised with the new ready state whenever it changes.</summary>
    public static event Action<bool> OnStatusChanged;

    /// <summary>Raised once per swing the sensor measured.</summary>
    public static event Action<SkyProClubData> OnSkyProDataReady;

    static SkyProBLEManager()
    {
        Host.OnReset += () =>
        {
            IsRunning = false;
            OnStatusChanged = null;
            OnSkyProDataReady = null;
        };
    }

    public static void StartService()
    {
        IsRunning = true;
    }

    public static void StopService()
    {
        IsRunning = false;
    }
}

/// <summary>One swing measured by the SkyPro sensor: angle of attack and dynamic loft in degrees, club speed in mph.</summary>
public class SkyProClubData
{
    public float AngleOfAttack { get; set; }
    public float ClubSpeed { get; set; }
    public float DynamicLoft { get; set; }
}

namespace smartsg
{
    /// <summary>A club reading of the smartsg (Club Insights) sensor SDK; the game keeps it without reading its members.</summary>
    public class PredsgResult
    {
    }
}
