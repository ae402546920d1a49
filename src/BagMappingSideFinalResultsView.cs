/*
 * Shows the final results of a bag-mapping session: summary labels, a list of club views and a
 * side-view graph of each club's average trajectory. Init subscribes to the game data's
 * total/carry switch, and each switch re-runs UpdateView. UpdateView fills the labels, then the
 * club views, then calls DrawGraph. DrawGraph destroys the previous drawing and rebuilds axes,
 * curves, shot markers and bad-gap bands in that order. Each step reads what the one before it
 * produced: the scale and end distance, then the curve positions. The _graphs and _markers lists
 * follow SortedPoints order, so a toggled club can hide its own curve and marker.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BagMappingSideFinalResultsView : MonoBehaviour
{
    [Header("Side View Values")]
    [SerializeField] private Text _intendedGapLabel;
    [SerializeField] private Text _gapToleranceLabel;
    [SerializeField] private Text _avgClubGap;
    [SerializeField] private Text _avgClubGapUnits;
    [SerializeField] private Text _avgShotDispersion;
    [SerializeField] private Text _avgShotDispersionUnits;
    [SerializeField] private Text _closestGap;
    [SerializeField] private Text _closestGapUnits;
    [SerializeField] private Text _closestGapClubs;
    [SerializeField] private Text _farthestGap;
    [SerializeField] private Text _farthestGapUnits;
    [SerializeField] private Text _farthestGapClubs;
    [SerializeField] private Text _graphHeaderLabel;
    [SerializeField] private RectTransform _fullGraphTransform;
    /// <summary>
    /// Curves, axis ticks and markers are cloned from these inactive templates under the templates'
    /// own parents.
    /// </summary>
    [SerializeField] protected RectTransform _graphTransform;
    [SerializeField] protected GameObject _axisPrefab;
    [SerializeField] protected GameObject _shotMarker;
    [SerializeField] protected GraphCurve _graphPrefab;
    [SerializeField] private GameObject _badGapAreaPrefab;
    [SerializeField] private BagMappingResultsClubView[] _clubs;

    /// <summary>
    /// Axis ticks and bad-gap bands from the last draw; ClearObjects destroys them before each
    /// redraw.
    /// </summary>
    protected readonly List<GameObject> _objForClear = new List<GameObject>();
    /// <summary>
    /// Pixels per unit of graph distance, recomputed on each DrawGraphAxises call and used to place
    /// the axis ticks.
    /// </summary>
    protected float yardsToPixelsCoef;
    protected BagMappingGameData _gameData;
    /// <summary>
    /// Largest average distance rounded up to a whole multiple of GraphStep; it sets the axis
    /// length and the span passed to each curve.
    /// </summary>
    protected int _graphEndDistance;

    /// <summary>
    /// Spacing between axis ticks, in the same units as the points' average distances.
    /// </summary>
    protected const int GraphStep = 25;
    protected const float DotGraphScale = 1.0f;
    protected const float GraphScale = 1.0f;
    private const float BadAreaPadding = 2.0f;
    
    /// <summary>
    /// One curve per sorted point; entry i belongs to SortedPoints[i], and DrawShotMarkers,
    /// DrawBadGapAreas and OnClubToggled all rely on that order.
    /// </summary>
    private readonly List<GameObject> _graphs = new List<GameObject>();
    private readonly List<GameObject> _markers = new List<GameObject>();

    public RectTransform GraphTransform
    {
        get { return _fullGraphTransform; }
    }

    /// <summary>
    /// Hooks every club view's toggle callback once, before any data arrives.
    /// </summary>
    private void Awake()
    {
        foreach (var clubView in _clubs)
        {
            clubView.OnToggled = OnClubToggled;
        }
    }

    public void Init(BagMappingGameData gameData)
    {
        // Data without points is ignored, and passing equal data again does nothing, so the event
        // handler is never subscribed twice.
        if (gameData.Points == null || gameData.Equals(_gameData))
        {
            return;
        }

        // Drops the handler from the previous data so only the current data can trigger redraws.
        if (_gameData != null)
        {
            _gameData.OnIsTotalChanged -= OnIsTotalChanged;
        }

        _gameData = gameData;
        _gameData.OnIsTotalChanged += OnIsTotalChanged;
        UpdateView();
    }

    public virtual void Deinit()
    {
        if (_gameData != null)
        {
            _gameData.OnIsTotalChanged -= OnIsTotalChanged;
        }

        _gameData = null;
    }

    private void OnIsTotalChanged()
    {
        UpdateView();
    }

    protected virtual void UpdateView()
    {
        // Each distance label below goes through UnitsConverter, so values show in the user's
        // current units, with averages and gaps to one decimal place.
        var isTotalSelected = _gameData.IsTotalSelected;
        var distanceUnitsShort = UnitsConverter.CurrentDistanceUnitsShort;
        var distanceUnitsLong = UnitsConverter.CurrentDistanceUnitsLong;
        _graphHeaderLabel.text = string.Format("AVG {0} DISTANCE", isTotalSelected ? "TOTAL" : "CARRY");

        _intendedGapLabel.text = string.Format("{0} {1}", Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(_gameData.IntendedGap)), distanceUnitsShort);
        _gapToleranceLabel.text = string.Format("+/- {0} {1}", Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(_gameData.GapTolerance)), distanceUnitsShort);

        _avgClubGap.text = (isTotalSelected ? UnitsConverter.Instance.GetDistance(_gameData.AvgTotalGAP) : UnitsConverter.Instance.GetDistance(_gameData.AvgCarryGAP)).ToString("F1");
        _avgClubGapUnits.text = distanceUnitsLong;

        _avgShotDispersion.text = UnitsConverter.Instance.GetDistance(isTotalSelected ? _gameData.AvgTotalDispersion : _gameData.AvgCarryDispersion).ToString("F1");
        _avgShotDispersionUnits.text = distanceUnitsLong;

        _closestGap.text = UnitsConverter.Instance.GetDistance(_gameData.ClosestGap.GapDistance).ToString("F1");
        _closestGapUnits.text = distanceUnitsLong;
        _closestGapClubs.text = string.Format("({0} - {1})", _gameData.ClosestGap.FirstClub, _gameData.ClosestGap.SecondClub);

        _farthestGap.text = UnitsConverter.Instance.GetDistance(_gameData.FarthestGap.GapDistance).ToString("F1");
        _farthestGapUnits.text = distanceUnitsLong;
        _farthestGapClubs.text = string.Format("({0} - {1})", _gameData.FarthestGap.FirstClub, _gameData.FarthestGap.SecondClub);

        FillClubItems();
        DrawGraph();
    }

    private void FillClubItems()
    {
        // Every club view is reset first; only the first SortedPoints.Count views are filled
        // again, and any views beyond that stay blank.
        for (int i = 0; i < _clubs.Length; i++)
        {
            _clubs[i].Reset();
            if (i <= _gameData.SortedPoints.Count - 1)
            {
                var bagMappingPointSetup = _gameData.SortedPoints[i];
                var initialIndex = _gameData.Points.IndexOf(bagMappingPointSetup);
                // The color comes from the point's index in the unsorted Points list, so a club
                // keeps the same color whatever its sorted position.
                _clubs[i].Setup(bagMappingPointSetup, Club.GetClubColorByIndex(initialIndex), _gameData.IsTotalSelected);
            }
        }
    }

    protected virtual void DrawGraph()
    {
        // Axes must run before the curves, because they set _graphEndDistance and the scale; the
        // curves must exist before the markers and bands, which read the curves' first child
        // positions.
        ClearObjects();

        DrawGraphAxises();

        DrawGraphLines();

        DrawShotMarkers();
        
        DrawBadGapAreas();
    }

    protected void ClearObjects()
    {
        foreach (var go in _objForClear)
        {
            Destroy(go);
        }

        _objForClear.Clear();

        foreach (var go in _graphs)
        {
            Destroy((go));
        }
        
        _graphs.Clear();

        foreach (var go in _markers)
        {
            Destroy((go));
        }

        _markers.Clear();
    }

    protected virtual void DrawGraphAxises(bool isSideView = true)
    {
        var maxCarry = _gameData.Points.Max(setup => _gameData.IsTotalSelected ? setup.AvgTotal : setup.AvgCarry);
        // Rounds the longest average up to the next tick: a quotient of 6.4 gives RoundToInt 6,
        // the check raises it to 7, and the axis ends at 175. An exact 6.0 stays at 6, ending at
        // 150.
        var exactIndex = maxCarry / GraphStep;
        var gridNumber = Mathf.RoundToInt(exactIndex);
        if (gridNumber < exactIndex)
        {
            gridNumber++;
        }

        _graphEndDistance = gridNumber * GraphStep;
        // The side view divides the width by one extra GraphStep, so a 175 end maps the width
        // across 200 units and leaves a spare tick's room on the right.
        yardsToPixelsCoef = (isSideView ? _graphTransform.rect.width : _graphTransform.rect.height) / (_graphEndDistance + (isSideView ? GraphStep : 0));
        for (int i = 1; i <= gridNumber; i++)
        {
            var go = Instantiate(_axisPrefab.gameObject, _axisPrefab.transform.parent);
            // The template's second child holds the tick's label text.
            go.transform.GetChild(1).GetComponent<Text>().text = (i * GraphStep).ToString();
            (go.transform as RectTransform).anchoredPosition = new Vector2(i * GraphStep * yardsToPixelsCoef, 0);
            go.SetActive(true);
            _objForClear.Add(go);
        }
    }

    protected void DrawGraphLines(bool isSideView = true)
    {
        // One curve is made per sorted point, so _graphs[i] matches SortedPoints[i].
        foreach (var sp in _gameData.SortedPoints)
        {
            var go = Instantiate(_graphPrefab.gameObject, _graphPrefab.transform.parent);
            go.transform.position = _graphPrefab.transform.position;
            go.transform.localEulerAngles = _graphPrefab.transform.localEulerAngles;
            var graphCurve = go.GetComponent<GraphCurve>();
            var trajectory = _gameData.IsTotalSelected ? sp.AvgTotalTrajectory : sp.AvgCarryTrajectory;
            var index = _gameData.Points.IndexOf(sp);
            var graphColor = Club.GetClubColorByIndex(index);
            // The last argument is the distance the curve spans; it matches the axis range,
            // including the spare step in the side view.
            graphCurve.RenderLine(trajectory, graphColor, false, DotGraphScale, GraphScale, false, isSideView ? _graphEndDistance + GraphStep : _graphEndDistance);
            go.SetActive(true);
            _graphs.Add(go);
        }
    }

    protected void DrawShotMarkers(bool isSideView = true)
    {
        // Each marker is aligned with the first child of the curve at the same index, so this
        // needs DrawGraphLines to have run for the same SortedPoints.
        for (int i = 0; i < _gameData.SortedPoints.Count; i++)
        {
            var go = Instantiate(_shotMarker.gameObject, _shotMarker.transform.parent);
            var shotMarkerView = go.GetComponent<BagMappingShotMarkerView>();
            var index = _gameData.Points.IndexOf(_gameData.SortedPoints[i]);
            shotMarkerView.Setup(_gameData.SortedPoints[i].ClubName, Club.GetClubColorByIndex(index), Club.GetAdaptedColorIndex(index));
            // The side view moves only the marker's x onto the curve; the top view moves only its
            // y.
            go.transform.position = isSideView ? new Vector3(_graphs[i].transform.GetChild(0).position.x, go.transform.position.y) : new Vector3(go.transform.position.x, _graphs[i].transform.GetChild(0).position.y);
            go.SetActive(true);
            _markers.Add(go);
        }
    }
    
    protected void DrawBadGapAreas(bool isSideView = true)
    {
        // Each neighboring pair of sorted points is checked, so n points give n-1 gaps and an
        // empty or single-point list draws no bands.
        for (int i = 0; i < _gameData.SortedPoints.Count - 1; i++)
        {
            var carry = UnitsConverter.Instance.ConvertToYards(_gameData.IsTotalSelected ? _gameData.SortedPoints[i].GAPTotalNextPoint : _gameData.SortedPoints[i].GAPCarryNextPoint);
            // The gap is converted to yards before it is tested against IntendedGap ±
            // GapTolerance. With 10 and 3, any gap from 7 to 13 inclusive is skipped; a gap of 15
            // gets a band.
            if (carry <= _gameData.IntendedGap + _gameData.GapTolerance && carry >= _gameData.IntendedGap - _gameData.GapTolerance)
            {
                continue;
            }
            
            var go = Instantiate(_badGapAreaPrefab.gameObject, _badGapAreaPrefab.transform.parent);
            var point1 = _graphs[i].transform.GetChild(0) as RectTransform;
            var point2 = _graphs[i + 1].transform.GetChild(0) as RectTransform;
            var rectTransform = go.transform as RectTransform;
            // Placed first among its siblings so the band renders behind the curves and ticks.
            rectTransform.SetAsFirstSibling();
            if (isSideView)
            {
                // The band starts at the z of the first curve's first child and ends at the next
                // curve's; each end is inset by BadAreaPadding, so bands of adjacent gaps don't
                // touch.
                rectTransform.anchoredPosition = new Vector2(point1.anchoredPosition3D.z + BadAreaPadding, 0);
                rectTransform.sizeDelta = new Vector2((point2.anchoredPosition3D - point1.anchoredPosition3D).z - BadAreaPadding * 2, rectTransform.sizeDelta.y);
            }
            else
            {
                rectTransform.anchoredPosition = new Vector2(0, point1.anchoredPosition3D.z + BadAreaPadding);
                rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, (point2.anchoredPosition3D - point1.anchoredPosition3D).z - BadAreaPadding * 2);
            }
            go.SetActive(true);
            _objForClear.Add(go);
        }
    }

    private void OnClubToggled(bool state, BagMappingPointSetup bagMappingPointSetup)
    {
        // Matches the club by its sorted index; the range check skips clubs that have no curve
        // yet.
        var index = _gameData.SortedPoints.IndexOf(bagMappingPointSetup);
        if (index >= 0 && index <= _graphs.Count - 1)
        {
            // A true state hides the curve and marker; false shows them again.
            _graphs[index].SetActive(!state);
            _markers[index].SetActive(!state);    
        }
    }
}
