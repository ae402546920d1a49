/*
 * Draws a golf shot's flight on two UI line graphs: a side view of height against distance on the
 * left and a top view of lateral offset against distance on the right. Setup clears the view,
 * thins the trajectory and converts meters to yards when metric units are off. It then picks round
 * axis steps and pixel-per-unit scales, labels the axes and starts one fade-in coroutine per
 * graph. Each coroutine sets its line points, fades its first canvas group in, and only then
 * places the markers and shows its second group.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions; // UILineRenderer - library for drawing line graphs within Unity UI

public class ClubDataGraphView : MonoBehaviour {

    /// <summary>
    /// Subtracted from every lateral x on the right graph, for the line and for the total marker
    /// alike, so both share one horizontal origin.
    /// </summary>
    private const float xOffset = 118.54f; // half of range between starting location.x and center line location.x

    [Header("Left Graph")]
    [SerializeField] private Text _maxHeight;
    [SerializeField] private Text _flightTime;
    [SerializeField] private RectTransform _leftGraphArea;
    [SerializeField] private CanvasGroup _leftGraphGroup1; // graph lines, grid
    [SerializeField] private CanvasGroup _leftGraphGroup2; // max height and carry points
    [SerializeField] private UILineRenderer _leftGraph;
    [SerializeField] private RectTransform _maxHeightPoint;
    [SerializeField] private RectTransform _maxFlightPoint;
    [SerializeField] private RectTransform _xAxisLeftPrefab; // prefab for horizontal yAxises on left graph
    [SerializeField] private Text[] _yAxisesLeft; // horizontal yAxises on left graph

    [Header("Right Graph")]
    [SerializeField] private RectTransform _rightGraphArea;
    [SerializeField] private CanvasGroup _rightGraphGroup1; // graph lines, grid
    [SerializeField] private CanvasGroup _rightGraphGroup2; // total point
    [SerializeField] private UILineRenderer _rightGraph;
    [SerializeField] private RectTransform _totalPoint;
    [SerializeField] private Text[] _xAxisesRight; // vertical xAxises on right graph

    /// <summary>
    /// Grid lines cloned by FillLeftGraphAxises, kept so the next fill can destroy them before
    /// making new ones.
    /// </summary>
    private readonly List<GameObject> _axises = new List<GameObject>();


    public void Setup(TFlightData flightData) {

        ResetView();

        // Needs at least one raw point, because the subset reads index 0; trajectory.Last() below
        // is the last kept point, not always the final raw one.
        var trajectory = GetTrajectorySubset(flightData.GetFlightData(), 150);

        // 1.09361 yards per meter; 1 leaves the data in meters.
        float metricToImperialCoeff = UnitsConverter.Instance.IsMetricsEnabled ? 1f : 1.09361f;

        int maxLength = (int)(trajectory.Last().location.z * metricToImperialCoeff);

        // Slices are one more than the label count, so the last label sits one step short of the
        // graph's right edge.
        int xStep = GetStep(maxLength, _yAxisesLeft.Length + 1, 5);

        int maxWidth = xStep * (_yAxisesLeft.Length + 1);

        var maxHeightPoint = trajectory.MaxBy(p => p.location.y);

        // Pixels per unit, used for both axes so heights and distances keep their proportions; a
        // width of 600 over a maxWidth of 240 gives 2.5.
        float zoomCoeff = _leftGraphArea.rect.width / maxWidth;

        // Graph height in units split into eight bands: a height of 300 at zoom 2.5 is 120 units,
        // giving 15, so grid lines go at 15, 30 ... 105.
        int valCount = (int)(_leftGraphArea.rect.height / zoomCoeff) / 8;

        FillLeftGraphAxises(xStep, valCount, zoomCoeff);
        StartCoroutine(DrawLeftGraph(flightData.maxHeight, flightData.travelTime, trajectory, maxHeightPoint, trajectory.Last(), zoomCoeff, zoomCoeff, metricToImperialCoeff));

        // valCount is reused here as the right graph's distance step; distance runs vertically
        // there, so the scale comes from the area's height.
        valCount = GetStep(maxLength, _xAxisesRight.Length + 1, 5);
        maxWidth = valCount * (_xAxisesRight.Length + 1);
        float zoomCoeffRight = _rightGraphArea.rect.height / maxWidth;

        FillRightGraphAxises(valCount);
        StartCoroutine(DrawRightGraph(trajectory, trajectory.Last(), zoomCoeffRight, metricToImperialCoeff));
    }

    /// <summary>
    /// Clears both lines and hides the graphs and markers, so every element stays hidden until a
    /// coroutine fades it back in.
    /// </summary>
    public void ResetView() {

        _maxHeight.text = "0.0";
        _flightTime.text = "0.0";

        _leftGraph.Points = null;
        _leftGraphGroup1.alpha = 0;
        _leftGraphGroup2.alpha = 0;

        _rightGraph.Points = null;
        _rightGraphGroup1.alpha = 0;
        _rightGraphGroup2.alpha = 0;

        _maxHeightPoint.anchoredPosition = new Vector2(0, 0);
        _maxFlightPoint.anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Keeps every divisor-th point, with divisor = Count / maxCount by integer division. With 400
    /// points and maxCount 150 the divisor is 2, so indices 0, 2 ... 398 are kept. Adding the
    /// leading copy of point 0 gives 201 points, and index 399 is dropped. Index 0 also passes the
    /// filter, so the first point appears twice.
    /// </summary>
    private IEnumerable<TFlightPoint> GetTrajectorySubset(IList<TFlightPoint> fullTrajectory, int maxCount) {

        int divisor = 1;
        if (fullTrajectory.Count > maxCount) {
            divisor = fullTrajectory.Count / maxCount;
        }

        var trajectorySubset = new List<TFlightPoint>();
        trajectorySubset.Add(fullTrajectory[0]);
        var skipPointsSubset = fullTrajectory.Where((point, idx) => idx % divisor == 0);
        trajectorySubset.AddRange(skipPointsSubset);

        return trajectorySubset;
    }

    private int GetStep(int maxPoint, int sliceCount, int minStep) {

        // Works out to (maxPoint / sliceCount / minStep + 1) * minStep in integer math, a multiple
        // of minStep whose slices exceed maxPoint; 180 with 6 slices and minStep 5 gives 7 * 5 =
        // 35.
        int step = (maxPoint / sliceCount / minStep + 1) * sliceCount * minStep / sliceCount;
        // Adds one more minStep when the headroom is under 80% of a step: for 180, 35 * 6 - 180 =
        // 30 is not below 28, so the step stays 35; for 200, 210 - 200 = 10 is, so it becomes 40.
        if (step * sliceCount - maxPoint < step * 0.8f) {
            step = step + minStep; // we make graph max value a little bit higher than maximum y point it to make idea of top border
        }

        return step;
    }

    private void FillLeftGraphAxises(int xStep, int yStep, float zoomCoef) {

        foreach (var axis in _axises) {
            Destroy(axis);
        }
        _axises.Clear();

        // Seven lines at yStep ... 7 * yStep, below the top of the eight bands set up in Setup.
        for (int i = 1; i < 8; i++) {
            var val = yStep * i;
            // Each clone shares the template's parent and x position; only the y offset, yStep * i
            // * zoomCoef pixels, differs.
            var axis = Instantiate(_xAxisLeftPrefab, _xAxisLeftPrefab.parent);
            axis.anchoredPosition = new Vector2(_xAxisLeftPrefab.anchoredPosition.x, val * zoomCoef);
            axis.GetChild(0).GetComponent<Text>().text = val.ToString();
            axis.gameObject.SetActive(true);
            _axises.Add(axis.gameObject);
        }

        for (int i = 0; i < _yAxisesLeft.Length; i++) {
            _yAxisesLeft[i].text = (xStep * (i + 1)).ToString();
        }
    }

    /// <summary>
    /// Line points use z (distance) across and y (height) up, each scaled by units and zoom;
    /// maxHeight and flightTime are shown as passed, to one decimal.
    /// </summary>
    private IEnumerator DrawLeftGraph(float maxHeight, float flightTime, IEnumerable<TFlightPoint> traj, TFlightPoint maxHeightPoint, TFlightPoint totalPoint, float xZoomCoeff, float yZoomCoeff, float unitsConvertCoeff) {

        _maxHeight.text = maxHeight.ToString("F1");
        _flightTime.text = flightTime.ToString("F1");

        var pointList = traj
            .Select(point => new Vector2(point.location.z * xZoomCoeff * unitsConvertCoeff, point.location.y * yZoomCoeff * unitsConvertCoeff))
            .ToArray();

        _leftGraph.Points = pointList;

        // Alpha grows by frame time, so the fade lasts about one second at any frame rate.
        while (_leftGraphGroup1.alpha < 1) {

            _leftGraphGroup1.alpha += Time.deltaTime;
            yield return null;
        }

        DrawMaxHeightAndCarryPoints(maxHeightPoint, totalPoint, xZoomCoeff, yZoomCoeff, unitsConvertCoeff);
    }

    /// <summary>
    /// Uses the same mapping as the line, so the markers land on its highest point and its last
    /// kept point.
    /// </summary>
    private void DrawMaxHeightAndCarryPoints(TFlightPoint maxHeightPoint, TFlightPoint totalPoint, float xZoomCoeff, float yZoomCoeff, float unitsConvertCoeff) {

        _maxHeightPoint.anchoredPosition = new Vector2(maxHeightPoint.location.z * xZoomCoeff * unitsConvertCoeff, maxHeightPoint.location.y * yZoomCoeff * unitsConvertCoeff);
        _maxFlightPoint.anchoredPosition = new Vector2(totalPoint.location.z * xZoomCoeff * unitsConvertCoeff, totalPoint.location.y * yZoomCoeff * unitsConvertCoeff);

        _leftGraphGroup2.alpha = 1;
    }

    private void FillRightGraphAxises(int yStep) {
        for (int i = 0; i < _xAxisesRight.Length; i++) {
            _xAxisesRight[i].text = (yStep * (i + 1)).ToString();
        }
    }

    private IEnumerator DrawRightGraph(IEnumerable<TFlightPoint> traj, TFlightPoint totalPoint, float zoomCoeff, float unitsConvertCoeff) {

        // Top view: lateral x minus xOffset across and distance z up, both with the same scale.
        var pointList = traj
            .Select(point => new Vector2((point.location.x - xOffset) * zoomCoeff * unitsConvertCoeff, point.location.z * zoomCoeff * unitsConvertCoeff))
            .ToArray();

        _rightGraph.Points = pointList;

        while (_rightGraphGroup1.alpha < 1) {

            _rightGraphGroup1.alpha += Time.deltaTime;
            yield return null;
        }

        DrawTotalPoint(totalPoint, zoomCoeff, unitsConvertCoeff);
    }

    /// <summary>
    /// Uses the same mapping as DrawRightGraph, so the marker lands on the line's last kept point.
    /// </summary>
    private void DrawTotalPoint(TFlightPoint point, float zoomCoeff, float unitsConvertCoeff) {

        _totalPoint.anchoredPosition = new Vector2((point.location.x - xOffset) * zoomCoeff * unitsConvertCoeff, point.location.z * zoomCoeff * unitsConvertCoeff);

        _rightGraphGroup2.alpha = 1;
    }

    /// <summary>
    /// Fades both first groups together, but the loop ends on the left group's alpha alone.
    /// </summary>
    private IEnumerator AnimateGraphs() {

        while (_leftGraphGroup1.alpha < 1) {
            _leftGraphGroup1.alpha += Time.deltaTime;
            _rightGraphGroup1.alpha += Time.deltaTime;
            yield return null;
        }
    }
}
