/*
 * Shows the combined skill assessment summary over all targets: a table row per target plus an
 * average row, header labels, and one graph that stacks every target along a vertical distance
 * axis. Init accepts new game data only when it differs from what is shown, fixes the
 * yard-to-pixel coefficient from the graph height and MaxDistance, and calls UpdateView.
 * UpdateView clears earlier clones and ellipses, has the game data compute its averages, then
 * builds for each target an ellipse description, a green marker with tendency point and connecting
 * line, and a table row. Deinit drops the data so the next Init redraws even for equal data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

public class SAPerformanceOverview : MonoBehaviour
{
    [SerializeField]
    private Text _accuracyLabel;
    [SerializeField]
    private Text _dispersionLabel;
    [SerializeField]
    private Text _dispersionUnits;
    [SerializeField]
    private Text _tendencyLabel;
    [SerializeField]
    private Text _handicapLabel;
    [SerializeField]
    private SAFinalScreenTargetTableRow[] _shotInfos;
    [SerializeField]
    private SAFinalScreenTargetTableRow _averageShotInfo;
    [SerializeField]
    private RectTransform _graphTransform;
    [SerializeField]
    private RectTransform _fullGraphTransform;
    [SerializeField]
    private EllipseImage _dispersionEllipse;
    [SerializeField]
    private Image _greenTarget;
    [SerializeField]
    private Image _tendencyPoint, _tendencyConnectLine;

    /// <summary>
    /// Yards that fill the graph height; a graph 700 pixels high gives 2 pixels per yard.
    /// </summary>
    private const int MaxDistance = 350;
    private float yardsToPixelsCoef;
    private SAGameData _gameData;
    /// <summary>
    /// Every clone spawned for the graph (greens, tendency points, connecting lines); ClearView
    /// destroys them.
    /// </summary>
    private readonly List<GameObject> _objectsForClear = new List<GameObject>();

    public RectTransform GraphTransform {
        get {
            return _fullGraphTransform;
        }
    }

    public void Init(SAGameData gameData)
    {
        // Null targets or data equal to what is shown leave the current view as it is; call Deinit
        // first to force a redraw.
        if (gameData.Targets == null || gameData.Equals(_gameData))
        {
            return;
        }
        // The coefficient is set only here, so a later change in graph height takes effect on the
        // next accepted Init.
        yardsToPixelsCoef = _graphTransform.rect.height / MaxDistance;
        _gameData = gameData;
        UpdateView();
    }

    public void Deinit()
    {
        _gameData = null;
    }

    private void UpdateView()
    {
        ClearView();
        // Empty state blanks the header labels; ClearView already hid the rows, the average row
        // and the ellipses.
        if (_gameData.Targets == null || _gameData.Targets.Count == 0)
        {
            _accuracyLabel.text = string.Empty;
            _dispersionLabel.text = string.Empty;
            _tendencyLabel.text = string.Empty;
            _handicapLabel.text = string.Empty;
            return;
        }
        // The averages read below come from the game data after this call, so it must run before
        // them.
        _gameData.CalculatePerformance();
        var ellipseDatas = new List<EllipseData>();
        // Index i selects both the table row and the target number, so _shotInfos needs a row for
        // every target.
        for (int i = 0; i < _gameData.Targets.Count; i++)
        {
            ellipseDatas.Add(GetEllipseData(_gameData.Targets[i]));
            CreateTargetGraph(i, _gameData.Targets[i]);
            UpdateTableRow(i, _gameData.Targets[i]);
        }
        // All ellipses are drawn in one call after the loop, in target order.
        DrawDispersionEllipses(ellipseDatas.ToArray());
        UpdateAvgTableRow(_gameData);

        _accuracyLabel.text = Mathf.RoundToInt(_gameData.AvgAccuracy * 100).ToString();
        _dispersionLabel.text = UnitsConverter.Instance.GetDistance(_gameData.AvgDispersion).ToString("F1");
        _dispersionUnits.text = UnitsConverter.CurrentDistanceUnitsShort;
        _handicapLabel.text = SkillAssessmentTargetSetup.GetHandicapString(_gameData.AvgHandicap);

        _tendencyLabel.text = SkillAssessmentTargetSetup.GetTendency(_gameData.AvgLeftRight, _gameData.AvgShortLong);
    }

    private void UpdateTableRow(int index, SkillAssessmentTargetSetup targetSetup)
    {
        var row = _shotInfos[index];
        row.TargetNumber.text = (index + 1).ToString();
        row.TargetDistance.text = UnitsConverter.Instance.GetDistance(targetSetup.Distance).ToString("F1");
        row.DistanceToPin.text = !UnitsConverter.Instance.IsMetricsEnabled
            ? ConvertYardsToFeet(targetSetup.AvgDistanceToPin).ToString("F1")
            : UnitsConverter.Instance.GetDistance(targetSetup.AvgDistanceToPin).ToString("F1");
        // Accuracy fraction shown as a rounded percentage: 0.5 gives "50%".
        row.GreenAccuracy.text = $"{Mathf.RoundToInt(targetSetup.GreenAccuracy * 100)}%";
        row.ShotDispersion.text = UnitsConverter.Instance.GetDistance(targetSetup.Dispersion).ToString("F1");
        row.SetDynamicHandicap(SkillAssessmentTargetSetup.GetHandicapString(targetSetup.AvgHandicapValue));
        var sigLeftRight = targetSetup.AvgLeftRight > 0 ? "+" : string.Empty;
        var sigLongShort = targetSetup.AvgShortLong > 0 ? "+" : string.Empty;
        row.LeftRight.text = $"{sigLeftRight}{UnitsConverter.Instance.GetDistance(targetSetup.AvgLeftRight):F1}";
        row.LongShort.text = $"{sigLongShort}{UnitsConverter.Instance.GetDistance(targetSetup.AvgShortLong):F1}";
        row.gameObject.SetActive(true);
    }

    private void ClearView()
    {
        foreach (var gameObject in _objectsForClear)
        {
            Destroy(gameObject);
        }
        _objectsForClear.Clear();
        foreach (var info in _shotInfos)
        {
            info.gameObject.SetActive(false);
        }
        _averageShotInfo.gameObject.SetActive(false);
        _dispersionEllipse.Clear();
    }

    private void UpdateAvgTableRow(SAGameData gameData)
    {
        _averageShotInfo.TargetDistance.text = UnitsConverter.Instance.GetDistance(gameData.AvgTargetDistance).ToString("F1");
        _averageShotInfo.DistanceToPin.text = !UnitsConverter.Instance.IsMetricsEnabled
            ? ConvertYardsToFeet(gameData.AvgDistanceToPin).ToString("F1")
            : UnitsConverter.Instance.GetDistance(gameData.AvgDistanceToPin).ToString("F1");
        _averageShotInfo.GreenAccuracy.text = $"{Mathf.RoundToInt(gameData.AvgAccuracy * 100)}%";
        _averageShotInfo.ShotDispersion.text = UnitsConverter.Instance.GetDistance(gameData.AvgDispersion).ToString("F1");
        _averageShotInfo.DynamicHandicap.text = SkillAssessmentTargetSetup.GetHandicapString(gameData.AvgHandicap);
        var sigLeftRight = gameData.AvgLeftRight > 0 ? "+" : string.Empty;
        var sigLongShort = gameData.AvgShortLong > 0 ? "+" : string.Empty;
        _averageShotInfo.LeftRight.text = $"{sigLeftRight}{UnitsConverter.Instance.GetDistance(gameData.AvgLeftRight):F1}";
        _averageShotInfo.LongShort.text = $"{sigLongShort}{UnitsConverter.Instance.GetDistance(gameData.AvgShortLong):F1}";
        _averageShotInfo.gameObject.SetActive(true);
    }

    private void CreateTargetGraph(int targetIndex, SkillAssessmentTargetSetup targetSetup)
    {
        // The distance is converted to display units and rounded, and that number sets both the
        // green's height and the tendency point's base.
        CreateTargetGreen(targetIndex + 1, Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(targetSetup.Distance))); //target distance
        CreateTendencyPoint(Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(targetSetup.Distance)), targetSetup.AvgLeftRight, targetSetup.AvgShortLong);
    }

    private void CreateTargetGreen(int targetNumber, int targetDistance)
    {
        var targetObj = Instantiate(_greenTarget.gameObject, _greenTarget.transform.parent);
        // The green template is expected to carry the target-number Text as its first child.
        var targetNumberText = targetObj.transform.GetChild(0).GetComponent<Text>();
        targetNumberText.text = targetNumber.ToString();
        (targetObj.transform as RectTransform).anchoredPosition = new Vector2(0, targetDistance * yardsToPixelsCoef);
        targetObj.GetComponent<Image>().rectTransform.sizeDelta = new Vector2(30 * yardsToPixelsCoef, 30 * yardsToPixelsCoef);
        targetObj.SetActive(true);
        _objectsForClear.Add(targetObj);
    }

    private void CreateTendencyPoint(int targetDistance, float leftRight, float longShort)
    {
        //point
        var tendencyPoint = Instantiate(_tendencyPoint.gameObject, _tendencyPoint.transform.parent);
        (tendencyPoint.transform as RectTransform).anchoredPosition =
            new Vector2(leftRight * yardsToPixelsCoef, (targetDistance + longShort) * yardsToPixelsCoef);
        // The point sits at x = leftRight × coefficient and y = (distance + longShort) ×
        // coefficient, e.g. (5, 10) at distance 150 with coefficient 2 gives (10, 320).
        tendencyPoint.SetActive(true);
        //connecting line
        var connectLine = Instantiate(_tendencyConnectLine.gameObject, _tendencyConnectLine.transform.parent);
        Image lineImage = connectLine.GetComponent<Image>();
        Vector3 targetPosition = new Vector3(0, targetDistance * yardsToPixelsCoef);
        // The line runs from the green to the point: rotated to the vector's angle, as long as the
        // gap, 2 pixels thick and centred at the midpoint; green (0, 300) and point (10, 320) give
        // length ≈ 22.4 and centre (5, 310).
        Vector3 vector = tendencyPoint.transform.localPosition - targetPosition;
        float angle = EllipseImage.CalculateAngle(vector);
        lineImage.rectTransform.localRotation = Quaternion.Euler(0, 0, angle);
        lineImage.rectTransform.sizeDelta = new Vector2(Vector3.Distance(tendencyPoint.transform.localPosition, targetPosition), 2);
        lineImage.transform.localPosition = targetPosition + vector * 0.5f;
        lineImage.gameObject.SetActive(true);

        _objectsForClear.Add(tendencyPoint);
        _objectsForClear.Add(lineImage.gameObject);
    }

    private EllipseData GetEllipseData(SkillAssessmentTargetSetup target)
    {
        // Targets with fewer than three shots still add a zero-size ellipse so the list stays one
        // entry per target.
        if (target.Shots.Count < 3)
        {
            return new EllipseData(0, 0, 0, Vector2.zero);
        }
        // The target's height is shifted from the bottom-based axis to the graph's centre, then
        // the ellipse offset is added: 700-pixel graph, coefficient 2, distance 150 gives 300 −
        // 350 = −50 before the offset.
        var centerPoint = new Vector2(0,
                              Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(target.Distance)) *
                              yardsToPixelsCoef) //target point
                          - new Vector2(0, _graphTransform.rect.height * 0.5f) //graph zero point
                          + target.EllipseCenterPoint * yardsToPixelsCoef;
        var ellipseData = new EllipseData(target.EllipseAYards * yardsToPixelsCoef, target.EllipseBYards * yardsToPixelsCoef, target.EllipseAngle, centerPoint);
        ellipseData.SetEliipseColor(new Color(38f / 255, 125f / 255, 250f / 255, 80 / 255f));
        return ellipseData;
    }

    private void DrawDispersionEllipses(EllipseData[] ellipseDatas)
    {
        // Moving the ellipse image last puts it above the greens and tendency markers drawn in the
        // same parent.
        _dispersionEllipse.transform.SetAsLastSibling();
        _dispersionEllipse.DrawEllipses(ellipseDatas);
        _dispersionEllipse.gameObject.SetActive(true);
    }

    private float GetAvgDistanceToPin(ReadOnlyCollection<SkillAssessmentShotData> shots)
    {
        // An empty list returns 0 rather than dividing by zero.
        if (shots.Count == 0)
        {
            return 0;
        }

        float summ = 0;
        foreach (var shot in shots)
        {
            summ += shot.DistanceToPin;
        }

        return summ / shots.Count;
    }

	private float ConvertYardsToFeet(float yards)
	{
		// Three feet per yard: 2.5 yards gives 7.5.
		return yards * 3;
	}
}
