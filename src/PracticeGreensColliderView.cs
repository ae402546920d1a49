/*
 * Tracks whether a ball is inside this trigger collider. Entering sets IsBallInside and leaving
 * clears it. Only objects named as one of the three Prop_Ball variants count.
 */
using UnityEngine;

public class PracticeGreensColliderView : MonoBehaviour
{
	private PracticeGreensTargetView _targetPracticeTargetView;

	private bool _isBallInside;

	public bool IsBallInside
	{
		get
		{
			return _isBallInside;
		}
		private set
		{
			_isBallInside = value;
		}
	}

	public void Init(PracticeGreensTargetView targetPracticeTargetView)
	{
		// Clears the flag before storing the owner, so an earlier ball does not read as inside.
		Refresh();
		_targetPracticeTargetView = targetPracticeTargetView;
	}

	public void Refresh()
	{
		IsBallInside = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		Debug.Log("OnTriggerEnter ball");
		if (other.gameObject.name == "Prop_Ball::Old" || other.gameObject.name == "Prop_Ball::New" || other.gameObject.name == "Prop_Ball::Replay")
		{
			IsBallInside = true;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		Debug.Log("OnTriggerExit ball");
		if (other.gameObject.name == "Prop_Ball::Old" || other.gameObject.name == "Prop_Ball::New" || other.gameObject.name == "Prop_Ball::Replay")
		{
			IsBallInside = false;
		}
	}

	public bool IsBallInsideCollider()
	{
		return IsBallInside;
	}
}
