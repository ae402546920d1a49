// Stand-in for the launch monitor's shot record (TFlightData, its trajectory points and trajectory pair) and the
// device library's trajectory helpers, computed here: averaging, a generated flight path, sorting by shot id.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One trajectory sample, in metres: x lateral (the range centre line, where the tee stands, is at
/// x = 118.54), y height, z downrange from the tee.
/// </summary>
public struct TFlightPoint
{
    public Vector3 location;

    public TFlightPoint(Vector3 location)
    {
        this.location = location;
    }
}

/// <summary>
/// A trajectory split at the landing: the carry part ends where the ball first comes down, the
/// total part goes on through the roll.
/// </summary>
public class TFlightTrajectory
{
    public TFlightTrajectory(IList<TFlightPoint> carryTrajectory, IList<TFlightPoint> totalTrajectory)
    {
        CarryTrajectory = carryTrajectory;
        TotalTrajectory = totalTrajectory;
    }

    public IList<TFlightPoint> CarryTrajectory { get; private set; }

    public IList<TFlightPoint> TotalTrajectory { get; private set; }
}

/// <summary>
/// One shot as the launch monitor reports it. Distances, offline (+ = right) and height are in
/// yards, speeds in mph, spins in rpm, angles in degrees; trajectory points are in metres.
/// </summary>
public class TFlightData
{
    /// <summary>x of the range centre line, where the tee stands.</summary>
    public const float CenterLineX = 118.54f;

    private const float YardsToMeters = 0.9144f;
    private const float Gravity = 9.81f;
    private const float SampleTime = 0.01f;
    private const int MinFlightPoints = 100;
    private const int MaxFlightPoints = 1000;
    private const int RollPoints = 30;
    // Share of the carry at which the ball tops out when the launch angle cannot tell.
    private const float DefaultApex = 0.58f;
    private const float DefaultLaunchAngle = 15f;

    public int esnShotId;
    /// <summary>Device time of the hit; unique per shot, it keys the session's flight storage.</summary>
    public long timeOfHit;
    public DateTime dateOfHit;

    public float carry;
    public float roll;
    public float offline;
    public float maxHeight;
    public float side;
    public float sideSpin;
    public float backSpin;
    public float totalSpin;
    public float spinAxis;
    public float totalSpeedMPH;
    public float launchAngle;
    public float horizontalAngle;
    public float descentAngle;
    public float clubSpeed;
    public float smashFactor;
    public float attackAngle;
    public float dynamicLoft;
    public float faceAngle;
    public float swingPath;
    public float travelTime;

    public string clubName;
    public string clubTypeID;
    public bool isLefty;

    // Landing (carry) and resting (total) points in yards from the tee: x lateral, y downrange.
    public float carryPosX;
    public float carryPosY;
    public float totalPosX;
    public float totalPosY;

    public int courseConditionId;

    // Club data from a third-party sensor, when one is paired.
    public string remoteId3p;
    public string partnerId3p;
    public float? clubHeadSpeed3p;
    public float? attackAngle3p;
    public float? dynamicLoft3p;
    public float? swingPath3p;
    public float? faceToPath3p;

    public string weatherDataJson;
    /// <summary>SwingTypes value; a shot outside Wedge Matrix is a full swing (SwingTypes.Full = 3).</summary>
    public int swingLength = 3;
    public Color32 flightColor;
    /// <summary>False for a read the device could not measure properly.</summary>
    public bool isValid = true;

    /// <summary>The measured path, or null or empty when the device sent none.</summary>
    public List<TFlightPoint> trajectory = new List<TFlightPoint>();

    public TFlightData()
    {
    }

    private bool _isClubDataComplete;

    /// <summary>The club data is in: the device measured the club speed, or a paired sensor's reading was set.</summary>
    public bool IsClubDataComplete
    {
        get { return _isClubDataComplete || clubSpeed > 0f; }
        set { _isClubDataComplete = value; }
    }

    /// <summary>The ball data is in: ball speed and carry were measured.</summary>
    public bool IsFlightDataComplete
    {
        get { return totalSpeedMPH > 0f && carry > 0f; }
    }

    /// <summary>
    /// The measured trajectory, or one generated from the launch data when the device sent none;
    /// never empty.
    /// </summary>
    public IList<TFlightPoint> GetFlightData()
    {
        if (trajectory != null && trajectory.Count > 0)
        {
            return trajectory;
        }

        return GenerateMissingTrajectory(this);
    }

    /// <summary>
    /// Resamples each flight's carry part and total path to pointCount points and averages them
    /// point by point.
    /// </summary>
    public static TFlightTrajectory CalculateAverageTrajectory(List<TFlightData> flights, int pointCount)
    {
        var carrySum = new Vector3[pointCount];
        var totalSum = new Vector3[pointCount];

        foreach (var flight in flights)
        {
            var path = flight.GetFlightData();
            int landing = GetLandingIndex(path);

            var carryPoints = Resample(path.Take(landing + 1).ToList(), pointCount);
            var totalPoints = Resample(path, pointCount);
            for (int i = 0; i < pointCount; i++)
            {
                carrySum[i] += carryPoints[i];
                totalSum[i] += totalPoints[i];
            }
        }

        var carryTrajectory = new List<TFlightPoint>(pointCount);
        var totalTrajectory = new List<TFlightPoint>(pointCount);
        if (flights.Count > 0)
        {
            for (int i = 0; i < pointCount; i++)
            {
                carryTrajectory.Add(new TFlightPoint(carrySum[i] / flights.Count));
                totalTrajectory.Add(new TFlightPoint(totalSum[i] / flights.Count));
            }
        }

        return new TFlightTrajectory(carryTrajectory, totalTrajectory);
    }

    /// <summary>
    /// Builds a flight path from carry, height, roll, offline and the launch data: the ball rises
    /// to maxHeight and comes down at the carry (its apex placed so the start of the climb follows
    /// the launch angle), bends from its start line (horizontalAngle) to land offline yards to the
    /// side, then rolls on along the ground in the same direction.
    /// </summary>
    public static List<TFlightPoint> GenerateMissingTrajectory(TFlightData flightData)
    {
        float carryM = Mathf.Max(0f, flightData.carry) * YardsToMeters;
        float rollM = flightData.roll * YardsToMeters;
        float offlineM = flightData.offline * YardsToMeters;
        float heightM = Mathf.Max(0f, flightData.maxHeight) * YardsToMeters;
        // A shot with neither a launch angle nor a height still rises, at a plain default launch angle.
        float launchAngle = flightData.launchAngle > 0f || flightData.maxHeight > 0f ? flightData.launchAngle : DefaultLaunchAngle;
        float launchTan = Mathf.Tan(launchAngle * Mathf.Deg2Rad);

        // Without a measured height, the apex of a drag-free flight with this launch and carry.
        if (heightM <= 0f && launchTan > 0f)
        {
            heightM = carryM * launchTan / 4f;
        }

        // The rising half is a parabola whose slope at the tee is 2h / (apex * carry).
        float apex = DefaultApex;
        if (launchTan > 0f && carryM > 0f && heightM > 0f)
        {
            apex = 2f * heightM / (carryM * launchTan);
        }
        apex = Mathf.Clamp(apex, 0.3f, 0.85f);

        float flightTime = flightData.travelTime;
        if (flightTime <= 0f)
        {
            flightTime = 2f * Mathf.Sqrt(2f * heightM / Gravity);
        }
        int flightPoints = Mathf.Clamp(Mathf.RoundToInt(flightTime / SampleTime), MinFlightPoints, MaxFlightPoints);

        float startSlope = Mathf.Tan(flightData.horizontalAngle * Mathf.Deg2Rad);
        float bend = offlineM - startSlope * carryM;

        var points = new List<TFlightPoint>(flightPoints + RollPoints + 1);
        for (int i = 0; i <= flightPoints; i++)
        {
            float s = (float)i / flightPoints;
            float z = s * carryM;
            float y;
            if (s <= apex)
            {
                float u = (apex - s) / apex;
                y = heightM * (1f - u * u);
            }
            else
            {
                float u = (s - apex) / (1f - apex);
                y = heightM * (1f - u * u);
            }

            float x = startSlope * z + bend * s * s;
            points.Add(new TFlightPoint(new Vector3(CenterLineX + x, Mathf.Max(0f, y), z)));
        }

        if (!Mathf.Approximately(rollM, 0f))
        {
            // The roll goes on along the line from the tee to the landing point.
            var landing = new Vector3(offlineM, 0f, carryM);
            Vector3 direction = landing.magnitude > 0f ? landing.normalized : Vector3.forward;
            for (int i = 1; i <= RollPoints; i++)
            {
                float s = (float)i / RollPoints;
                // Decelerating: most of the distance is covered early in the roll.
                float d = rollM * (1f - (1f - s) * (1f - s));
                Vector3 p = landing + direction * d;
                points.Add(new TFlightPoint(new Vector3(CenterLineX + p.x, 0f, p.z)));
            }
        }

        return points;
    }

    /// <summary>Orders the flights by device shot id, ascending (the list is replaced).</summary>
    public static void SortTFlightDataListByESN(ref List<TFlightData> flights)
    {
        flights = flights.OrderBy(flight => flight.esnShotId).ToList();
    }

    /// <summary>
    /// Index of the landing: the first point after the apex that is back at the starting height,
    /// or the last point when the path never comes down.
    /// </summary>
    private static int GetLandingIndex(IList<TFlightPoint> path)
    {
        int apexIndex = 0;
        for (int i = 1; i < path.Count; i++)
        {
            if (path[i].location.y > path[apexIndex].location.y)
            {
                apexIndex = i;
            }
        }

        float ground = path[0].location.y;
        for (int i = apexIndex + 1; i < path.Count; i++)
        {
            if (path[i].location.y <= ground)
            {
                return i;
            }
        }

        return path.Count - 1;
    }

    /// <summary>
    /// count points spread evenly over the path by index, interpolating between neighbours.
    /// </summary>
    private static Vector3[] Resample(IList<TFlightPoint> path, int count)
    {
        var result = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            float t = count > 1 ? (float)i * (path.Count - 1) / (count - 1) : 0f;
            int index = Mathf.Min(Mathf.FloorToInt(t), path.Count - 1);
            int next = Mathf.Min(index + 1, path.Count - 1);
            result[i] = Vector3.LerpUnclamped(path[index].location, path[next].location, t - index);
        }

        return result;
    }
}
