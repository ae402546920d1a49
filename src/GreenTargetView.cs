/*
 * Builds and keeps one green target in front of the driving pin. Both public create methods work
 * out a scale and hand off to CreateGreenTarget. That method loads a prefab from Resources by
 * field type, spawns it, rotates and places it by distance from the pin, and initialises its
 * PracticeGreensTargetView with the hit-result receiver. GetPosition and CheckBall read that view,
 * so a create call must come first. RemoveTarget destroys it.
 */
using System;
using UnityEngine;

public class GreenTargetView : MonoBehaviour
{
	[SerializeField]
	private Transform _offlineSprite;

	[SerializeField]
	private GameObject _drivingPin;

	private const string PrefabsFolder = "TargetGreen";

	private const string Easy1Name = "TargetEasy1";

	private const string Easy2Name = "TargetEasy2";

	private const string Easy3Name = "TargetEasy3";

	private const string Med4Name = "TargetMed4";

	private const string Med5Name = "TargetMed5";

	private const string Med6Name = "TargetMed6";

	private const string Hard7Name = "TargetHard7";

	private const string Hard8Name = "TargetHard8";

	private const string Hard9Name = "TargetHard9";

	private const float BorderThicknessCoefficient = 1.0845f;

	private PracticeGreensTargetView _practiceTargetView;

	/// <summary>
	/// Always uses the Easy1 prefab, and only the size changes. A diameter of 10 gives 10 × 0.9144
	/// = 9.144, then × 1.0845 ≈ 9.917 for X and Y, while Z becomes 1.0845.
	/// </summary>
	public void CreateSkillsAssessmentTarget(int circleDiameter, float yardsDistance, ITargetHitResultReceiver hitResultReceiver)
	{
		Vector3 size = new Vector3((float)circleDiameter * 0.9144f, (float)circleDiameter * 0.9144f, 1f) * 1.0845f;
		CreateGreenTarget(PracticeAreaFieldType.Easy1, yardsDistance, size, hitResultReceiver);
	}

	public void CreateTarget(PracticeAreaFieldType greenField, float yardsDistance, ITargetHitResultReceiver hitResultReceiver)
	{
		Vector3 fieldSize = PracticeGreensController.GetFieldSize(greenField);
		CreateGreenTarget(greenField, yardsDistance, fieldSize, hitResultReceiver);
	}

	public Vector3 GetPosition()
	{
		return _practiceTargetView.transform.position;
	}

	/// <summary>
	/// Does not remove an earlier target, so callers must call RemoveTarget first. Otherwise the
	/// old object stays in the scene while _practiceTargetView points only at the new one.
	/// </summary>
	private void CreateGreenTarget(PracticeAreaFieldType greenField, float distance, Vector3 size, ITargetHitResultReceiver hitResultReceiver)
	{
		string prefabNameFromType = GetPrefabNameFromType(greenField);
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load(prefabNameFromType), new Vector3(118f, 0.05f, 60f), Quaternion.identity) as GameObject;
		// The as-cast yields null when the spawned object is not a GameObject, and this check
		// turns that into an exception.
		if (gameObject == null)
		{
			throw new Exception("Target prefab not created");
		}
		gameObject.transform.eulerAngles = new Vector3(90f, 0f, 0f);
		// Puts the target on the pin's X, just above the ground, at distance × 0.9144 (metres per
		// yard) ahead on Z. For example, 50 yards lands it 45.72 units beyond the pin. The spawn
		// position given to Instantiate is overwritten here.
		gameObject.transform.position = new Vector3(_drivingPin.transform.position.x, 0.01f, _drivingPin.transform.position.z + distance * 0.9144f);
		gameObject.transform.localScale = size;
		_practiceTargetView = gameObject.GetComponent<PracticeGreensTargetView>();
		_practiceTargetView.Init(hitResultReceiver);
	}

	/// <summary>
	/// Med1 maps to "TargetGreen/TargetMed4", and any unmatched value falls back to TargetEasy1.
	/// </summary>
	private string GetPrefabNameFromType(PracticeAreaFieldType greenField)
	{
		string item = "TargetEasy1";
		switch (greenField)
		{
		case PracticeAreaFieldType.Easy1:
			item = "TargetEasy1";
			break;
		case PracticeAreaFieldType.Easy2:
			item = "TargetEasy2";
			break;
		case PracticeAreaFieldType.Easy3:
			item = "TargetEasy3";
			break;
		case PracticeAreaFieldType.Med1:
			item = "TargetMed4";
			break;
		case PracticeAreaFieldType.Med2:
			item = "TargetMed5";
			break;
		case PracticeAreaFieldType.Med3:
			item = "TargetMed6";
			break;
		case PracticeAreaFieldType.Hard1:
			item = "TargetHard7";
			break;
		case PracticeAreaFieldType.Hard2:
			item = "TargetHard8";
			break;
		case PracticeAreaFieldType.Hard3:
			item = "TargetHard9";
			break;
		}
		return $"{"TargetGreen"}/{item}";
	}

	public void RemoveTarget()
	{
		if (_practiceTargetView != null)
		{
			_practiceTargetView.Remove();
		}
	}

	/// <summary>
	/// Needs a target to have been created, since _practiceTargetView is null before that.
	/// </summary>
	public void CheckBall(Transform ballTrans)
	{
		_practiceTargetView.CheckBall(ballTrans);
	}
}
