using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The table tab of the shot history: one ShotHistoryClubView per club and swing group, cloned from
/// a template. A deleted shot is removed from where the history was read (this session's flight
/// storage, or the stored shots of a past session), then OnShotDeleted has the history rebuilt.
/// </summary>
public class ShotHistoryTableView : MonoBehaviour, IShotHistoryTableView
{
    [SerializeField] private ShotHistoryClubView _clubViewPrefab;

    /// <summary>
    /// Called with the flight after a shot has been deleted.
    /// </summary>
    public Action<TFlightData> OnShotDeleted;

    private readonly List<ShotHistoryClubView> _clubViews = new List<ShotHistoryClubView>();
    private IShotHistoryGraphView _graphView;

    public IShotHistoryGraphView GraphView => _graphView;

    /// <summary>
    /// The template only serves to be cloned.
    /// </summary>
    private void Awake()
    {
        _clubViewPrefab.gameObject.SetActive(false);
    }

    public void Init(ShotHistoryGraphView graphView, List<SessionDataSort> sortedData)
    {
        _graphView = graphView;

        foreach (var data in sortedData)
        {
            ShotHistoryClubView clubView = Instantiate(_clubViewPrefab, _clubViewPrefab.transform.parent);
            clubView.name = "Club_" + data.clubLabel + "_" + data.swingType;
            clubView.gameObject.SetActive(true);
            clubView.InitItem(this, data);
            _clubViews.Add(clubView);
        }
    }

    /// <summary>
    /// Removes every group. The objects go at the end of the frame, since this also runs from
    /// inside a group's delete callback.
    /// </summary>
    public void ClearView()
    {
        foreach (var clubView in _clubViews)
        {
            Destroy(clubView.gameObject);
        }

        _clubViews.Clear();
    }

    void IShotHistoryTableView.OnShotDeleted(TFlightData flightData)
    {
        // A flight of the running session is deleted through the storage, whose listeners (the
        // HUD, the tracers, the game mode and the stored shot) follow; a shot of a past session
        // is marked deleted in the database.
        var storage = CFlightDataStorage.instance;
        if (storage != null && storage.GetFlights().Contains(flightData))
        {
            storage.DeleteFlight(flightData.timeOfHit);
        }
        else
        {
            SessionAndActivityManager.Instance.DeleteShot(flightData);
        }

        OnShotDeleted?.Invoke(flightData);
    }
}
