using System.Collections.Generic;
using Security;
using UnityEngine;

/// <summary>
/// Flies the shots the launch monitor reports. A shot is taken only while a ball waits on the tee:
/// it gets the club in play and the golfer's hand, is kept in CFlightDataStorage (and stored as a
/// Shot for a logged-in user), and the ball then flies its trajectory over the following frames,
/// comes down where the carry and offline put it and rolls on to rest.
/// </summary>
public class CSimulationManager : MonoBehaviour
{
    public static CSimulationManager instance;

    private const float MetersToYards = 1.09361f;
    // Used when the device sends no flight time.
    private const float DefaultFlightTime = 3f;
    private const float RollTime = 1f;

    private CBall _ball;
    private TFlightData _flightData;
    private List<Vector3> _path;
    private int _landingIndex;
    private float _flightTime;
    private float _elapsedTime;
    private LineRenderer _tracer;
    private bool _isTracerColored = true;
    private bool _isLefty;

    public bool ballLaunched { get; private set; }

    /// <summary>
    /// True from the frame the ball first comes down.
    /// </summary>
    public bool ballHasLanded { get; private set; }

    /// <summary>
    /// True once the ball is at rest.
    /// </summary>
    public bool isSimulationComplete { get; private set; }

    /// <summary>
    /// The ball in flight replays a stored shot.
    /// </summary>
    public bool IsReplay { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        SecurityWrapperService.Instance.OnShot += OnShot;
    }

    private void OnDisable()
    {
        SecurityWrapperService.Instance.OnShot -= OnShot;
    }

    /// <summary>
    /// Puts a new ball on the tee; the next shot flies it.
    /// </summary>
    public CBall GetNewBall()
    {
        var ballObj = new GameObject(CBall.NewBallName);
        ballObj.transform.position = CGameManager.instance.tee.transform.position;
        _ball = ballObj.AddComponent<CBall>();

        ballLaunched = false;
        ballHasLanded = false;
        isSimulationComplete = false;
        IsReplay = false;
        return _ball;
    }

    /// <summary>
    /// After a turn: the flown ball is left where it lies and the next shot waits for a new ball.
    /// </summary>
    public void ResetScene()
    {
        _ball = null;
        _flightData = null;
        _tracer = null;
        ballLaunched = false;
        ballHasLanded = false;
        isSimulationComplete = false;
        IsReplay = false;
    }

    /// <summary>
    /// Flies the waiting ball along a shot already hit, without keeping it again.
    /// </summary>
    public void ReplayShot(TFlightData flightData)
    {
        if (_ball == null || ballLaunched)
        {
            return;
        }

        _ball.name = CBall.ReplayBallName;
        IsReplay = true;
        Launch(flightData);
    }

    /// <summary>
    /// With colour, a tracer has the tracer colour of its club; without, it is white.
    /// </summary>
    public void SetBallTracerHasColor(bool hasColor)
    {
        _isTracerColored = hasColor;
    }

    public void UpdateHMPlayerHandedness(bool isLefty)
    {
        _isLefty = isLefty;
    }

    /// <summary>
    /// World distance (metres) in yards.
    /// </summary>
    public float CalculateDistanceYards(Vector3 from, Vector3 to)
    {
        return Vector3.Distance(from, to) * MetersToYards;
    }

    private void OnShot(TFlightData flightData)
    {
        if (_ball == null || ballLaunched)
        {
            return;
        }

        string clubName = CGameManager.instance.GetCurrentClubName();
        flightData.clubName = clubName;
        flightData.clubTypeID = Club.GetClubIDFromName(clubName);
        flightData.isLefty = _isLefty;
        flightData.flightColor = _isTracerColored
            ? Club.GetClubColorByIndex(CGameManager.instance.CurrentGame.GetClubColorIndex(clubName))
            : Color.white;

        Launch(flightData);

        // Stored with its landing and resting points, before the game reads it: the stored shot
        // gives the flight its id.
        if (LoginManager.IsUserLoggedIn)
        {
            SessionAndActivityManager.Instance.AddShot(flightData);
        }

        CFlightDataStorage.instance.AddFlight(flightData);

        _tracer = CGameManager.instance.UiHolder.TracerManager.CreateTracer(flightData.flightColor);
    }

    private void Launch(TFlightData flightData)
    {
        _flightData = flightData;

        // The path is laid from the tee: each point keeps its offset from the first one.
        IList<TFlightPoint> points = flightData.GetFlightData();
        Vector3 start = _ball.transform.position;
        Vector3 origin = points[0].location;
        _path = new List<Vector3>(points.Count);
        foreach (var point in points)
        {
            _path.Add(start + (point.location - origin));
        }

        _landingIndex = GetLandingIndex(_path);
        _flightTime = flightData.travelTime > 0f ? flightData.travelTime : DefaultFlightTime;
        _elapsedTime = 0f;
        _ball.SetTrajectory(new CBall.Trajectory(_path));
        SetLandingPositions();

        ballLaunched = true;
        ballHasLanded = false;
        isSimulationComplete = false;
    }

    private void Update()
    {
        if (!ballLaunched || isSimulationComplete || _ball == null)
        {
            return;
        }

        _elapsedTime += Time.deltaTime;

        float pathPosition;
        if (_elapsedTime < _flightTime)
        {
            pathPosition = _landingIndex * _elapsedTime / _flightTime;
        }
        else if (!ballHasLanded)
        {
            // The frame of the touchdown puts the ball exactly on the landing point.
            ballHasLanded = true;
            pathPosition = _landingIndex;
        }
        else
        {
            float rollShare = Mathf.Min(1f, (_elapsedTime - _flightTime) / RollTime);
            pathPosition = _landingIndex + rollShare * (_path.Count - 1 - _landingIndex);
        }

        _ball.transform.position = GetPathPoint(pathPosition);
        DrawTracer(pathPosition);

        if (ballHasLanded && pathPosition >= _path.Count - 1)
        {
            isSimulationComplete = true;
        }
    }

    /// <summary>
    /// The landing (carry) and resting (total) points of a new shot in yards from the tee, x
    /// lateral and y downrange.
    /// </summary>
    private void SetLandingPositions()
    {
        if (IsReplay)
        {
            return;
        }

        Vector3 carry = (_path[_landingIndex] - _path[0]) * MetersToYards;
        Vector3 total = (_path[_path.Count - 1] - _path[0]) * MetersToYards;
        _flightData.carryPosX = carry.x;
        _flightData.carryPosY = carry.z;
        _flightData.totalPosX = total.x;
        _flightData.totalPosY = total.z;
    }

    private Vector3 GetPathPoint(float pathPosition)
    {
        int index = Mathf.Min(Mathf.FloorToInt(pathPosition), _path.Count - 1);
        int next = Mathf.Min(index + 1, _path.Count - 1);
        return Vector3.Lerp(_path[index], _path[next], pathPosition - index);
    }

    private void DrawTracer(float pathPosition)
    {
        if (_tracer == null)
        {
            return;
        }

        int lastIndex = Mathf.Min(Mathf.FloorToInt(pathPosition), _path.Count - 1);
        _tracer.positionCount = lastIndex + 2;
        for (int i = 0; i <= lastIndex; i++)
        {
            _tracer.SetPosition(i, _path[i]);
        }

        _tracer.SetPosition(lastIndex + 1, _ball.transform.position);
    }

    /// <summary>
    /// The first point after the apex back at the starting height, or the last point.
    /// </summary>
    private static int GetLandingIndex(List<Vector3> path)
    {
        int apexIndex = 0;
        for (int i = 1; i < path.Count; i++)
        {
            if (path[i].y > path[apexIndex].y)
            {
                apexIndex = i;
            }
        }

        for (int i = apexIndex + 1; i < path.Count; i++)
        {
            if (path[i].y <= path[0].y)
            {
                return i;
            }
        }

        return path.Count - 1;
    }
}
