using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A golf ball on the range. The ball waiting on the tee is "Prop_Ball::New", a ball that has
/// flown and stays on the range is "Prop_Ball::Old", and a ball flying a replayed shot is
/// "Prop_Ball::Replay".
/// </summary>
public class CBall : MonoBehaviour
{
    public const string NewBallName = "Prop_Ball::New";
    public const string OldBallName = "Prop_Ball::Old";
    public const string ReplayBallName = "Prop_Ball::Replay";

    private const string BallMarkerPrefabPath = "Prefabs/BallMarker";

    private BallMarkerUGUI _marker;
    private Trajectory _trajectory;

    /// <summary>
    /// The path the ball flies, in world positions.
    /// </summary>
    public class Trajectory
    {
        public Trajectory(List<Vector3> points)
        {
            Points = points;
        }

        public List<Vector3> Points { get; private set; }

        public Vector3 GetRestingPosition()
        {
            return Points[Points.Count - 1];
        }
    }

    /// <summary>
    /// The path of the shot this ball flies; null before it is hit.
    /// </summary>
    public Trajectory GetTrajectory()
    {
        return _trajectory;
    }

    public void SetTrajectory(Trajectory trajectory)
    {
        _trajectory = trajectory;
    }

    /// <summary>
    /// Puts the numbered marker of a player (1-based) over this ball; it follows the ball.
    /// </summary>
    public void SetupMarker(int playerNumber)
    {
        if (_marker == null)
        {
            Transform canvas = GameObject.FindGameObjectWithTag("MainCanvas").transform;
            _marker = Instantiate(Resources.Load<GameObject>(BallMarkerPrefabPath), canvas).GetComponent<BallMarkerUGUI>();
        }

        _marker.SetUp(transform, playerNumber);
    }

    public void ShowMarker()
    {
        if (_marker != null)
        {
            _marker.gameObject.SetActive(true);
        }
    }

    public void HideMarker()
    {
        if (_marker != null)
        {
            _marker.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (_marker != null)
        {
            Destroy(_marker.gameObject);
        }
    }
}
