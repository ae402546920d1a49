using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One bag-mapping session: the clubs (points) in setup order, the intended gap and tolerance, and
/// the session-wide results. Every distance handed out is in yards; callers convert for display.
/// </summary>
public class BagMappingGameData
{
    /// <summary>
    /// The gap between two clubs that follow each other by distance.
    /// </summary>
    public struct GapData
    {
        public float GapDistance { get; private set; }
        public string FirstClub { get; private set; }
        public string SecondClub { get; private set; }

        public GapData(float gapDistance, string firstClub, string secondClub)
        {
            GapDistance = gapDistance;
            FirstClub = firstClub;
            SecondClub = secondClub;
        }
    }

    private IList<BagMappingPointSetup> _points;
    private bool _isTotalSelected;

    public event Action OnIsTotalChanged;

    /// <summary>
    /// The list is stored by reference, so changes the caller makes to it are seen here.
    /// </summary>
    public BagMappingGameData(List<BagMappingPointSetup> points, float intendedGap, float gapTolerance, DateTime startTime)
    {
        _points = points;
        IntendedGap = intendedGap;
        GapTolerance = gapTolerance;
        GameStartTime = startTime;
    }

    public DateTime GameStartTime { get; private set; }

    /// <summary>
    /// Clubs in the order they are played.
    /// </summary>
    public IList<BagMappingPointSetup> Points => _points;

    /// <summary>
    /// Yards.
    /// </summary>
    public float IntendedGap { get; private set; }

    /// <summary>
    /// Yards, on either side of the intended gap.
    /// </summary>
    public float GapTolerance { get; private set; }

    /// <summary>
    /// Whether results show total distance (carry plus roll) rather than carry.
    /// </summary>
    public bool IsTotalSelected
    {
        get { return _isTotalSelected; }
        set
        {
            if (_isTotalSelected == value)
            {
                return;
            }

            _isTotalSelected = value;

            if (OnIsTotalChanged != null)
            {
                OnIsTotalChanged();
            }
        }
    }

    /// <summary>
    /// Clubs from the shortest average distance to the longest, carry or total as selected. Each
    /// read recalculates the points and their gaps to the neighbours in this order, so a shot added
    /// or removed since is taken into account.
    /// </summary>
    public IList<BagMappingPointSetup> SortedPoints => GetSortedPoints(IsTotalSelected);

    /// <summary>
    /// Mean carry gap between neighbouring clubs, in yards.
    /// </summary>
    public float AvgCarryGAP => GetAvgGap(false);

    /// <summary>
    /// Mean total gap between neighbouring clubs, in yards.
    /// </summary>
    public float AvgTotalGAP => GetAvgGap(true);

    /// <summary>
    /// Mean width of the clubs' carry dispersion ellipses, in yards.
    /// </summary>
    public float AvgCarryDispersion
    {
        get
        {
            var points = GetPointsWithShots();
            points.ForEach(point => point.Calculate());
            return points.Sum(point => point.CarryDispersion) / points.Count;
        }
    }

    /// <summary>
    /// Mean width of the clubs' total dispersion ellipses, in yards.
    /// </summary>
    public float AvgTotalDispersion
    {
        get
        {
            var points = GetPointsWithShots();
            points.ForEach(point => point.Calculate());
            return points.Sum(point => point.TotalDispersion) / points.Count;
        }
    }

    /// <summary>
    /// The smallest gap between neighbouring clubs, carry or total as selected.
    /// </summary>
    public GapData ClosestGap
    {
        get
        {
            var gaps = GetGaps(IsTotalSelected);
            return gaps.Count == 0 ? new GapData() : gaps.OrderBy(gap => gap.GapDistance).First();
        }
    }

    /// <summary>
    /// The largest gap between neighbouring clubs, carry or total as selected.
    /// </summary>
    public GapData FarthestGap
    {
        get
        {
            var gaps = GetGaps(IsTotalSelected);
            return gaps.Count == 0 ? new GapData() : gaps.OrderByDescending(gap => gap.GapDistance).First();
        }
    }

    /// <summary>
    /// Mean offline of the clubs, in yards; positive is right.
    /// </summary>
    public float AvgOffline
    {
        get
        {
            var points = GetPointsWithShots();
            return points.Sum(point => point.AvgOffline) / points.Count;
        }
    }

    /// <summary>
    /// PUSH, PULL or CENTER for the mean side angle of the clubs.
    /// </summary>
    public string AvgSideAngleString
    {
        get
        {
            var points = GetPointsWithShots();
            var avgSideAngle = points.Sum(point => point.AvgSideAngle) / points.Count;
            return BagMappingPointSetup.GetSideAngleString(avgSideAngle, IsLefty(points));
        }
    }

    /// <summary>
    /// FADE, DRAW or CENTER for the mean side spin of the clubs.
    /// </summary>
    public string AvgTendencyString
    {
        get
        {
            var points = GetPointsWithShots();
            var avgSideSpin = points.Sum(point => point.AvgTendency) / points.Count;
            return BagMappingPointSetup.GetTendency(avgSideSpin, IsLefty(points));
        }
    }

    /// <summary>
    /// The first setup takes the list; later ones only rename the clubs by index and keep their
    /// shots, so pointSetups must have at least as many entries as the current points.
    /// </summary>
    public void UpdateSetup(List<BagMappingPointSetup> pointSetups)
    {
        if (_points == null)
        {
            _points = pointSetups;
        }
        else
        {
            for (int i = 0; i < _points.Count; i++)
            {
                _points[i].ClubName = pointSetups[i].ClubName;
            }
        }
    }

    /// <summary>
    /// Clears every club's shots and restarts the session clock.
    /// </summary>
    public void Reset()
    {
        foreach (var point in _points)
        {
            point.Reset();
        }

        GameStartTime = DateTime.Now.ToLocalTime();
    }

    /// <summary>
    /// Every point is calculated before the sort, which reads their averages. Next gaps run in
    /// order, so each previous gap copies a value already set.
    /// </summary>
    private IList<BagMappingPointSetup> GetSortedPoints(bool isTotal)
    {
        foreach (var point in _points)
        {
            point.Calculate();
        }

        var sortedPoints = _points.OrderBy(point => isTotal ? point.AvgTotal : point.AvgCarry).ToList();

        for (int i = 0; i < sortedPoints.Count; i++)
        {
            sortedPoints[i].CalculateNextPointGAPValues(i < sortedPoints.Count - 1 ? sortedPoints[i + 1] : null);
            sortedPoints[i].SetPrevPointGapValues(i > 0 ? sortedPoints[i - 1] : null);
        }

        return sortedPoints;
    }

    /// <summary>
    /// The points' gaps are in the display unit, so each is turned back into yards.
    /// </summary>
    private List<GapData> GetGaps(bool isTotal)
    {
        var sortedPoints = GetSortedPoints(isTotal);
        var gaps = new List<GapData>();
        for (int i = 0; i < sortedPoints.Count - 1; i++)
        {
            var gap = isTotal ? sortedPoints[i].GAPTotalNextPoint : sortedPoints[i].GAPCarryNextPoint;
            gaps.Add(new GapData(UnitsConverter.Instance.ConvertToYards(gap), sortedPoints[i].ClubName, sortedPoints[i + 1].ClubName));
        }

        return gaps;
    }

    private float GetAvgGap(bool isTotal)
    {
        var gaps = GetGaps(isTotal);
        return gaps.Count == 0 ? 0 : gaps.Average(gap => gap.GapDistance);
    }

    private List<BagMappingPointSetup> GetPointsWithShots()
    {
        return _points.Where(point => point.Shots.Count > 0).ToList();
    }

    /// <summary>
    /// Handedness of the first shot, as each club takes it for its own tendency.
    /// </summary>
    private static bool IsLefty(List<BagMappingPointSetup> points)
    {
        return points.Count > 0 && points[0].Shots[0].ShotFlightData.isLefty;
    }
}
