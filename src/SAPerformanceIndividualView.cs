/*
 * Shows one target's skill assessment results: header labels, a per-shot table with an average
 * row, and a graph of shot positions around the green. Init stores the setup and target number,
 * and both Init and OnEnable rebuild the whole view through UpdateView. UpdateView first destroys
 * the shot markers it spawned before and hides the table rows, then fills the labels and table and
 * draws the graph. Drawing converts yard offsets to pixels with a coefficient that DrawGraph sets
 * from the graph height, so every draw helper runs after it. Grid lines are created once and kept
 * across refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SAPerformanceIndividualView : MonoBehaviour
{
    [SerializeField]
	private Text _targetInfoLabel;
    [SerializeField]
    private Text _graphDistanceLabel;
    [SerializeField]
    private Text _greenAccuracyLabel;
    [SerializeField]
    private Text _shotDispersionLabel;
    [SerializeField]
    private Text _shotDispersionUnits;
    [SerializeField]
    private Text _tendencyLabel;
    [SerializeField]
    private Text _handicapLabel;
    [SerializeField]
    private SAPerformanceShotView[] _shotInfos;
    [SerializeField]
    private SAPerformanceShotView _averageShotInfo;
	[SerializeField]
    private RectTransform _graphTransform;
    [SerializeField]
    private EllipseImage _dispersionEllipse;
	[SerializeField]
	private Image _greenTarget;
    [SerializeField]
    private Image _shotPoint;
    [SerializeField]
    private Image _tendencyPoint;
    [SerializeField]
    private GameObject _vGridLinePrefab;
    [SerializeField]
    private GameObject _hGridLinePrefab;

	/// <summary>
	/// Yards mapped onto the graph height; a graph 300 pixels high gives yardsToPixelsCoef = 300 /
	/// 100 = 3 pixels per yard.
	/// </summary>
	private const int FieldWidth = 100;
	private float yardsToPixelsCoef;
    private SkillAssessmentTargetSetup _targetSetup;
    private int _targetNumber;
    /// <summary>
    /// Shot markers cloned by DrawShots; ClearObjects destroys and forgets them on every refresh.
    /// Grid lines are never added here, so they survive refreshes.
    /// </summary>
    private List<GameObject> _objectForClear = new List<GameObject>();
	/// <summary>
	/// Of these, only _centerPoint is assigned in this class, to zero in DrawGraph, so shot and
	/// tendency positions come out as their raw offsets times the coefficient.
	/// </summary>
	private Vector2 _leftShortPoint, _rightLongPoint, _centerPoint;
	/// <summary>
	/// Set once the grid exists so later refreshes don't stack duplicate lines; the grid keeps the
	/// spacing from the coefficient of that first draw.
	/// </summary>
	private bool _gridAlreadyDrawn;

	public RectTransform GraphTransform {
		get {
			return _graphTransform;
		}
	}

    /// <summary>
    /// Before any Init the setup is null, so enabling the view shows the empty state instead of
    /// throwing.
    /// </summary>
    private void OnEnable()
    {
        UpdateView();
    }

    public void Init(SkillAssessmentTargetSetup setup, int targetNumber)
    {
        _targetSetup = setup;
        _targetNumber = targetNumber;
        UpdateView();
    }

    private void UpdateView()
    {
        ClearObjects();

        // Empty state: labels blanked and graph pieces hidden; shot markers and table rows were
        // already cleared above.
        if (_targetSetup == null)
        {
            _graphDistanceLabel.text = string.Empty;
            _targetInfoLabel.text = string.Empty;
            _greenAccuracyLabel.text = string.Empty;
            _shotDispersionLabel.text = string.Empty;
            _tendencyLabel.text = string.Empty;
            _handicapLabel.text = string.Empty;
            _greenTarget.gameObject.SetActive(false);
            _averageShotInfo.gameObject.SetActive(false);
            _dispersionEllipse.gameObject.SetActive(false);
            _tendencyPoint.gameObject.SetActive(false);
            return;
        }

        // The target distance is converted to the current units and rounded, e.g. 150.4 becomes
        // "150" followed by the long unit name.
        _graphDistanceLabel.text = string.Format("{0} {1}", Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(_targetSetup.Distance)),
            UnitsConverter.CurrentDistanceUnitsLong);

		var targetSetup = _targetSetup;
        _targetInfoLabel.text = string.Format(
            "TARGET {0}: {1} {2} / CLUB: {3}",
            _targetNumber, Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(targetSetup.Distance)), 
            UnitsConverter.CurrentDistanceUnitsShort,
            targetSetup.ClubName
        );
        // GreenAccuracy is a fraction shown as a whole percentage without a sign: 0.756 becomes
        // "76".
        _greenAccuracyLabel.text = string.Format("{0}", Mathf.RoundToInt(targetSetup.GreenAccuracy * 100));
        if (targetSetup.Shots.Count == 0)
        {
            _tendencyLabel.text = string.Empty;
        }
        else
        {
            _tendencyLabel.text = targetSetup.TendencyString;
        }

        _handicapLabel.text = SkillAssessmentTargetSetup.GetHandicapString(targetSetup.AvgHandicapValue);

        // The table is filled before the graph, and the dispersion label after it; DrawGraph
        // recomputes the coefficient from the current graph height on each refresh.
        FillShotsTable();
        DrawGraph();
        _shotDispersionLabel.text = string.Format("{0:F1}", UnitsConverter.Instance.GetDistance(targetSetup.Dispersion));
        _shotDispersionUnits.text = UnitsConverter.CurrentDistanceUnitsShort;
    }

    /// <summary>
    /// Fills one row per shot by index, so _shotInfos needs at least as many rows as there are
    /// shots or the indexing throws. With no shots the average row stays hidden from ClearObjects.
    /// </summary>
    private void FillShotsTable()
    {
        if (_targetSetup.Shots.Count == 0)
        {
            return;
        }

        for (int i = 0; i < _targetSetup.Shots.Count; i++)
        {
            FillShotItem(_shotInfos[i], _targetSetup.Shots[i], i);
        }

        // A plus sign is added only for positive values; negatives keep the minus from formatting
        // and zero gets none, so 2.34 shows "+2.3", -1 shows "-1.0", 0 shows "0.0".
        var sigLeftRight = _targetSetup.AvgLeftRight > 0 ? "+" : string.Empty;
        var sigLongShort = _targetSetup.AvgShortLong > 0 ? "+" : string.Empty;
        // Without metric units the distance to pin is shown in feet (yards × 3) instead of going
        // through the converter: 4.2 yards shows "12.6".
        _averageShotInfo.DistanceToPin.text = !UnitsConverter.Instance.IsMetricsEnabled
            ? ConvertYardsToFeet(_targetSetup.AvgDistanceToPin).ToString("F1")
            : UnitsConverter.Instance.GetDistance(_targetSetup.AvgDistanceToPin).ToString("F1");
        _averageShotInfo.LeftRight.text = $"{sigLeftRight}{UnitsConverter.Instance.GetDistance(_targetSetup.AvgLeftRight):F1}";
        _averageShotInfo.LongShort.text = $"{sigLongShort}{UnitsConverter.Instance.GetDistance(_targetSetup.AvgShortLong):F1}";
        _averageShotInfo.Hit.text = _targetSetup.Hits.ToString();
        _averageShotInfo.Miss.text = _targetSetup.Misses.ToString();
        if (_averageShotInfo.DynamicHandicap != null)
        {
            _averageShotInfo.DynamicHandicap.text = SkillAssessmentTargetSetup.GetHandicapString(_targetSetup.AvgHandicapValue);
        }
        _averageShotInfo.gameObject.SetActive(true);
    }

    private void FillShotItem(SAPerformanceShotView shotView, SkillAssessmentShotData shotData, int i)
    {
        var sigLeftRight = shotData.LeftRightDistance > 0 ? "+" : string.Empty;
        var sigLongShort = shotData.ShortLongDistance > 0 ? "+" : string.Empty;
        shotView.ShotNumber.text = (i + 1).ToString();
        shotView.DistanceToPin.text = !UnitsConverter.Instance.IsMetricsEnabled
            ? ConvertYardsToFeet(shotData.DistanceToPin).ToString("F1")
            : UnitsConverter.Instance.GetDistance(shotData.DistanceToPin).ToString("F1");
        shotView.LeftRight.text = $"{sigLeftRight}{UnitsConverter.Instance.GetDistance(shotData.LeftRightDistance):F1}";
        shotView.LongShort.text = $"{sigLongShort}{UnitsConverter.Instance.GetDistance(shotData.ShortLongDistance):F1}";
        // Each shot row marks exactly one of the Hit and Miss columns with 1.
        shotView.Hit.text = shotData.IsHit ? "1" : "0";
        shotView.Miss.text = shotData.IsHit ? "0" : "1";
        // Rows without a handicap field are skipped so their layout can omit that column.
        if (shotView.DynamicHandicap != null)
        {
            shotView.SetDynamicHandicap(SkillAssessmentTargetSetup.GetHandicapString(shotData.DynamicHandicap));
        }
        shotView.gameObject.SetActive(true);   
    }

    private void ClearObjects()
    {
        // Destroy takes effect at frame end, but the list is emptied now so the next draw starts
        // fresh.
        foreach (var gameObject in _objectForClear)
        {
            Destroy(gameObject);
        }
        _objectForClear.Clear();

        foreach (var shotInfo in _shotInfos)
        {
            shotInfo.gameObject.SetActive(false);
        }
		_averageShotInfo.gameObject.SetActive(false);
    }

    private void DrawGraph()
    {
		// Recomputed on every draw so scaling follows the graph's current height.
		yardsToPixelsCoef = _graphTransform.rect.height / FieldWidth;
		_centerPoint = Vector2.zero;
		DrawGraphGrid();
        DrawGreenTarget();
        DrawTendencyPoint();
        DrawShots();
        DrawDispersionEllipse();
    }

    private void DrawGraphGrid()
    {
        if(_gridAlreadyDrawn)
        {
            return;
        }
        // Three lines each side of the centre, 15 yards apart; with a coefficient of 3 the
        // vertical lines sit at ±45, ±90 and ±135 pixels, and the horizontal ones likewise.
        for (int i = 1; i <= 3; i++)
        {
            var vGridLine = Instantiate(_vGridLinePrefab, _vGridLinePrefab.transform.parent);
            vGridLine.SetActive(true);
            vGridLine.transform.localPosition = new Vector3(-15 * yardsToPixelsCoef * i, 0);
            var vGridLine2 = Instantiate(_vGridLinePrefab, _vGridLinePrefab.transform.parent);
            vGridLine2.SetActive(true);
            vGridLine2.transform.localPosition = new Vector3(15 * yardsToPixelsCoef * i, 0);
        }
        for (int i = 1; i <= 3; i++)
        {
            var hGridLine = Instantiate(_hGridLinePrefab, _hGridLinePrefab.transform.parent);
            hGridLine.SetActive(true);
            hGridLine.transform.localPosition = new Vector3(0, 15 * yardsToPixelsCoef * i);
            var hGridLine2 = Instantiate(_hGridLinePrefab, _hGridLinePrefab.transform.parent);
            hGridLine2.SetActive(true);
            hGridLine2.transform.localPosition = new Vector3(0, -15 * yardsToPixelsCoef * i);
        }
		_gridAlreadyDrawn = true;
    }

	private void DrawGreenTarget()
	{
		// The green sits at the negated centre offset, which stays at the graph origin while
		// _centerPoint is zero.
		_greenTarget.transform.localPosition = new Vector3(-_centerPoint.x * yardsToPixelsCoef, -_centerPoint.y * yardsToPixelsCoef);
		// A 30-yard green enlarged by 10%: with a coefficient of 3 it is 99 × 99 pixels.
		_greenTarget.rectTransform.sizeDelta = new Vector2(30 * yardsToPixelsCoef * 1.1f, 30 * yardsToPixelsCoef * 1.1f);
		_greenTarget.gameObject.SetActive(true);
	}

    private void DrawTendencyPoint()
    {
        if (_targetSetup.Shots.Count == 0)
        {
            _tendencyPoint.gameObject.SetActive(false);
            return;
        }

        // The average left/right and short/long offsets become x and y; if the point falls outside
        // the graph the marker is hidden instead of clamped.
        var avgPoint = new Vector3((_targetSetup.AvgLeftRight - _centerPoint.x) * yardsToPixelsCoef,
            (_targetSetup.AvgShortLong - _centerPoint.y) * yardsToPixelsCoef);

        if (!IsPointInGraphArea(avgPoint))
        {
            _tendencyPoint.gameObject.SetActive(false);
            return;
        }

        _tendencyPoint.transform.localPosition = avgPoint;
        _tendencyPoint.gameObject.SetActive(true);
    }

    private void DrawShots()
    {
        foreach (var shot in _targetSetup.Shots)
        {
            var shotPoint = new Vector3((shot.LeftRightDistance - _centerPoint.x) * yardsToPixelsCoef,
                (shot.ShortLongDistance - _centerPoint.y) * yardsToPixelsCoef);
            // Shots outside the graph get no marker but still appear in the table and averages.
            if (!IsPointInGraphArea(shotPoint))
            {
                continue;
            }

            var shotElement = Instantiate(_shotPoint.gameObject, _shotPoint.transform.parent);
            shotElement.transform.localPosition = shotPoint;
            shotElement.SetActive(true);
            // Hits are recoloured orange; misses keep the template's colour.
            if (shot.IsHit)
            {
                shotElement.GetComponent<Image>().color = new Color(1f, 0.6431373f, 0f, 1);
            }
            _objectForClear.Add(shotElement);
        }
    }

    /// <summary>
    /// Points are relative to the graph centre and the edges count as inside: a 200 × 300 graph
    /// accepts x within ±100 and y within ±150.
    /// </summary>
    private bool IsPointInGraphArea(Vector3 point)
    {
        //horizontal check //vertical check       
        return Mathf.Abs(point.x) <= (_graphTransform.rect.width / 2) && Mathf.Abs(point.y) <= (_graphTransform.rect.height / 2);
    }

    private void DrawDispersionEllipse()
    {
        // Fewer than three shots give no ellipse, so it is hidden.
        if (_targetSetup.Shots.Count < 3)
        {
            _dispersionEllipse.gameObject.SetActive(false);
            return;
        }
        // Both axes and the centre are scaled from yards to pixels; the angle is passed through
        // unchanged.
        var ellipseData = new EllipseData(_targetSetup.EllipseAYards * yardsToPixelsCoef,
            _targetSetup.EllipseBYards * yardsToPixelsCoef, 
            _targetSetup.EllipseAngle, 
            _targetSetup.EllipseCenterPoint * yardsToPixelsCoef);
        ellipseData.SetEliipseColor(new Color(38f / 255, 125f / 255, 250f / 255, 80f / 255));
        _dispersionEllipse.DrawEllipse(ellipseData);
        _dispersionEllipse.gameObject.SetActive(true);
    }

	private float ConvertYardsToFeet(float yards)
	{
		return yards * 3;
	}
}
