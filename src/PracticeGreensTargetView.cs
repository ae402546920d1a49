/*
 * Links a spawned green target to its trigger colliders and to the hit detector. Init stores the
 * result receiver and initialises every PracticeGreensColliderView in its children. CheckBall asks
 * a GreensDetectService whether the ball position is a hit and passes the answer to the receiver.
 */
using UnityEngine;

public class PracticeGreensTargetView : MonoBehaviour
{
	private ITargetHitResultReceiver _hitResultReceiver;

	private PracticeGreensColliderView[] _targetPracticeColliderViews;

	private GreensDetectService _detectService;

	public void Remove()
	{
		_hitResultReceiver = null;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Init(ITargetHitResultReceiver hitResultReceiver)
	{
		_hitResultReceiver = hitResultReceiver;
		_targetPracticeColliderViews = base.gameObject.GetComponentsInChildren<PracticeGreensColliderView>();
		PracticeGreensColliderView[] targetPracticeColliderViews = _targetPracticeColliderViews;
		foreach (PracticeGreensColliderView practiceGreensColliderView in targetPracticeColliderViews)
		{
			practiceGreensColliderView.Init(this);
		}
	}

	public void CheckBall(Transform ballTrans)
	{
		// The service is found once and cached. If none exists in the scene, the search repeats on
		// each call and no result is reported.
		if (_detectService == null)
		{
			_detectService = (Object.FindObjectOfType(typeof(GreensDetectService)) as GreensDetectService);
		}
		if (_detectService != null)
		{
			_hitResultReceiver.SetBallHitResult(_detectService.CheckIsHit(ballTrans.position));
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		// Draws an editor guide 30 × 0.9144 × 0.5 = 13.716 units long to the right of the target.
		Gizmos.DrawLine(base.transform.position, base.transform.position + Vector3.right * 30f * 0.9144f * 0.5f);
	}
}
