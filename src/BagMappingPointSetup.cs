/*
 * Collects the shots hit with one club and works out its statistics lazily. Adding or removing a
 * shot clears _isCalculated, and every statistics getter calls CheckCalculated, which runs
 * Calculate once to rebuild all values. Calculate resets every value, stops early when there are
 * no shots, and otherwise works out averages, tendency, centre points, the farthest pair of shots,
 * the dispersion ellipse and the average trajectory, in that order. Gaps to the neighbouring clubs
 * are not part of Calculate: they are set afterwards through CalculateNextPointGAPValues and then
 * SetPrevPointGapValues, and a recalculation sets them back to zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

/// <summary>
/// One shot: its flight data plus the landing positions of the ball after carry and after roll.
/// </summary>
public class BagMappingShotData
{
    public TFlightData ShotFlightData { get; private set; }
    public Vector2 TotalBallPosition { get; private set; }
    public Vector2 CarryBallPosition { get; private set; }
    public float ValueForSorting;

    public BagMappingShotData(TFlightData flightData, Vector2 totalBallPosition, Vector2 carryBallPosition)
    {
        ShotFlightData = flightData;
        TotalBallPosition = totalBallPosition;
        CarryBallPosition = carryBallPosition;
    }

    public string GetTendency()
    {
        return BagMappingPointSetup.GetTendency(ShotFlightData.sideSpin, ShotFlightData.isLefty);
    }
    
    /// <summary>
    /// Gives the chosen landing position relative to a centre point. For a position of (3,150) and
    /// a centre of (1,148), the result is (2,2).
    /// </summary>
    public Vector2 GetShotOffset(Vector2 centerPoint, bool isTotal)
    {
        float x = isTotal ? TotalBallPosition.x : CarryBallPosition.x;
        float offsetX = x - centerPoint.x;
        float y = isTotal ? TotalBallPosition.y : CarryBallPosition.y;
        float offsetY = y - centerPoint.y;
        return new Vector2(offsetX, offsetY);
    }
}

public class BagMappingPointSetup
{
    public string ClubName;

    /// <summary>
    /// Owned by this setup and changed only through AddShot, RemoveShot, RemoveShotAt and Reset,
    /// which lets each change clear the cached statistics.
    /// </summary>
    private readonly List<BagMappingShotData> _shots;

    /// <summary>
    /// True while the cached statistics match _shots. Calculate sets it, and every change to the
    /// shots clears it.
    /// </summary>
    private bool _isCalculated;
    private float _avgCarry;
    private float _avgTotal;
    private float _avgRoll;
    private float _avgOffline; 
    private float _avgSideSpin;
    private float _avgSideAngle;
    private float _totalFarthestDistance;
    private float _carryFarthestDistance;
    private float _longestShotCarry;
    private float _longestShotTotal;
    private float _shortestShotCarry;
    private float _shortestShotTotal;
    private float _totalEllipseAYards;
    private float _totalEllipseBYards;
    private float _carryEllipseAYards;
    private float _carryEllipseBYards;
    /// <summary>
    /// The farthest-pair indices point into _shots as it was at the last calculation.
    /// </summary>
    private int _totalFarthestShotIndex1;
    private int _totalFarthestShotIndex2;
    private int _carryFarthestShotIndex1;
    private int _carryFarthestShotIndex2;
    private string _tendencyString;
    private float _totalEllipseAngle;
    private float _carryEllipseAngle;
    private Vector2 _totalCenterPoint;
    private Vector2 _carryCenterPoint;
    private Vector2 _totalEllipseCenterPoint;
    private Vector2 _carryEllipseCenterPoint;
    private float _gapCarryPrevPoint;
    private float _gapTotalPrevPoint;
    private float _gapCarryNextPoint;
    private float _gapTotalNextPoint;
    private bool _hasPrevPoint;
    private bool _hasNextPoint;
    private TFlightTrajectory _avgTrajectory;

    public BagMappingPointSetup(string clubName)
    {
        _shots = new List<BagMappingShotData>();
        ClubName = clubName;
    }

    /// <summary>
    /// A read-only wrapper over the live list, so later changes to the shots show through it.
    /// </summary>
    public ReadOnlyCollection<BagMappingShotData> Shots => _shots.AsReadOnly();

    public bool IsCalculated => _isCalculated;

    public IList<TFlightPoint> AvgTotalTrajectory
    {
        get
        {
            CheckCalculated();
            return _avgTrajectory.TotalTrajectory;
        }
    }

    public IList<TFlightPoint> AvgCarryTrajectory
    {
        get
        {
            CheckCalculated();
            return _avgTrajectory.CarryTrajectory;
        }
    }

    public float AvgOffline
    {
        get
        {
            CheckCalculated();
            return _avgOffline;
        }
    }

    public float AvgCarry
    {
        get
        {
            CheckCalculated();
            return _avgCarry;
        }
    }

    public float AvgTotal
    {
        get
        {
            CheckCalculated();
            return _avgTotal;
        }
    }

    public float AvgRoll
    {
        get
        {
            CheckCalculated();
            return _avgRoll;
        }
    }

    public float AvgSideAngle
    {
        get
        {
            CheckCalculated();
            return _avgSideAngle;
        }
    }

    /// <summary>
    /// Returns the average side spin, not a tendency label; TendencyString holds the label.
    /// </summary>
    public float AvgTendency
    {
        get
        {
            CheckCalculated();
            return _avgSideSpin;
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

    /// <summary>
    /// Full width of the ellipse along its larger axis: semi-axes of 12 and 5 give 24.
    /// </summary>
    public float TotalDispersion => Mathf.Max(_totalEllipseAYards, _totalEllipseBYards) * 2;

    public float CarryDispersion => Mathf.Max(_carryEllipseAYards, _carryEllipseBYards) * 2;

    public float TotalEllipseAYards
    {
        get
        {
            CheckCalculated();
            return _totalEllipseAYards;
        }
    }

    public float CarryEllipseAYards
    {
        get
        {
            CheckCalculated();
            return _carryEllipseAYards;
        }
    }

    public float TotalEllipseBYards
    {
        get
        {
            CheckCalculated();
            return _totalEllipseBYards;
        }
    }

    public float CarryEllipseBYards
    {
        get
        {
            CheckCalculated();
            return _carryEllipseBYards;
        }
    }

    public float TotalEllipseAngle
    {
        get
        {
            CheckCalculated();
            return _totalEllipseAngle;
        }
    }

    public float CarryEllipseAngle
    {
        get
        {
            CheckCalculated();
            return _carryEllipseAngle;
        }
    }

    public Vector2 TotalCenterPoint
    {
        get
        {
            CheckCalculated();
            return _totalCenterPoint;
        }
    }

    public Vector2 CarryCenterPoint
    {
        get
        {
            CheckCalculated();
            return _carryCenterPoint;
        }
    }

    public Vector2 TotalEllipseCenterPoint
    {
        get
        {
            CheckCalculated();
            return _totalEllipseCenterPoint;
        }
    }

    public Vector2 CarryEllipseCenterPoint
    {
        get
        {
            CheckCalculated();
            return _carryEllipseCenterPoint;
        }
    }

    public float TotalFarthestDistance
    {
        get
        {
            CheckCalculated();
            return _totalFarthestDistance;
        }
    }

    public float CarryFarthestDistance
    {
        get
        {
            CheckCalculated();
            return _carryFarthestDistance;
        }
    }

    /// <summary>
    /// The index is stored as an int but returned as a float.
    /// </summary>
    public float TotalFarthestShotIndex1
    {
        get
        {
            CheckCalculated();
            return _totalFarthestShotIndex1;
        }
    }

    public float CarryFarthestShotIndex1
    {
        get
        {
            CheckCalculated();
            return _carryFarthestShotIndex1;
        }
    }

    public float TotalFarthestShotIndex2
    {
        get
        {
            CheckCalculated();
            return _totalFarthestShotIndex2;
        }
    }

    public float CarryFarthestShotIndex2
    {
        get
        {
            CheckCalculated();
            return _carryFarthestShotIndex2;
        }
    }

    public float GAPCarryPrevPoint
    {
        get
        {
            CheckCalculated();
            return _gapCarryPrevPoint;
        }
    }

    public float GAPTotalPrevPoint
    {
        get
        {
            CheckCalculated();
            return _gapTotalPrevPoint;
        }
    }

    public float GAPCarryNextPoint
    {
        get
        {
            CheckCalculated();
            return _gapCarryNextPoint;
        }
    }

    public float GAPTotalNextPoint
    {
        get
        {
            CheckCalculated();
            return _gapTotalNextPoint;
        }
    }

    public float LongestShotCarry
    {
        get
        {
            CheckCalculated();
            return _longestShotCarry;
        }
    }

    public float LongestShotTotal
    {
        get
        {
            CheckCalculated();
            return _longestShotTotal;
        }
    }

    public float ShortestShotCarry
    {
        get
        {
            CheckCalculated();
            return _shortestShotCarry;
        }
    }

    public float ShortestShotTotal
    {
        get
        {
            CheckCalculated();
            return _shortestShotTotal;
        }
    }

    public bool HasPrevPoint
    {
        get
        {
            CheckCalculated();
            return _hasPrevPoint;
        }
    }

    public bool HasNextPoint
    {
        get
        {
            CheckCalculated();
            return _hasNextPoint;
        }
    }

    public void AddShot(BagMappingShotData shot)
    {
        // The check uses Contains, so adding the same instance twice is ignored and the cached
        // statistics stay valid.
        if (_shots.Contains(shot))
        {
            return;
        }

        _shots.Add(shot);
        _isCalculated = false;
    }

    public void RemoveShot(BagMappingShotData shot)
    {
        if (_shots.Contains(shot))
        {
            _shots.Remove(shot);
            _isCalculated = false;
        }
    }

    public void RemoveShotAt(int index)
    {
        // An index at or past Count is logged and ignored, and the cached values are kept.
        if (index >= _shots.Count)
        {
            AppLog.LogError("Shots doesn't contain shot with index " + index, true);
            return;
        }

        _shots.RemoveAt(index);
        _isCalculated = false;
    }

    public void Calculate()
    {
        if (_isCalculated)
        {
            return;
        }

        // The flag is set before any work, so calls inside the steps below that reach
        // CheckCalculated do not start Calculate again.
        _isCalculated = true;

        ResetLocalValues();

        // With no shots, every value stays at zero and the trajectories stay as empty lists until
        // a shot is added.
        if (_shots.Count == 0)
        {
            return;
        }

        CalculateAvgValues();
        CalculateTendency();
        SearchCenterPoint();
        SearchFarthestShots();
        CalculateDispersionEllipse();

        // Averages the trajectories of all shots through TFlightData.CalculateAverageTrajectory.
        _avgTrajectory = TFlightData.CalculateAverageTrajectory(_shots.Select(data => data.ShotFlightData).ToList(), 100);
    }

    /// <summary>
    /// Gap is the absolute distance difference to the neighbour club. For example, averages of 150
    /// and 138 give 12. This club and the neighbour are calculated first so their averages are not
    /// stale, and a later getter does not calculate again and clear the gap.
    /// </summary>
    public void CalculateNextPointGAPValues(BagMappingPointSetup nextPointSetup)
    {
        CheckCalculated();
        _hasNextPoint = nextPointSetup != null;
        if (_hasNextPoint)
        {
            if (!nextPointSetup.IsCalculated)
            {
                nextPointSetup.Calculate();
            }

            _gapCarryNextPoint = Mathf.Abs(_avgCarry - nextPointSetup.AvgCarry);
            _gapTotalNextPoint = Mathf.Abs(_avgTotal - nextPointSetup.AvgTotal);
        }
        else
        {
            _gapCarryNextPoint = 0;
            _gapTotalNextPoint = 0;
        }
    }

    public void SetPrevPointGapValues(BagMappingPointSetup prevPointSetup)
    {
        // Copies whatever the previous club last stored as its next-point gap, so that club's
        // CalculateNextPointGAPValues must run against this club first. If the previous club is
        // stale, its getter recalculates it and returns 0.
        CheckCalculated();
        _hasPrevPoint = prevPointSetup != null;
        if (_hasPrevPoint)
        {
            _gapCarryPrevPoint = prevPointSetup.GAPCarryNextPoint;
            _gapTotalPrevPoint = prevPointSetup.GAPTotalNextPoint;
        }
        else
        {
            _gapCarryPrevPoint = 0;
            _gapTotalPrevPoint = 0;
        }
    }

    public void Reset()
    {
        ResetLocalValues();
        _shots.Clear();
        _isCalculated = false;
    }

    /// <summary>
    /// Positive side spin means FADE for a right-hander and DRAW for a left-hander; for example,
    /// 300 gives FADE with isLefty false. Zero gives CENTER.
    /// </summary>
    public static string GetTendency(float sideSpin, bool isLefty)
    {
        if ((sideSpin > 0 && !isLefty) || (sideSpin < 0 && isLefty))
        {
            return "FADE";
        }

        if ((sideSpin < 0 && !isLefty) || (sideSpin > 0 && isLefty))
        {
            return "DRAW";
        }

        return "CENTER";
    }

    /// <summary>
    /// Like GetTendency, with the signs mirrored: -2 gives PULL for a right-hander and PUSH for a
    /// left-hander.
    /// </summary>
    public static string GetSideAngleString(float sideAngle, bool isLefty)
    {
        if ((sideAngle < 0 && !isLefty) || (sideAngle > 0 && isLefty))
        {
            return "PULL";
        }

        if ((sideAngle > 0 && !isLefty) || (sideAngle < 0 && isLefty))
        {
            return "PUSH";
        }

        return "CENTER";
    }

    /// <summary>
    /// Only the sign matters here, and handedness is not taken into account.
    /// </summary>
    public static string GetOfflineString(float offline)
    {
        if (offline > 0)
        {
            return "RIGHT";
        }

        if (offline < 0)
        {
            return "LEFT";
        }

        return "CENTER";
    }

    /// <summary>
    /// Recomputes the centre points directly, without CheckCalculated, so the result reflects the
    /// current shots even when the cached statistics are stale; it also overwrites both cached
    /// centre points. With no shots the loop does not run and null is returned.
    /// </summary>
    public BagMappingShotData GetRemotenessShot()
    {
        SearchCenterPoint();

        BagMappingShotData bestShot = null;
        float remoteness = float.MinValue;
        for (int i = 0; i < _shots.Count; i++)
        {
            float currentRemoteness = Vector2.Distance(_totalCenterPoint, _shots[i].TotalBallPosition);
            if (currentRemoteness > remoteness)
            {
                remoteness = currentRemoteness;
                bestShot = _shots[i];
            }
        }

        return bestShot;
    }

    private void CheckCalculated()
    {
        if (_isCalculated)
        {
            return;
        }

        Calculate();
    }

    /// <summary>
    /// Gap values are cleared here too, which is why they must be set again after every Calculate.
    /// </summary>
    private void ResetLocalValues()
    {
        _longestShotCarry = _longestShotTotal = _shortestShotCarry = _shortestShotTotal = 0;
        _avgCarry = _avgTotal = _avgRoll = _totalFarthestDistance = _carryFarthestDistance = _avgOffline = _totalEllipseAYards = _totalEllipseBYards = _carryEllipseAYards = _carryEllipseBYards = _totalEllipseAngle = _carryEllipseAngle = _avgSideSpin = _avgSideAngle = 0;
        _totalFarthestShotIndex1 = _totalFarthestShotIndex2 = _carryFarthestShotIndex1 = _carryFarthestShotIndex2 = 0;
        _tendencyString = string.Empty;
        _totalCenterPoint = _carryCenterPoint = _totalEllipseCenterPoint = _carryEllipseCenterPoint = Vector2.zero;
        _gapCarryPrevPoint = _gapTotalPrevPoint = _gapCarryNextPoint = _gapTotalNextPoint = 0;
        // An empty trajectory, so trajectory getters on an empty set return empty lists rather
        // than null.
        _avgTrajectory = new TFlightTrajectory(new List<TFlightPoint>(), new List<TFlightPoint>());
    }

    private void CalculateAvgValues()
    {
        _avgCarry = _avgTotal = _avgRoll = _avgOffline = _avgSideSpin = _avgSideAngle = 0;
        // These starting values let the first shot set both the longest and the shortest marks.
        _longestShotCarry = _longestShotTotal = float.MinValue;
        _shortestShotCarry = _shortestShotTotal = float.MaxValue;

        foreach (BagMappingShotData shotData in _shots)
        {
            // Carry and roll are converted to the current distance units and rounded to whole
            // numbers before they are summed or compared.
            int carry = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(shotData.ShotFlightData.carry));
            int roll = Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(shotData.ShotFlightData.roll));

            _avgCarry += carry;
            _avgRoll += roll;
            _avgOffline += shotData.ShotFlightData.offline;
            _avgSideSpin += shotData.ShotFlightData.sideSpin;
            _avgSideAngle += shotData.ShotFlightData.side;

            if (carry > _longestShotCarry)
            {
                _longestShotCarry = carry;
            }
            if (carry < _shortestShotCarry)
            {
                _shortestShotCarry = carry;
            }

            int total = carry + roll;
            if (total > _longestShotTotal)
            {
                _longestShotTotal = total;
            }
            if (total < _shortestShotTotal)
            {
                _shortestShotTotal = total;
            }
        }

        // The cast applies to the sum, so this is integer division that truncates. Carries of 150,
        // 151 and 153 add up to 454, and 454 / 3 gives 151. The total is then the truncated carry
        // plus the truncated roll, not the average of each shot's total.
        _avgCarry = (int)_avgCarry / _shots.Count;
        _avgRoll = (int)_avgRoll / _shots.Count;
        _avgTotal = _avgCarry + _avgRoll;
        // Offline, side spin and side angle are averaged as raw floats, with no unit conversion.
        _avgOffline /= _shots.Count;
        _avgSideSpin /= _shots.Count;
        _avgSideAngle /= _shots.Count;
    }

    private void CalculateTendency()
    {
        // The first shot's handedness is used for the whole club; Calculate only gets here when at
        // least one shot exists.
        _tendencyString = GetTendency(_avgSideSpin, _shots[0].ShotFlightData.isLefty);
    }

    /// <summary>
    /// Takes the mean landing position; for example, (0,140) and (4,150) give (2,145). Callers must
    /// make sure there is at least one shot, or the division yields NaN.
    /// </summary>
    private void SearchCenterPoint()
    {
        _totalCenterPoint = _carryCenterPoint = Vector2.zero;

        foreach (BagMappingShotData shotData in _shots)
        {
            _totalCenterPoint += shotData.TotalBallPosition;
            _carryCenterPoint += shotData.CarryBallPosition;
        }

        _totalCenterPoint /= _shots.Count;
        _carryCenterPoint /= _shots.Count;
    }

    private void SearchFarthestShots()
    {
        _totalFarthestDistance = _carryFarthestDistance = 0;
        _totalFarthestShotIndex1 = _totalFarthestShotIndex2 = _carryFarthestShotIndex1 = _carryFarthestShotIndex2 = 0;

        // we need at least 2 points to interpolate an ellipse.
        if (_shots.Count < 2)
        {
            return;
        }

        // find the 2 farthest shots in the set
        for (int p1 = 0; p1 < _shots.Count; p1++)
        {
            for (int p2 = 0; p2 < _shots.Count; p2++)
            {
                if (p1 == p2)
                {
                    continue;
                }

                float totalDistance = Vector2.Distance(_shots[p1].GetShotOffset(_totalCenterPoint, true), _shots[p2].GetShotOffset(_totalCenterPoint, true));
                float carryDistance = Vector2.Distance(_shots[p1].GetShotOffset(_carryCenterPoint, false), _shots[p2].GetShotOffset(_carryCenterPoint, false));

                if (totalDistance > _totalFarthestDistance)
                {
                    _totalFarthestDistance = totalDistance;
                    _totalFarthestShotIndex1 = p1;
                    _totalFarthestShotIndex2 = p2;
                }
                if (carryDistance > _carryFarthestDistance)
                {
                    _carryFarthestDistance = carryDistance;
                    _carryFarthestShotIndex1 = p1;
                    _carryFarthestShotIndex2 = p2;
                }
            }
        }
    }

    /// <summary>
    /// The ellipse is worked out in offset coordinates around the centre point. The semi-axis A is
    /// half the farthest distance, and the ellipse centre is the midpoint of the farthest pair. For
    /// offsets (-6,0) and (6,2), the vector is (12,2), A is about 6.08 and the centre is (0,1).
    /// With fewer than three shots, A, B and the ellipse centres stay zero, so both dispersions are
    /// 0.
    /// </summary>
    private void CalculateDispersionEllipse()
    {
        // at least 3 points needed to define a 2D ellipse
        if (_shots.Count < 3)
        {
            return;
        }

        _totalEllipseAYards = _totalFarthestDistance / 2.0f;
        _carryEllipseAYards = _carryFarthestDistance / 2.0f;

        Vector2 totalFarthestShotPosition1 = _shots[_totalFarthestShotIndex1].GetShotOffset(_totalCenterPoint, true);
        Vector2 totalMaxLengthVec = _shots[_totalFarthestShotIndex2].GetShotOffset(_totalCenterPoint, true) - totalFarthestShotPosition1;
        Vector2 carryFarthestShotPosition1 = _shots[_carryFarthestShotIndex1].GetShotOffset(_carryCenterPoint, false);
        Vector2 carryMaxLengthVec = _shots[_carryFarthestShotIndex2].GetShotOffset(_carryCenterPoint, false) - carryFarthestShotPosition1;

        _totalEllipseCenterPoint = totalFarthestShotPosition1 + totalMaxLengthVec / 2.0f;
        _totalEllipseAngle = EllipseImage.CalculateAngle(totalMaxLengthVec);
        // B is the largest value that EllipseImage.CalcEllipseB returns for the remaining shots,
        // given this centre, angle and A.
        _totalEllipseBYards = SearchMaxEllipseB(_totalEllipseCenterPoint, _totalEllipseAYards, _totalEllipseAngle, true);

        _carryEllipseCenterPoint = carryFarthestShotPosition1 + carryMaxLengthVec / 2.0f;
        _carryEllipseAngle = EllipseImage.CalculateAngle(carryMaxLengthVec);
        _carryEllipseBYards = SearchMaxEllipseB(_carryEllipseCenterPoint, _carryEllipseAYards, _carryEllipseAngle, false);
    }

    // search farthest point from ellipse, to get the minimum ellipseB value
    private float SearchMaxEllipseB(Vector2 ellipseCenterPoint, float ellipseA, float angle, bool isTotal)
    {
        float maxDistance = 0;
        for (int i = 0; i < _shots.Count; i++)
        {
            // The two farthest shots lie at the ends of the major axis and are skipped.
            if (isTotal && (i == _totalFarthestShotIndex1 || i == _totalFarthestShotIndex2))
            {
                continue;
            }
            if (!isTotal && (i == _carryFarthestShotIndex1 || i == _carryFarthestShotIndex2))
            {
                continue;
            }

            Vector2 position = _shots[i].GetShotOffset(isTotal ? _totalCenterPoint : _carryCenterPoint, isTotal);
            var distance = EllipseImage.CalcEllipseB(position.x, position.y, ellipseCenterPoint.x, ellipseCenterPoint.y, angle, ellipseA);
            // Non-finite results are ignored; if no other shot gives a finite value, B stays 0.
            if (float.IsInfinity(distance) || float.IsNaN(distance))
            {
                continue;
            }
            if (distance > maxDistance)
            {
                maxDistance = distance;
            }
        }
        return maxDistance;
    }
}
