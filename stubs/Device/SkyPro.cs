// Stand-in for the SkyPro club sensor (its Bluetooth LE manager and reading) and the smartsg club-sensor SDK's result type: no hardware; the service finds no sensor and delivers no reading unless a test hands it one.
using System;
using UnityEngine;

/// <summary>
/// Bluetooth LE link to the SkyPro club sensor. Once started it looks for the sensor; here none
/// is found, so it reports no status change and no data until <see cref="ReceiveReading"/> is
/// called.
/// </summary>
public static class SkyProBLEManager
{
    /// <summary>The service has been started and not stopped.</summary>
    public static bool IsRunning { get; private set; }

    /// <summary>A sensor is connected and ready to read swings.</summary>
    public static bool IsReady { get; private set; }

    /// <summary>A swing reading is being transferred from the sensor.</summary>
    public static bool IsReadInProgress { get; private set; }

    /// <summary>Raised with the new ready state whenever it changes.</summary>
    public static event Action<bool> OnStatusChanged;

    /// <summary>Raised once per swing the sensor measured.</summary>
    public static event Action<SkyProClubData> OnSkyProDataReady;

    static SkyProBLEManager()
    {
        Host.OnReset += () =>
        {
            IsRunning = IsReady = IsReadInProgress = false;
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
        bool wasReady = IsReady;
        IsRunning = IsReady = IsReadInProgress = false;
        if (wasReady)
        {
            OnStatusChanged?.Invoke(false);
        }
    }

    /// <summary>
    /// A sensor reading for one swing (test use): while the service runs, the sensor counts as
    /// found and ready, and the reading is delivered; otherwise nobody is listening and it is lost.
    /// </summary>
    public static void ReceiveReading(SkyProClubData reading)
    {
        if (!IsRunning)
        {
            return;
        }

        if (!IsReady)
        {
            IsReady = true;
            OnStatusChanged?.Invoke(true);
        }

        OnSkyProDataReady?.Invoke(reading);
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
