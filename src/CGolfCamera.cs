using UnityEngine;

/// <summary>
/// Moves the range camera (the transform it sits on) by one of its behaviours: a fixed view from
/// the player's place, a fixed 45 degree view, following behind the ball, or a fixed view cut
/// downrange behind the resting ball. Each switch is reported to the game, which times its ball
/// watch by the view.
/// </summary>
public class CGolfCamera : MonoBehaviour
{
    public enum CAMERA_BEHAVIOR
    {
        CAMERA_STATIC_USER_PERSPECTIVE,
        CAMERA_45_DEGREES,
        CAMERA_FOLLOW_BEHIND_BALL,
        CAMERA_STATIC_DOWNRANGE
    }

    private Vector3 _userPerspectivePosition;
    private Quaternion _userPerspectiveRotation;

    private CBehavior45DegreesZoom _behavior45Degrees;
    private CBehaviorFollowBehind _behaviorFollowBehind;
    private CBehaviorStaticDownrange _behaviorStaticDownrange;
    private IBehaviorInterface _currentBehavior;

    public CAMERA_BEHAVIOR CurrentBehavior { get; private set; }

    private void Awake()
    {
        _userPerspectivePosition = transform.position;
        _userPerspectiveRotation = transform.rotation;

        _behavior45Degrees = new CBehavior45DegreesZoom(transform);
        _behaviorFollowBehind = new CBehaviorFollowBehind(transform);
        _behaviorStaticDownrange = new CBehaviorStaticDownrange(transform);

        // The games start with the follow view (BaseGameBehaviour.DefaultCameraBehavior).
        _currentBehavior = _behaviorFollowBehind;
        CurrentBehavior = CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL;
    }

    private void LateUpdate()
    {
        if (_currentBehavior != null)
        {
            _currentBehavior.Update();
        }
    }

    /// <summary>
    /// The object the behaviours look at and follow, usually the ball on the tee.
    /// </summary>
    public void SetTarget(GameObject target)
    {
        _behavior45Degrees.Init(target);
        _behaviorFollowBehind.Init(target);
        _behaviorStaticDownrange.Init(target);
    }

    public void SetCameraBehavior(CAMERA_BEHAVIOR behavior)
    {
        CurrentBehavior = behavior;

        switch (behavior)
        {
            case CAMERA_BEHAVIOR.CAMERA_45_DEGREES:
                _currentBehavior = _behavior45Degrees;
                break;
            case CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL:
                _currentBehavior = _behaviorFollowBehind;
                break;
            case CAMERA_BEHAVIOR.CAMERA_STATIC_DOWNRANGE:
                _currentBehavior = _behaviorStaticDownrange;
                break;
            default:
                _currentBehavior = null;
                transform.position = _userPerspectivePosition;
                transform.rotation = _userPerspectiveRotation;
                break;
        }

        // Only the follow view reacts to the ball coming down; the fixed views ignore it.
        CGameManager.instance.ChangeCameraMode(behavior, behavior != CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL);
    }

    /// <summary>
    /// Places the downrange view behind the resting position and cuts to it once the ball has
    /// come down, or at once with cutNow.
    /// </summary>
    public void SetBehaviorStaticCutBehindBall(bool cutNow, Vector3 restingPosition)
    {
        _behaviorStaticDownrange.SetInitialPosition(restingPosition);

        if ((cutNow || CSimulationManager.instance.ballHasLanded) && CurrentBehavior != CAMERA_BEHAVIOR.CAMERA_STATIC_DOWNRANGE)
        {
            SetCameraBehavior(CAMERA_BEHAVIOR.CAMERA_STATIC_DOWNRANGE);
        }
    }
}
