using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Landing dispersion of a set of shots, for the carry (first landing) and the total (resting)
/// points, in yards from the tee: x lateral (+ = right), y downrange. The ellipse runs through the
/// two points farthest apart (semi-axis A is half their distance, the centre their midpoint, the
/// angle that of the line between them) and is widened (semi-axis B) to take in the farthest of
/// the other points. It needs three shots.
/// </summary>
public class ShotsDispersionData
{
    private const int MinShotsForEllipse = 3;

    private readonly List<TFlightData> _shots = new List<TFlightData>();

    private bool _isCalculated;
    private Ellipse _carryEllipse;
    private Ellipse _totalEllipse;

    public int ShotsCount => _shots.Count;

    public bool IsDispersionAvailable => _shots.Count >= MinShotsForEllipse;

    public float EllipseTotalAYards => TotalEllipse.A;

    public float EllipseTotalBYards => TotalEllipse.B;

    public float EllipseCarryAYards => CarryEllipse.A;

    public float EllipseCarryBYards => CarryEllipse.B;

    /// <summary>
    /// Degrees, counter-clockwise from the x (lateral) axis.
    /// </summary>
    public float EllipseTotalAngle => TotalEllipse.Angle;

    public float EllipseCarryAngle => CarryEllipse.Angle;

    public Vector2 EllipseTotalCenterPoint => TotalEllipse.Center;

    public Vector2 EllipseCarryCenterPoint => CarryEllipse.Center;

    private Ellipse TotalEllipse
    {
        get
        {
            Calculate();
            return _totalEllipse;
        }
    }

    private Ellipse CarryEllipse
    {
        get
        {
            Calculate();
            return _carryEllipse;
        }
    }

    public void AddShot(TFlightData flightData)
    {
        _shots.Add(flightData);
        _isCalculated = false;
    }

    public void DeleteShot(TFlightData flightData)
    {
        if (_shots.Remove(flightData))
        {
            _isCalculated = false;
        }
    }

    private void Calculate()
    {
        if (_isCalculated)
        {
            return;
        }

        var carryPoints = new List<Vector2>();
        var totalPoints = new List<Vector2>();
        foreach (var shot in _shots)
        {
            carryPoints.Add(new Vector2(shot.carryPosX, shot.carryPosY));
            totalPoints.Add(new Vector2(shot.totalPosX, shot.totalPosY));
        }

        _carryEllipse = FitEllipse(carryPoints);
        _totalEllipse = FitEllipse(totalPoints);
        _isCalculated = true;
    }

    private static Ellipse FitEllipse(List<Vector2> points)
    {
        var ellipse = new Ellipse();
        if (points.Count < MinShotsForEllipse)
        {
            return ellipse;
        }

        // The two points farthest apart; on equal distances the first pair found is kept.
        int first = 0;
        int second = 1;
        float maxDistance = -1f;
        for (int i = 0; i < points.Count; i++)
        {
            for (int j = i + 1; j < points.Count; j++)
            {
                float distance = Vector2.Distance(points[i], points[j]);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    first = i;
                    second = j;
                }
            }
        }

        ellipse.A = maxDistance / 2f;
        ellipse.Center = (points[first] + points[second]) / 2f;
        ellipse.Angle = EllipseImage.CalculateAngle(points[second] - points[first]);

        // B reaches the farthest of the other points; a point that no B can reach (at or beyond A
        // along the axis) is left out.
        for (int i = 0; i < points.Count; i++)
        {
            if (i == first || i == second)
            {
                continue;
            }

            float b = EllipseImage.CalcEllipseB(points[i].x, points[i].y, ellipse.Center.x, ellipse.Center.y, ellipse.Angle, ellipse.A);
            if (float.IsNaN(b) || float.IsInfinity(b))
            {
                continue;
            }

            ellipse.B = Mathf.Max(ellipse.B, b);
        }

        return ellipse;
    }

    private struct Ellipse
    {
        public float A;
        public float B;
        public float Angle;
        public Vector2 Center;
    }
}
