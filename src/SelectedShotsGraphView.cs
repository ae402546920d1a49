/*
 * Groups selected shots into one panel per club name and swing length, cloning a template panel on
 * first use and passing each selection change to that panel. Graph-button clicks in any panel are
 * relayed through OnGraphShotSelectedAction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectedShotsGraphView : MonoBehaviour
{
    [SerializeField] private GameObject _selectedShotsView;
    
    public Action<bool, ShotHistoryRowView> OnGraphShotSelectedAction;
    private readonly Dictionary<string, SelectedShotsView> _viewsDic = new Dictionary<string, SelectedShotsView>();
    
    public void OnShotSelected(bool isSelected, ShotHistoryRowView rowView)
    {
        // Key joins clubName with swingLength's text, so shots sharing both land in the same
        // panel.
        var viewKey = GetClubViewKey(rowView.FlightData);
        if (!_viewsDic.ContainsKey(viewKey))
        {
            // The clone goes under the template's parent; the template itself is never shown or
            // destroyed here.
            var go = Instantiate(_selectedShotsView, _selectedShotsView.transform.parent);
            var view = go.GetComponent<SelectedShotsView>();
            // The lambda reads OnGraphShotSelectedAction when invoked, so a handler assigned later
            // still receives clicks.
            view.Init((selected, o) =>
            {
                OnGraphShotSelectedAction?.Invoke(selected, o);
            }); 
            _viewsDic.Add(viewKey, view);
            go.SetActive(true);
        }

        _viewsDic[viewKey].AddShotSelection(isSelected, rowView);
    }

    /// <summary>
    /// Destroys every cloned panel and empties the map; the next selection builds fresh panels.
    /// </summary>
    public void ClearView()
    {
        foreach (var viewKeyComponent in _viewsDic)
        {
            Destroy(viewKeyComponent.Value.gameObject);
        }
        _viewsDic.Clear();
    }
    
    private string GetClubViewKey(TFlightData data) => data.clubName + data.swingLength.ToString();
}
