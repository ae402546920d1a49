/*
 * Holds a club label, swing type and swatch colour together with a list of flight data and a
 * dispersion data object created once per instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SessionDataSort
{
    public string clubLabel;
    public SwingTypes swingType;
    public List<TFlightData> dataListTFlightData = new List<TFlightData>();
    public readonly HistoryDispersionData HistoryDispersionData = new HistoryDispersionData();
    public Color32 swatchColor;

    public SessionDataSort(string clubLabel, Color32 shotColor, SwingTypes swingType)
    {
        // string.Copy gives a distinct string instance and throws on a null label.
        this.clubLabel = string.Copy(clubLabel);
        this.swatchColor = shotColor;
        this.swingType = swingType;
    }
}
