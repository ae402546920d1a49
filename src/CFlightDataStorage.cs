using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flights of the current session, in the order they were hit.
/// </summary>
public class CFlightDataStorage : MonoBehaviour
{
    public static CFlightDataStorage instance;

    private readonly List<TFlightData> _flights = new List<TFlightData>();

    /// <summary>
    /// Raised for a deleted flight before DeleteFlight returns.
    /// </summary>
    public event Action<TFlightData> OnFlightWasDeleted;

    /// <summary>
    /// The newest flight exists and the device measured it properly.
    /// </summary>
    public bool IsLastFlightOk
    {
        get
        {
            TFlightData lastFlight = GetMostRecentFlight();
            return lastFlight != null && lastFlight.isValid;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public void AddFlight(TFlightData flightData)
    {
        _flights.Add(flightData);
    }

    /// <summary>
    /// The newest flight, or null when there is none.
    /// </summary>
    public TFlightData GetMostRecentFlight()
    {
        return _flights.Count > 0 ? _flights[_flights.Count - 1] : null;
    }

    /// <summary>
    /// A copy of the flights, oldest first.
    /// </summary>
    public List<TFlightData> GetFlights()
    {
        return new List<TFlightData>(_flights);
    }

    /// <summary>
    /// Forgets every flight without raising OnFlightWasDeleted; the stored shots stay.
    /// </summary>
    public void ClearAllData()
    {
        _flights.Clear();
    }

    /// <summary>
    /// Removes the flight hit at that time, marks its stored shot deleted and raises
    /// OnFlightWasDeleted for it.
    /// </summary>
    public void DeleteFlight(long timeOfHit)
    {
        TFlightData flightData = _flights.Find(flight => flight.timeOfHit == timeOfHit);
        if (flightData == null)
        {
            return;
        }

        _flights.Remove(flightData);
        SessionAndActivityManager.Instance.DeleteShot(flightData);

        if (OnFlightWasDeleted != null)
        {
            OnFlightWasDeleted(flightData);
        }
    }
}
