/*
 * One club panel: it keeps one graph button per selected shot row and refreshes the club view when
 * the first shot arrives. Each time the panel is enabled it turns the parent VerticalLayoutGroup
 * off for 0.1 s and back on. Removing a shot toggles the panel off and, if shots remain, on again,
 * which reruns that layout pass; removing the last shot leaves it hidden.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectedShotsView : MonoBehaviour
{
    [SerializeField] private ShotHistoryClubGraphView _clubView;
    [SerializeField] private GameObject _shotViewPrefab;

    private Action<bool, ShotHistoryRowView> _graphShotSelectedAction;
    private readonly Color32 AvgShotColor = new Color32(0, 185, 247, 255);
    private readonly Color32 ShotColor = new Color32(138, 196, 0, 255);
    /// <summary>
    /// Maps each selected row to its button object, so repeat selections are ignored and removals
    /// find what to destroy.
    /// </summary>
    private readonly Dictionary<ShotHistoryRowView, GameObject> _selectedShots = new Dictionary<ShotHistoryRowView, GameObject>();

    private void OnEnable()
    {
        StartCoroutine(UpdateView());
    }

    /// <summary>
    /// Deactivation stops UpdateView mid-wait, so the parent layout is turned back on here.
    /// </summary>
    private void OnDisable()
    {
        transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
    }

    private IEnumerator UpdateView()
    {
        transform.parent.GetComponent<VerticalLayoutGroup>().enabled = false;
        yield return new WaitForSeconds(0.1f);
        transform.parent.GetComponent<VerticalLayoutGroup>().enabled = true;
    }

    public void Init(Action<bool, ShotHistoryRowView> graphShotSelectedAction)
    {
        _graphShotSelectedAction = graphShotSelectedAction;
    }

    public void AddShotSelection(bool isSelected, ShotHistoryRowView rowView)
    {
        if (isSelected)
        {
            AddShotView(rowView);
        }
        else
        {
            RemoveShowView(rowView);
        }
    }

    private void AddShotView(ShotHistoryRowView rowView)
    {
        if (_selectedShots.ContainsKey(rowView))
        {
            return;
        }

        // The first shot sets the club view from that shot's flight data and shows the panel,
        // starting the layout refresh.
        if (_selectedShots.Count == 0)
        {
            _clubView.UpdateView(rowView.FlightData);
            gameObject.SetActive(true);
        }

        // Buttons are siblings of the club view under its parent.
        var shotView = Instantiate(_shotViewPrefab, _clubView.transform.parent);
        var graphButton = shotView.GetComponent<ShotHistoryShotGraphButton>();
        graphButton.SelectionColor = rowView.IsAvg ? AvgShotColor : ShotColor;
        graphButton.Init(rowView, _graphShotSelectedAction);
        shotView.SetActive(true);

        // The average row goes last; other rows go to the sibling index parsed from ShotNumber,
        // for example "3" gives index 3. int.Parse throws if ShotNumber is not a whole number.
        if (rowView.IsAvg)
        {
            graphButton.transform.SetAsLastSibling();
        }
        else
        {
            int shotNumber = int.Parse(rowView.ShotNumber);
            graphButton.transform.SetSiblingIndex(shotNumber);
        }

        _selectedShots.Add(rowView, shotView);
    }

    private void RemoveShowView(ShotHistoryRowView rowView)
    {
        if (_selectedShots.ContainsKey(rowView))
        {
            Destroy(_selectedShots[rowView]);
            _selectedShots.Remove(rowView);
            // Turning off then on again fires OnDisable and OnEnable, rerunning the layout refresh
            // for the shots left.
            gameObject.SetActive(false);
            if (_selectedShots.Count > 0)
            {
                gameObject.SetActive(true);
            }
        }
    }
}
