/*
 * Shows one club's bag-mapping results as stat labels, a per-shot table and a distance graph with
 * shot markers, the average point and a dispersion ellipse, all in carry or total terms. Init
 * stores the point and gap settings, draws through UpdateView, then calls the done callback, and
 * UpdateView can be called again to switch between carry and total. Every marker and grid label
 * cloned during a draw is kept in _objectForClear and destroyed at the start of the next draw.
 * DrawGraphGrid sets the graph's low value and the pixels-per-unit scale that the point, shot and
 * ellipse drawing all use, so it runs first.
 */
using System;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class BagMappingIndividualResultsView : MonoBehaviour
{
    [SerializeField]
    private Text _pointInfoLabel;
    [SerializeField]
    private Text _clubNameLabel;
    [SerializeField]
    private Image _clubIcon;
    [SerializeField]
    private Text _avgDistanceValue;
    [SerializeField]
    private Text _avgDistanceUnits;
    [SerializeField]
    private Text _avgDistanceHeader;
    [SerializeField]
    private Text _shotDispersionValue;
    [SerializeField]
    private Text _shotDispersionUnits;
    [SerializeField]
    private Text _offlineTendencyValue;
    [SerializeField]
    private Text _offlineTendencyUnits;
    [SerializeField]
    private Image _offlineTendencyImageLeft;
    [SerializeField]
    private Image _offlineTendencyImageRight;
    [SerializeField]
    private Text _shotShapeTendencyLabel;
    [SerializeField]
    private Image _shotShapeTendencyImageLeft;
    [SerializeField]
    private Image _shotShapeTendencyImageRight;
    [SerializeField]
    private Text _gapToNextClubValue;
    [SerializeField]
    private Text _gapToNextClubUnits;
    [SerializeField]
    private Image _gapToNextClubImageOk;
    [SerializeField]
    private Image _gapToNextClubImageWarn;
    [SerializeField]
    private Text _gapToPrevClubValue;
    [SerializeField]
    private Text _gapToPrevClubUnits;
    [SerializeField]
    private Image _gapToPrevClubImageOk;
    [SerializeField]
    private Image _gapToPrevClubImageWarn;
    [SerializeField]
    private BagMappingResultsShotView[] _shotInfos;
    [SerializeField]
    private BagMappingResultsShotView _averageShotInfo;
    [SerializeField]
    private Text _shotTableDistanceHeader;
    [SerializeField]
    private RectTransform _fullGraphTransform;
    [SerializeField]
    private RectTransform _graphTransform;
    [SerializeField]
    private EllipseImage _dispersionEllipse;
    [SerializeField]
    private Image _shotPoint;
    [SerializeField]
    private Image _tendencyPoint;
    [SerializeField]
    private Text _graphDistanceMarker;
    [SerializeField]
    private CoordinateAxisTextureUGUI _axisTexture;

    /// <summary>
    /// Pixels per distance unit along the graph's height; set by DrawGraphGrid and read by every
    /// later drawing step.
    /// </summary>
    private float yardsToPixelsKoef;
    private BagMappingPointSetup _pointSetup;
    private int _pointNumber;
    private int _maxPoints;
    private float _intendedGap;
    private float _gapTolerance;
    /// <summary>
    /// Distance range on the graph's vertical axis, in current distance units.
    /// </summary>
    private int _graphYLow;
    private int _graphYHigh;
    /// <summary>
    /// Grid lines sit on multiples of this value, and their spacing is never smaller.
    /// </summary>
    private const int MinStep = 5;
    /// <summary>
    /// Cloned markers and labels to destroy before the next draw.
    /// </summary>
    private readonly List<GameObject> _objectForClear = new List<GameObject>();

    public RectTransform GraphTransform
    {
        get { return _fullGraphTransform; }
    }

    public void Init(BagMappingPointSetup setup, int pointNumber, int maxPoints, bool isTotal, float intendedGap, float gapTolerance, Action viewIsDoneAction)
    {
        _pointSetup = setup;
        _pointNumber = pointNumber;
        _maxPoints = maxPoints;
        _intendedGap = intendedGap;
        _gapTolerance = gapTolerance;

        UpdateView(isTotal);

        // Called synchronously once drawing is finished.
        viewIsDoneAction();
    }

    public void Deinit()
    {
        // Releases the axis texture; call it when the view is no longer used.
        _axisTexture.CleanUp();
    }

    public void UpdateView(bool isTotal)
    {
        ClearObjects();

        var hudUnitsShort = UnitsConverter.CurrentDistanceUnitsShort;
        var hudUnits = UnitsConverter.CurrentDistanceUnitsLong;

        _pointInfoLabel.text = string.Format("CLUB {0} OF {1} : {2}", _pointNumber.ToString(), _maxPoints.ToString(), _pointSetup.ClubName);
        _clubNameLabel.text = _pointSetup.ClubName;
        _clubIcon.sprite = Resources.Load<Sprite>(@"_Textures/clubs/" + Club.GetClubHighresSpriteName(_pointSetup.ClubName));

        _avgDistanceValue.text = (isTotal ? _pointSetup.AvgTotal : _pointSetup.AvgCarry).ToString("F0");
        _avgDistanceUnits.text = hudUnits;
        _avgDistanceHeader.text = string.Format("AVG {0}:", isTotal ? "TOTAL" : "CARRY");

        // Dispersion and offline values are converted to the current distance units before
        // formatting.
        _shotDispersionValue.text = UnitsConverter.Instance.GetDistance(isTotal ? _pointSetup.TotalDispersion : _pointSetup.CarryDispersion).ToString("F0");
        _shotDispersionUnits.text = hudUnits;
        _offlineTendencyValue.text = UnitsConverter.Instance.GetDistance(_pointSetup.AvgOffline).ToString("F1");
        _offlineTendencyUnits.text = hudUnitsShort;
        // Zero offline counts as right, so exactly one arrow is shown; the shape arrows below
        // follow the same rule.
        _offlineTendencyImageLeft.gameObject.SetActive(_pointSetup.AvgOffline < 0);
        _offlineTendencyImageRight.gameObject.SetActive(_pointSetup.AvgOffline >= 0);
        _shotShapeTendencyLabel.text = _pointSetup.TendencyString;
        _shotShapeTendencyImageLeft.gameObject.SetActive(_pointSetup.AvgTendency < 0);
        _shotShapeTendencyImageRight.gameObject.SetActive(_pointSetup.AvgTendency >= 0);

        var gapToNextPoint = isTotal ? _pointSetup.GAPTotalNextPoint : _pointSetup.GAPCarryNextPoint;
        // With no neighbouring club the value reads N/A and both status images stay hidden.
        _gapToNextClubValue.text = _pointSetup.HasNextPoint ? gapToNextPoint.ToString("F1") : "N/A";
        _gapToNextClubUnits.text = _pointSetup.HasNextPoint ? hudUnitsShort : string.Empty;
        var gapToNextIsGood = IsGapOk(gapToNextPoint);
        _gapToNextClubImageOk.gameObject.SetActive(_pointSetup.HasNextPoint && gapToNextIsGood);
        _gapToNextClubImageWarn.gameObject.SetActive(_pointSetup.HasNextPoint && !gapToNextIsGood);
        var gapToPrevPoint = isTotal ? _pointSetup.GAPTotalPrevPoint : _pointSetup.GAPCarryPrevPoint;
        _gapToPrevClubValue.text = _pointSetup.HasPrevPoint ? gapToPrevPoint.ToString("F1") : "N/A";
        _gapToPrevClubUnits.text = _pointSetup.HasPrevPoint ? hudUnitsShort : string.Empty;
        var gapToPrevIsGood = IsGapOk(gapToPrevPoint);
        _gapToPrevClubImageOk.gameObject.SetActive(_pointSetup.HasPrevPoint && gapToPrevIsGood);
        _gapToPrevClubImageWarn.gameObject.SetActive(_pointSetup.HasPrevPoint && !gapToPrevIsGood);

        FillShotsTable(isTotal);

        DrawGraph(isTotal);
    }

    private void FillShotsTable(bool isTotal)
    {
        _shotTableDistanceHeader.text = isTotal ? "TOTAL" : "CARRY";

        if (_pointSetup.Shots.Count == 0)
        {
            return;
        }

        // Each shot fills the table row of the same index, so _shotInfos must have at least as
        // many rows as the point has shots.
        for (int i = 0; i < _pointSetup.Shots.Count; ++i)
        {
            var shotData = _pointSetup.Shots[i];
            var shotInfoView = _shotInfos[i];

            shotInfoView.ShotNumber.text = (i + 1).ToString();
            // Carry and roll are rounded separately and then summed, e.g. 150.4 and 10.6 become
            // 150 + 11 = 161.
            var carry = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance((float)shotData.ShotFlightData.carry));
            var roll = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance((float)shotData.ShotFlightData.roll));
            shotInfoView.Distance.text = isTotal ? (carry + roll).ToString() : carry.ToString();
            shotInfoView.Offline.text = UnitsConverter.Instance.GetDistance((float)shotData.ShotFlightData.offline).ToString("F1");
            shotInfoView.Shape.text = shotData.GetTendency();

            shotInfoView.gameObject.SetActive(true);
        }

        _averageShotInfo.Distance.text = isTotal ? _pointSetup.AvgTotal.ToString("F0") : _pointSetup.AvgCarry.ToString("F0");
        _averageShotInfo.Offline.text = UnitsConverter.Instance.GetDistance(_pointSetup.AvgOffline).ToString("F1");
        _averageShotInfo.Shape.text = _pointSetup.TendencyString;

        _averageShotInfo.gameObject.SetActive(true);
    }

    private void ClearObjects()
    {
        foreach (var obj in _objectForClear)
        {
            Destroy(obj);
        }
        _objectForClear.Clear();
        
        // All rows and the average row are hidden, so a redraw with fewer shots leaves no stale
        // rows.
        foreach (var shotInfoView in _shotInfos)
        {
            shotInfoView.gameObject.SetActive(false);
        }

        _averageShotInfo.gameObject.SetActive(false);
    }

    private bool IsGapOk(float gapValue)
    {
        float gap = UnitsConverter.Instance.GetDistance(_intendedGap);
        float tolerance = UnitsConverter.Instance.GetDistance(_gapTolerance);

        // Inclusive band around the intended gap, both converted to current units; e.g. gap 10 and
        // tolerance 3 accept 7 through 13.
        return gap + tolerance >= gapValue && gapValue >= gap - tolerance;
    }

    private void DrawGraph(bool isTotal)
    {
        // Grid goes first because it sets _graphYLow and yardsToPixelsKoef for the other steps.
        DrawGraphGrid(isTotal);
        DrawAvgPoint(isTotal);
        DrawShots(isTotal);
        DrawDispersionEllipse(isTotal);
    }

    private void DrawGraphGrid(bool isTotal)
    {
        var shortest = isTotal ? _pointSetup.ShortestShotTotal : _pointSetup.ShortestShotCarry;
        var longest = isTotal ? _pointSetup.LongestShotTotal : _pointSetup.LongestShotCarry;
        var avg = (isTotal ? _pointSetup.TotalCenterPoint : _pointSetup.CarryCenterPoint);
        var avgY = UnitsConverter.Instance.GetDistance(avg.y);

        // Range covers the farther of the shortest and longest shot from the average plus 5; e.g.
        // average 150, shortest 140 and longest 165 give delta 20, so low 130 and high 170.
        var delta1 = Mathf.Abs(avgY - shortest);
        var delta2 = Mathf.Abs(avgY - longest);
        var delta = Mathf.Max(delta1, delta2) + 5;

        // Low is clamped at 0.
        var low = Mathf.Max((int)(avgY - delta), 0);
        var high = (int)(avgY + delta);

        CorrectHighAndLowValues(ref low, ref high);

        _graphYLow = low;
        _graphYHigh = high;

        // The division relies on CorrectHighAndLowValues having made the span at least 40.
        yardsToPixelsKoef = _graphTransform.rect.height / (_graphYHigh - _graphYLow);

        var distanceShown = high - low;
        // Step is about an eighth of the span rounded to a multiple of MinStep, e.g. span 120
        // gives 15; a result of 0 falls back to MinStep.
        var step = Mathf.RoundToInt(distanceShown / 8f);
        var temp = step / (float)MinStep;
        step = Mathf.RoundToInt(temp);
        step = step * MinStep;
        if (step == 0)
        {
            step = MinStep;
        }
        var gridLines = new List<int>();
        // First grid line is the first multiple of MinStep above low, e.g. low 132 gives 135 and
        // low 135 gives 140; later lines follow every step while below high.
        var curGridLine = low / MinStep * MinStep + MinStep;
        while (curGridLine < high)
        {
            gridLines.Add(curGridLine);

            // Each label is a clone of the template, placed 10 pixels right of and 10 above its
            // line's height, which is the value minus low, times the scale.
            var label = Instantiate(_graphDistanceMarker.gameObject, _graphDistanceMarker.transform.parent);
            label.GetComponent<Text>().text = curGridLine.ToString();
            (label.transform as RectTransform).anchoredPosition = new Vector2(10, curGridLine * yardsToPixelsKoef - low * yardsToPixelsKoef + 10);
            _objectForClear.Add(label);
            label.SetActive(true);

            curGridLine += step;
        }
        _axisTexture.DrawTexture((int)_graphTransform.rect.width, (int)_graphTransform.rect.height, low, high, gridLines.ToArray(), CoordinateAxisTextureUGUI.AxisDirection.Vertical, new Color(0.95f, 0.95f, 0.95f, 1f), 2);
    }

    private void CorrectHighAndLowValues(ref int low, ref int high)
    {
        // Widens the range by 5 on each side until it spans at least 40; with low held at 0 only
        // high grows, e.g. 0 to 20 becomes 0 to 40 after four passes.
        while (high - low < 40)
        {
            high = high + 5;
            low = low - 5;
            if (low < 0)
            {
                low = 0;
            }
        }
    }

    private void DrawAvgPoint(bool isTotal)
    {
        if (_pointSetup.Shots.Count == 0)
        {
            _tendencyPoint.gameObject.SetActive(false);
            return;
        }

        var carryCenterPoint = isTotal ? _pointSetup.TotalCenterPoint : _pointSetup.CarryCenterPoint;
        // x is measured from the graph's horizontal centre and y from the low value, matching the
        // half-width and full-height bounds of IsPointInGraphArea.
        var pos = new Vector3(UnitsConverter.Instance.GetDistance(carryCenterPoint.x) * yardsToPixelsKoef, (UnitsConverter.Instance.GetDistance(carryCenterPoint.y) - _graphYLow) * yardsToPixelsKoef);
        if (!IsPointInGraphArea(pos))
        {
            _tendencyPoint.gameObject.SetActive(false);
            return;
        }

        (_tendencyPoint.transform as RectTransform).anchoredPosition = pos;
        _tendencyPoint.gameObject.SetActive(true);
    }

    private bool IsPointInGraphArea(Vector3 point)
    {
        return Mathf.Abs(point.x) <= _graphTransform.rect.width / 2 && Mathf.Abs(point.y) <= _graphTransform.rect.height;
    }

    private void DrawShots(bool isTotal)
    {
        foreach (var shot in _pointSetup.Shots)
        {
            var carryBallPosition = isTotal ? shot.TotalBallPosition : shot.CarryBallPosition;
            var pos = new Vector3(UnitsConverter.Instance.GetDistance(carryBallPosition.x) * yardsToPixelsKoef, (UnitsConverter.Instance.GetDistance(carryBallPosition.y) - _graphYLow) * yardsToPixelsKoef);
            // Shots outside the graph area get no marker.
            if (!IsPointInGraphArea(pos))
            {
                continue;
            }

            var shotPoint = Instantiate(_shotPoint.gameObject, _shotPoint.transform.parent);
            (shotPoint.transform as RectTransform).anchoredPosition = pos;
            shotPoint.SetActive(true);
            _objectForClear.Add(shotPoint);
        }
    }

    private void DrawDispersionEllipse(bool isTotal)
    {
        // The ellipse needs at least 3 shots and is hidden with fewer.
        if (_pointSetup.Shots.Count < 3)
        {
            _dispersionEllipse.gameObject.SetActive(false);
            return;
        }

        _dispersionEllipse.DrawEllipse(GetEllipseData(isTotal));
        _dispersionEllipse.gameObject.SetActive(true);
    }

    private EllipseData GetEllipseData(bool isTotal)
    {
        // Returns an empty ellipse when there are fewer than 3 shots.
        if (_pointSetup.Shots.Count < 3)
        {
            return new EllipseData(0, 0, 0, Vector2.zero);
        }

        var carryCenterPoint = isTotal ? _pointSetup.TotalCenterPoint : _pointSetup.CarryCenterPoint;
        float x0 = UnitsConverter.Instance.GetDistance(carryCenterPoint.x) * yardsToPixelsKoef;
        float y0 = UnitsConverter.Instance.GetDistance(carryCenterPoint.y) * yardsToPixelsKoef;
        Vector2 ellipseCenter = isTotal ? _pointSetup.TotalEllipseCenterPoint : _pointSetup.CarryEllipseCenterPoint;
        // Axis lengths are converted to current units and scaled to pixels.
        float ellipseA = (isTotal ? UnitsConverter.Instance.GetDistance(_pointSetup.TotalEllipseAYards) : UnitsConverter.Instance.GetDistance(_pointSetup.CarryEllipseAYards)) * yardsToPixelsKoef;
        float ellipseB = (isTotal ? UnitsConverter.Instance.GetDistance(_pointSetup.TotalEllipseBYards) : UnitsConverter.Instance.GetDistance(_pointSetup.CarryEllipseBYards)) *yardsToPixelsKoef;
        float angle = isTotal ? _pointSetup.TotalEllipseAngle : _pointSetup.CarryEllipseAngle;

        // Pivot starts at the centre point in pixels, moves down by half the graph height and by
        // the scaled ellipse-centre offset, then shifts down by low times the scale, as the
        // plotted points do.
        var pivotPosition = new Vector2(x0, y0) - new Vector2(0, _graphTransform.rect.height * 0.5f) + ellipseCenter * yardsToPixelsKoef;
        pivotPosition = new Vector2(pivotPosition.x, pivotPosition.y - _graphYLow * yardsToPixelsKoef);

        return new EllipseData(ellipseA, ellipseB, angle, pivotPosition);
    }
}
