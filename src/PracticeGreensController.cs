/*
 * Runs the practice greens mode and receives its hit results. Setup caches views from
 * CGameManager's UiHolder and must run before any other call. ApplySettings turns the mode on,
 * rebuilds the green and offline-panel targets, shows the rough field and forces green ground.
 * While the mode is on, each ended flight goes to the green target. The target reports back
 * through SetBallHitResult, which shows hit or miss and scores the last stored shot. ShutDown
 * removes the targets and restores the saved ground type.
 */
using UnityEngine;

public class PracticeGreensController : ITargetHitResultReceiver
{
	public const string GameModeName = "PRACTICE GREENS";

	private PracticeGreensSettingsView _targetPracticeSettingsView;

	private OfflinePanelTargetView _offlinePanelTargetView;

	private GreenTargetView _greenTargetView;

	private HitMissView _hitMissView;

	private GolfFieldFairwaysView _golfFieldFairways;

	private bool _isTargetPracticeTurnedOn;

	private PracticeGreenSettings _settings;

	/// <summary>
	/// Holds the ground type that was in force before the mode switched to green, and ShutDown
	/// hands it back. If the grass was already green when settings were first applied, it keeps its
	/// default value.
	/// </summary>
	private GrassManager.GrassType _savedGroundConditionSetting;

	private IPracticeAreaController _mainController;

	public PracticeAreaFieldType FieldType => _settings.FieldType;

	public float Distance => _settings.Distance;

	public bool IsTurnedOn => _isTargetPracticeTurnedOn;

	public void Setup(IPracticeAreaController mainController)
	{
		_mainController = mainController;
		_greenTargetView = CGameManager.instance.UiHolder.GreenTargetView;
		_offlinePanelTargetView = CGameManager.instance.UiHolder.OfflinePanelTargetView;
		_hitMissView = CGameManager.instance.UiHolder.HitMissView;
		_golfFieldFairways = CGameManager.instance.UiHolder.FairwaysFieldView;
		_targetPracticeSettingsView = CGameManager.instance.UiHolder.PracticeGreensSettingsView;
		_targetPracticeSettingsView.Setup(mainController);
		_isTargetPracticeTurnedOn = false;
	}

	public void BallEndedFlight(Transform ballTrans)
	{
		// Ignores flights until ApplySettings turns the mode on, and again after ShutDown.
		if (_isTargetPracticeTurnedOn)
		{
			_greenTargetView.CheckBall(ballTrans);
		}
	}

	public void ShutDown()
	{
		_isTargetPracticeTurnedOn = false;
		_greenTargetView.RemoveTarget();
		_offlinePanelTargetView.RemoveTarget();
		_golfFieldFairways.ShowRoughGameField(status: false);
		CGameManager.instance.UiHolder.GameSettings.SetGroundConditionSuperSoft(status: false, _savedGroundConditionSetting);
	}

	public void ApplySettings(PracticeGreenSettings settings)
	{
		AppLog.Log($"Target practice, applied settings, field: {settings.FieldType} distance: {settings.Distance}", true);
		_isTargetPracticeTurnedOn = true;
		_settings = settings;
		_hitMissView.HideAll();
		// Removing first keeps a single target, since CreateTarget adds a new object without
		// destroying the old one.
		_greenTargetView.RemoveTarget();
		_greenTargetView.CreateTarget(settings.FieldType, settings.Distance, this);
		_offlinePanelTargetView.RemoveTarget();
		_offlinePanelTargetView.CreateTarget(settings.FieldType, settings.Distance);
		_golfFieldFairways.ShowRoughGameField(status: true);
		// Saves only when the grass is not already green, so the original type survives repeated
		// ApplySettings calls. Otherwise the second call would save green and ShutDown would
		// restore green.
		if (GrassManager.instance.CurrentGrassType != GrassManager.GrassType.GRASS_TYPE_GREEN)
		{
			_savedGroundConditionSetting = GrassManager.instance.CurrentGrassType;
		}
		CGameManager.instance.UiHolder.GameSettings.SetGroundConditionSuperSoft(status: true, GrassManager.GrassType.GRASS_TYPE_GREEN);
	}

	void ITargetHitResultReceiver.SetBallHitResult(bool shotResult)
	{
		AppLog.Log($"Target practice shot result: {shotResult}", true);
		if (shotResult)
		{
			_hitMissView.ShowHit();
		}
		else
		{
			_hitMissView.ShowMiss();
		}
		// During replay the result is only shown. Otherwise the last shot gets
		// ChallengeScoreDetail 1 for a hit or 0 for a miss, is marked dirty, and goes to the main
		// controller and the database.
		if (!CGameManager.instance.IsReplay)
		{
			Data.Shot lastShotFromCurrentActivity = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
			lastShotFromCurrentActivity.ChallengeScoreDetail = ((!shotResult) ? 0 : 1);
			lastShotFromCurrentActivity.IsDirty = true;
			_mainController.SaveShotData(lastShotFromCurrentActivity);
			DatabaseManager.Update(lastShotFromCurrentActivity);
		}
	}

	/// <summary>
	/// The result becomes the target's localScale, with each base value passed through
	/// UnitsConverter.GetDistance. Med1 and Med3 share 35, and Hard1 and Hard2 share 20. An
	/// unlisted type gives a scale of one.
	/// </summary>
	public static Vector3 GetFieldSize(PracticeAreaFieldType greenField)
	{
		switch (greenField)
		{
		case PracticeAreaFieldType.Easy1:
			return new Vector3(UnitsConverter.Instance.GetDistance(50f), UnitsConverter.Instance.GetDistance(50f), 1f);
		case PracticeAreaFieldType.Easy2:
			return new Vector3(UnitsConverter.Instance.GetDistance(60f), UnitsConverter.Instance.GetDistance(60f), 1f);
		case PracticeAreaFieldType.Easy3:
			return new Vector3(UnitsConverter.Instance.GetDistance(70f), UnitsConverter.Instance.GetDistance(70f), 1f);
		case PracticeAreaFieldType.Med1:
			return new Vector3(UnitsConverter.Instance.GetDistance(35f), UnitsConverter.Instance.GetDistance(35f), 1f);
		case PracticeAreaFieldType.Med2:
			return new Vector3(UnitsConverter.Instance.GetDistance(45f), UnitsConverter.Instance.GetDistance(45f), 1f);
		case PracticeAreaFieldType.Med3:
			return new Vector3(UnitsConverter.Instance.GetDistance(35f), UnitsConverter.Instance.GetDistance(35f), 1f);
		case PracticeAreaFieldType.Hard1:
			return new Vector3(UnitsConverter.Instance.GetDistance(20f), UnitsConverter.Instance.GetDistance(20f), 1f);
		case PracticeAreaFieldType.Hard2:
			return new Vector3(UnitsConverter.Instance.GetDistance(20f), UnitsConverter.Instance.GetDistance(20f), 1f);
		case PracticeAreaFieldType.Hard3:
			return new Vector3(UnitsConverter.Instance.GetDistance(15f), UnitsConverter.Instance.GetDistance(15f), 1f);
		default:
			return Vector3.one;
		}
	}
}
