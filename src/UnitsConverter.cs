using System;
using UnityEngine;

/// <summary>
/// The units the player reads distances and speeds in: yards and mph, or metres and km/h. Values
/// are kept in yards and mph and converted only for display. The choice is a PlayerPrefs setting,
/// and the instance exists from its first use, before any component wakes.
/// </summary>
public class UnitsConverter
{
    private const string MetricsEnabledKey = "IsMetricsEnabled";
    private const float YardsToMeters = 0.9144f;
    private const float MphToKmh = 1.609344f;

    /// <summary>
    /// Each unit token with its counterpart: imperial first, metric second.
    /// </summary>
    private static readonly string[,] UnitTokens =
    {
        { "YD", "M" },
        { "YARDS", "METERS" },
        { "MPH", "KM/H" }
    };

    private static UnitsConverter _instance;

    public static UnitsConverter Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UnitsConverter();
            }

            return _instance;
        }
    }

    public event Action OnUnitsChanged;

    public bool IsMetricsEnabled
    {
        get { return PlayerPrefs.GetInt(MetricsEnabledKey, 0) == 1; }
    }

    public static string CurrentDistanceUnitsShort
    {
        get { return Instance.IsMetricsEnabled ? UnitTokens[0, 1] : UnitTokens[0, 0]; }
    }

    public static string CurrentDistanceUnitsLong
    {
        get { return Instance.IsMetricsEnabled ? UnitTokens[1, 1] : UnitTokens[1, 0]; }
    }

    public static string CurrentSpeedUnits
    {
        get { return Instance.IsMetricsEnabled ? UnitTokens[2, 1] : UnitTokens[2, 0]; }
    }

    /// <summary>
    /// Stores the choice and tells every listener, when it changes.
    /// </summary>
    public void SetMetricsEnabled(bool isMetricsEnabled)
    {
        if (IsMetricsEnabled == isMetricsEnabled)
        {
            return;
        }

        PlayerPrefs.SetInt(MetricsEnabledKey, isMetricsEnabled ? 1 : 0);

        if (OnUnitsChanged != null)
        {
            OnUnitsChanged();
        }
    }

    /// <summary>
    /// Yards in, the current distance units out.
    /// </summary>
    public float GetDistance(float yards)
    {
        return IsMetricsEnabled ? yards * YardsToMeters : yards;
    }

    /// <summary>
    /// The inverse of GetDistance: a value in the current units back to yards.
    /// </summary>
    public float ConvertToYards(float distance)
    {
        return IsMetricsEnabled ? distance / YardsToMeters : distance;
    }

    /// <summary>
    /// Mph in, the current speed units out.
    /// </summary>
    public float GetSpeed(float mph)
    {
        return IsMetricsEnabled ? mph * MphToKmh : mph;
    }

    /// <summary>
    /// The current system's token for a unit token of either system ("YD" gives "M" in metric);
    /// null for a token that names no unit.
    /// </summary>
    public string GetUnits(string unitToken)
    {
        for (int i = 0; i < UnitTokens.GetLength(0); i++)
        {
            if (unitToken == UnitTokens[i, 0] || unitToken == UnitTokens[i, 1])
            {
                return IsMetricsEnabled ? UnitTokens[i, 1] : UnitTokens[i, 0];
            }
        }

        return null;
    }
}
