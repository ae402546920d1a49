/*
 * Draws the graphs for shots selected in the history table. Init keeps the per-group sorted data
 * and computes an average trajectory for each club and swing group. Each selection or deselection
 * is passed to the selected-shots list, updates that group's dispersion selection and adds or
 * hides a pair of top and bottom curves. Ellipses are drawn only in DrawDispersionEllipses, which
 * runs on enable and when called, from the dispersion data of selected groups. ClearView destroys
 * the curves and empties both caches, and must run before Init is called again, because
 * Dictionary.Add throws on a repeated key.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour for the trajectory graphs and the dispersion ellipse image.
/// </summary>
public class ShotHistoryGraphView : MonoBehaviour, IShotHistoryGraphView
{
    [SerializeField] private SelectedShotsGraphView _selectedShotsView;
    [SerializeField] private GameObject _topGraphPrefab;
    [SerializeField] private GameObject _bottomGraphPrefab;
    [SerializeField] private EllipseImage _ellipseImage;
    [SerializeField] private Toggle _showDispersionToggle;

    private List<SessionDataSort> _globalSortedData;

    /// <summary>
    /// Average trajectories used when the average row of a group is selected.
    /// </summary>
    private readonly Dictionary<string, IList<TFlightPoint>> _averageTrajectories = new Dictionary<string, IList<TFlightPoint>>();
    /// <summary>
    /// Curve pair for each selected row; entries are hidden on deselect instead of being removed,
    /// and are destroyed only in ClearView.
    /// </summary>
    private readonly Dictionary<ShotHistoryRowView, ShotCurvesInfo> _graphCurveObjs = new Dictionary<ShotHistoryRowView, ShotCurvesInfo>();

    private void OnEnable()
    {
        DrawDispersionEllipses();
    }

    public void Init(List<SessionDataSort> globalSortedData)
    {
        _globalSortedData = globalSortedData;

        foreach (var data in globalSortedData)
        {
            // One average trajectory is computed for each group of shots with the same club and
            // swing type.
            var avgTrajectory = TFlightData.CalculateAverageTrajectory(data.dataListTFlightData, 100).TotalTrajectory;
            var key = GetClubKey(data.clubLabel, data.swingType);
            _averageTrajectories.Add(Club.GetClubNameFromID(key), avgTrajectory);
        }
        _selectedShotsView.OnGraphShotSelectedAction = OnGraphShotSelected;
    }

    public void ClearView()
    {
        _selectedShotsView.ClearView();
        foreach (var item in _graphCurveObjs.Values)
        {
            Destroy(item.TopCurve);
            Destroy(item.BottomCurve);
        }
        _graphCurveObjs.Clear();
        _averageTrajectories.Clear();
    }

    void IShotHistoryGraphView.OnShotSelected(bool isSelected, ShotHistoryRowView rowView)
    {
        // Add or remove from selected shots view
        _selectedShotsView.OnShotSelected(isSelected, rowView);
        AddShotDispersionData(isSelected, rowView);
        AddShotCurves(isSelected, rowView);
    }

    private void AddShotDispersionData(bool isAdd, ShotHistoryRowView rowView)
    {
        // Matches the row's shot to its group by club label and swing value; a shot that matches
        // no group changes nothing.
        var sortedData = _globalSortedData.FirstOrDefault(data =>
            data.clubLabel.Equals(rowView.FlightData.clubName) && 
            (int) data.swingType == rowView.FlightData.swingLength);

        if (sortedData == null) return;

        if (sortedData.HistoryDispersionData.SelectedShotsDispData == null)
        {
            sortedData.HistoryDispersionData.SelectedShotsDispData = new ShotsDispersionData();
        }

        // The average row sets a flag instead of adding a shot, so the full dispersion of the
        // group is drawn in place of the selected shots.
        if (rowView.IsAvg)
        {
            sortedData.HistoryDispersionData.IsAvgSelected = isAdd;
        }
        else
        {
            if (isAdd)
            {
                sortedData.HistoryDispersionData.SelectedShotsDispData.AddShot(rowView.FlightData);
            }
            else
            {
                sortedData.HistoryDispersionData.SelectedShotsDispData.DeleteShot(rowView.FlightData);
            }
        }
    }

    /// <summary>
    /// Hides the image when the toggle is off or nothing qualifies; a group with its average
    /// selected uses its full dispersion, and any other group uses its selected shots once they are
    /// enough to give a dispersion.
    /// </summary>
    public void DrawDispersionEllipses()
    {
        if (!_showDispersionToggle.isOn)
        {
            _ellipseImage.gameObject.SetActive(false);
            return;
        }

        var ellipses = _globalSortedData
            .Where(data => data.HistoryDispersionData.IsAvgSelected ||
                           (data.HistoryDispersionData.SelectedShotsDispData != null &&
                            data.HistoryDispersionData.SelectedShotsDispData.IsDispersionAvailable))
            .Select(data => GetEllipseData(data.swatchColor,
                data.HistoryDispersionData.IsAvgSelected
                    ? data.HistoryDispersionData.FullDispersionData
                    : data.HistoryDispersionData.SelectedShotsDispData));

        if (!ellipses.Any())
        {
            _ellipseImage.gameObject.SetActive(false);
            return;
        }

        _ellipseImage.gameObject.SetActive(true);
        _ellipseImage.DrawEllipses(ellipses);
    }

    /// <summary>
    /// A row's curves are built once on its first selection, then only shown or hidden when it is
    /// selected or deselected again; deselecting a row that never had curves only logs an error.
    /// </summary>
    private void AddShotCurves(bool isAdd, ShotHistoryRowView rowView)
    {
        if (isAdd)
        {
            if (!_graphCurveObjs.ContainsKey(rowView))
            {
                IList<TFlightPoint> trajectory;
                if (rowView.IsAvg)
                {
                    // The average row draws its group's precomputed average trajectory instead of
                    // a single shot's flight.
                    trajectory = _averageTrajectories[GetClubKey(rowView.FlightData.clubName, (SwingTypes)rowView.FlightData.swingLength)];
                }
                else
                {
                    trajectory = rowView.FlightData.GetFlightData();
                }

                var topGo = Instantiate(_topGraphPrefab, _topGraphPrefab.transform.parent);
                GraphCurve top = topGo.GetComponent<GraphCurve>();
                top.RenderLine(trajectory, rowView.FlightData.flightColor, false, 1f, 1f, true, 350);

                var bottomGo = Instantiate(_bottomGraphPrefab, _bottomGraphPrefab.transform.parent);
                GraphCurve bottom = bottomGo.GetComponent<GraphCurve>();
                bottom.RenderLine(trajectory, rowView.FlightData.flightColor, false, 1f, 1f, true, 350);

                var info = new ShotCurvesInfo() { TopCurve = topGo, BottomCurve = bottomGo };
                _graphCurveObjs.Add(rowView, info);
            }
            else
            {
                _graphCurveObjs[rowView].SetActive(true);
            }
        }
        else
        {
            if (_graphCurveObjs.ContainsKey(rowView))
            {
                _graphCurveObjs[rowView].SetActive(false);
            }
            else
            {
                AppLog.LogError("Trying to remove graph obj tha is not exist", true);
            }
        }
    }

    /// <summary>
    /// Gives the club name alone for full swings, or adds the swing label in parentheses, the same
    /// text the header and legend show.
    /// </summary>
    private string GetClubKey(string clubName, SwingTypes swingType)
    {
        return swingType != SwingTypes.Full ? $"{clubName} ({swingType.GetSwingTypeString()}{((int)swingType == 0 ? string.Empty : " SWING")})" : clubName;
    }

    private void OnGraphShotSelected(bool selected, ShotHistoryRowView rowView)
    {
        if (_graphCurveObjs.ContainsKey(rowView))
        {
            _graphCurveObjs[rowView].Select(selected);
        }
    }

    /// <summary>
    /// Turns dispersion data into an ellipse in image pixels: the center is converted to display
    /// units, scaled, shifted by half the width and then rotated so that (x, y) becomes (y, -x).
    /// For example, with a width of 700 the scale is 2, so a center of (10, 200) becomes (20, 400),
    /// then (20, 50) and finally (50, -20).
    /// </summary>
    private EllipseData GetEllipseData(Color clubColor, ShotsDispersionData dispData)
    {
        bool showTotal = true;
        float scaleFactor = _ellipseImage.Width / 350f;

        Vector2 center = showTotal ? dispData.EllipseTotalCenterPoint : dispData.EllipseCarryCenterPoint;

        center = new Vector2(UnitsConverter.Instance.GetDistance(center.x), UnitsConverter.Instance.GetDistance(center.y));
        center *= scaleFactor;
        center -= new Vector2(0f, _ellipseImage.Width * 0.5f);
        center = new Vector2(center.y, -1f * center.x);

        float xRadius = (showTotal ? UnitsConverter.Instance.GetDistance(dispData.EllipseTotalAYards) : UnitsConverter.Instance.GetDistance(dispData.EllipseCarryAYards)) * scaleFactor;
        float yRadius = (showTotal ? UnitsConverter.Instance.GetDistance(dispData.EllipseTotalBYards) : UnitsConverter.Instance.GetDistance(dispData.EllipseCarryBYards)) * scaleFactor;
        // The angle is measured from 270 degrees to match the rotated axes; the fill keeps the
        // club color at alpha 0.2.
        float angle = 270f - (showTotal ? dispData.EllipseTotalAngle : dispData.EllipseCarryAngle);

        var ellipse = new EllipseData(xRadius, yRadius, angle, center);
        ellipse.SetEliipseColor(new Color(clubColor.r, clubColor.g, clubColor.b, 0.2f));
        return ellipse;
    }

    /// <summary>
    /// Keeps a row's top and bottom curve objects together, so they are shown, hidden and
    /// highlighted as one.
    /// </summary>
    private class ShotCurvesInfo
    {
        public GameObject TopCurve;
        public GameObject BottomCurve;

        public void SetActive(bool active)
        {
            TopCurve.SetActive(active);
            BottomCurve.SetActive(active);
        }

        public void Select(bool select)
        {
            TopCurve.GetComponent<GraphCurve>().SetSelected(select);
            BottomCurve.GetComponent<GraphCurve>().SetSelected(select);
        }
    }
}
