using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// One skill-assessment target: its distance and club, the size of its green circle and the shots
/// hit at it. Every figure is in yards and is worked out on first read, then kept until the shots
/// change.
/// </summary>
public class SkillAssessmentTargetSetup
{
    /// <summary>
    /// A shot that ends this far from the pin, in percent of the target distance, rates scratch
    /// (handicap 0); every percent more adds one stroke and every percent less gives a plus
    /// handicap. For example 8 yards from the pin at a 100-yard target rates 3.
    /// </summary>
    private const float ScratchDistancePercent = 5f;
    /// <summary>
    /// The highest handicap index.
    /// </summary>
    private const float MaxHandicap = 54f;

    private readonly List<SkillAssessmentShotData> _shots = new List<SkillAssessmentShotData>();

    private bool _isCalculated;
    private float _avgDistanceToPin;
    private float _avgLeftRight;
    private float _avgShortLong;
    private float _avgOffline;
    private float _avgHandicapValue;
    private float _greenAccuracy;
    private float _farthestDistance;
    private float _ellipseAYards;
    private float _ellipseBYards;
    private float _ellipseAngle;
    private Vector2 _ellipseCenterPoint;
    private int _farthestShotIndex1;
    private int _farthestShotIndex2;
    private int _hits;
    private int _misses;
    private string _tendencyString = string.Empty;

    /// <summary>
    /// Distance from the tee to the pin, in yards.
    /// </summary>
    public float Distance { get; set; }

    public string ClubName { get; set; }

    /// <summary>
    /// Diameter of the target green, in yards.
    /// </summary>
    public int CircleSize { get; set; }

    /// <summary>
    /// A read-only view over the live list, so later AddShot calls show through it.
    /// </summary>
    public ReadOnlyCollection<SkillAssessmentShotData> Shots => _shots.AsReadOnly();

    public bool IsCalculated => _isCalculated;

    public float AvgDistanceToPin
    {
        get
        {
            CheckCalculated();
            return _avgDistanceToPin;
        }
    }

    public float AvgLeftRight
    {
        get
        {
            CheckCalculated();
            return _avgLeftRight;
        }
    }

    public float AvgShortLong
    {
        get
        {
            CheckCalculated();
            return _avgShortLong;
        }
    }

    /// <summary>
    /// Mean offline of the launch monitor's flights; shots without flight data are left out.
    /// </summary>
    public float AvgOffline
    {
        get
        {
            CheckCalculated();
            return _avgOffline;
        }
    }

    /// <summary>
    /// Share of the shots that ended on the green, 0..1.
    /// </summary>
    public float GreenAccuracy
    {
        get
        {
            CheckCalculated();
            return _greenAccuracy;
        }
    }

    /// <summary>
    /// Width of the dispersion ellipse, twice the larger semi-axis; with two shots it is the
    /// distance between them.
    /// </summary>
    public float Dispersion
    {
        get
        {
            CheckCalculated();
            return Mathf.Max(_farthestDistance, _ellipseBYards * 2);
        }
    }

    public float AvgHandicapValue
    {
        get
        {
            CheckCalculated();
            return _avgHandicapValue;
        }
    }

    public int Hits
    {
        get
        {
            CheckCalculated();
            return _hits;
        }
    }

    public int Misses
    {
        get
        {
            CheckCalculated();
            return _misses;
        }
    }

    public string TendencyString
    {
        get
        {
            CheckCalculated();
            return _tendencyString;
        }
    }

    public float EllipseAYards
    {
        get
        {
            CheckCalculated();
            return _ellipseAYards;
        }
    }

    public float EllipseBYards
    {
        get
        {
            CheckCalculated();
            return _ellipseBYards;
        }
    }

    /// <summary>
    /// Direction of the major axis, in degrees.
    /// </summary>
    public float EllipseAngle
    {
        get
        {
            CheckCalculated();
            return _ellipseAngle;
        }
    }

    /// <summary>
    /// Centre of the dispersion ellipse from the pin: x left/right, y short/long.
    /// </summary>
    public Vector2 EllipseCenterPoint
    {
        get
        {
            CheckCalculated();
            return _ellipseCenterPoint;
        }
    }

    /// <summary>
    /// Rates the shot's dynamic handicap at this target's distance as it is added.
    /// </summary>
    public void AddShot(SkillAssessmentShotData shot)
    {
        shot.DynamicHandicap = GetDynamicHandicap(shot.DistanceToPin, Distance);
        _shots.Add(shot);
        _isCalculated = false;
    }

    /// <summary>
    /// With no shots every figure stays at zero. The dispersion ellipse needs at least three shots.
    /// </summary>
    public void CalculatePerformance()
    {
        if (_isCalculated)
        {
            return;
        }

        _isCalculated = true;

        ResetLocalValues();

        if (_shots.Count == 0)
        {
            return;
        }

        CalculateAvgValues();
        _tendencyString = GetTendency(_avgLeftRight, _avgShortLong);
        SearchFarthestShots();
        CalculateDispersionEllipse();
    }

    public void Reset()
    {
        _shots.Clear();
        ResetLocalValues();
        _isCalculated = false;
    }

    /// <summary>
    /// Plus handicaps (below zero) are written with a "+", e.g. -2.34 gives "+2.3" and 12.06 gives
    /// "12.1".
    /// </summary>
    public static string GetHandicapString(float handicap)
    {
        float rounded = Mathf.Round(handicap * 10f) / 10f;
        if (rounded < 0)
        {
            return "+" + (-rounded).ToString("F1");
        }

        return Mathf.Abs(rounded).ToString("F1");
    }

    /// <summary>
    /// Short or long first, then left or right, e.g. "SHORT LEFT"; one side that is exactly on the
    /// pin line is left out, and both give "CENTER".
    /// </summary>
    public static string GetTendency(float leftRight, float shortLong)
    {
        string shortLongString = shortLong < 0 ? "SHORT" : shortLong > 0 ? "LONG" : string.Empty;
        string leftRightString = leftRight < 0 ? "LEFT" : leftRight > 0 ? "RIGHT" : string.Empty;

        if (shortLongString.Length == 0 && leftRightString.Length == 0)
        {
            return "CENTER";
        }

        return (shortLongString + " " + leftRightString).Trim();
    }

    /// <summary>
    /// The handicap a shot plays to: its distance to the pin as a percentage of the target
    /// distance, less the scratch percentage, up to the highest handicap. Negative values are plus
    /// handicaps.
    /// </summary>
    private static float GetDynamicHandicap(float distanceToPin, float targetDistance)
    {
        return Mathf.Min(distanceToPin / targetDistance * 100f - ScratchDistancePercent, MaxHandicap);
    }

    private void CheckCalculated()
    {
        if (_isCalculated)
        {
            return;
        }

        CalculatePerformance();
    }

    private void ResetLocalValues()
    {
        _avgDistanceToPin = _avgLeftRight = _avgShortLong = _avgOffline = _avgHandicapValue = _greenAccuracy = 0;
        _farthestDistance = _ellipseAYards = _ellipseBYards = _ellipseAngle = 0;
        _farthestShotIndex1 = _farthestShotIndex2 = _hits = _misses = 0;
        _ellipseCenterPoint = Vector2.zero;
        _tendencyString = string.Empty;
    }

    private void CalculateAvgValues()
    {
        int flightsCount = 0;

        foreach (var shot in _shots)
        {
            _avgDistanceToPin += shot.DistanceToPin;
            _avgLeftRight += shot.LeftRightDistance;
            _avgShortLong += shot.ShortLongDistance;
            _avgHandicapValue += shot.DynamicHandicap;

            if (shot.IsHit)
            {
                _hits++;
            }

            if (shot.ShotFlightData != null)
            {
                _avgOffline += shot.ShotFlightData.offline;
                flightsCount++;
            }
        }

        _avgDistanceToPin /= _shots.Count;
        _avgLeftRight /= _shots.Count;
        _avgShortLong /= _shots.Count;
        _avgHandicapValue /= _shots.Count;
        _misses = _shots.Count - _hits;
        _greenAccuracy = (float)_hits / _shots.Count;

        if (flightsCount > 0)
        {
            _avgOffline /= flightsCount;
        }
    }

    private Vector2 GetShotPosition(int index)
    {
        return new Vector2(_shots[index].LeftRightDistance, _shots[index].ShortLongDistance);
    }

    /// <summary>
    /// The two shots farthest apart; with fewer than two shots the distance stays 0.
    /// </summary>
    private void SearchFarthestShots()
    {
        for (int p1 = 0; p1 < _shots.Count; p1++)
        {
            for (int p2 = p1 + 1; p2 < _shots.Count; p2++)
            {
                float distance = Vector2.Distance(GetShotPosition(p1), GetShotPosition(p2));
                if (distance > _farthestDistance)
                {
                    _farthestDistance = distance;
                    _farthestShotIndex1 = p1;
                    _farthestShotIndex2 = p2;
                }
            }
        }
    }

    /// <summary>
    /// The major axis joins the two farthest shots, so A is half their distance and the centre is
    /// their midpoint; B is the smallest semi-minor axis that takes in every other shot.
    /// </summary>
    private void CalculateDispersionEllipse()
    {
        if (_shots.Count < 3)
        {
            return;
        }

        Vector2 position1 = GetShotPosition(_farthestShotIndex1);
        Vector2 maxLengthVec = GetShotPosition(_farthestShotIndex2) - position1;

        _ellipseAYards = _farthestDistance / 2.0f;
        _ellipseCenterPoint = position1 + maxLengthVec / 2.0f;
        _ellipseAngle = EllipseImage.CalculateAngle(maxLengthVec);

        for (int i = 0; i < _shots.Count; i++)
        {
            if (i == _farthestShotIndex1 || i == _farthestShotIndex2)
            {
                continue;
            }

            Vector2 position = GetShotPosition(i);
            float ellipseB = EllipseImage.CalcEllipseB(position.x, position.y, _ellipseCenterPoint.x, _ellipseCenterPoint.y, _ellipseAngle, _ellipseAYards);
            if (float.IsInfinity(ellipseB) || float.IsNaN(ellipseB))
            {
                continue;
            }

            if (ellipseB > _ellipseBYards)
            {
                _ellipseBYards = ellipseB;
            }
        }
    }
}
