using UnityEngine;

/// <summary>
/// Runs fairway practice. ApplySettings shows the fairway target on the rough field; balls are
/// judged only while the mode is on. ShutDown hides the target and the rough field again.
/// </summary>
public class FairwaysController : ITargetHitResultReceiver
{
	private FairwaysSettingsView _fairwaysSettingsView;

	private HitMissView _hitMissView;

	private GolfFieldFairwaysView _golfFieldFairways;

	private bool _isFairwaysTurnedOn;

	private FairwaysSettings _settings;

	private IPracticeAreaController _mainController;

	public PracticeAreaFieldType FieldType => _settings.FieldType;

	public float Distance => _settings.Distance;

	public bool IsTurnedOn => _isFairwaysTurnedOn;

	public void Setup(IPracticeAreaController mainController)
	{
		_mainController = mainController;
		_hitMissView = CGameManager.instance.UiHolder.HitMissView;
		_golfFieldFairways = CGameManager.instance.UiHolder.FairwaysFieldView;
		// The fairways panel is a sub-panel of the practice area settings.
		_fairwaysSettingsView = CGameManager.instance.UiHolder.PracticeAreaSettingsView.GetComponentInChildren<FairwaysSettingsView>(true);
		_fairwaysSettingsView.Setup(mainController);
		_isFairwaysTurnedOn = false;
	}

	/// <summary>
	/// Balls are ignored until ApplySettings has turned the mode on.
	/// </summary>
	public void BallEndedFlight(Transform ballTrans)
	{
		if (_isFairwaysTurnedOn)
		{
			_golfFieldFairways.CheckBall(ballTrans, this);
		}
	}

	public void ShutDown()
	{
		_isFairwaysTurnedOn = false;
		_golfFieldFairways.HideFairway();
		_golfFieldFairways.ShowRoughGameField(status: false);
	}

	public void ApplySettings(FairwaysSettings settings)
	{
		AppLog.Log($"Fairways, applied settings, field: {settings.FieldType} distance: {settings.Distance}", true);
		_isFairwaysTurnedOn = true;
		_settings = settings;
		_hitMissView.HideAll();
		_golfFieldFairways.ShowFairway(settings.Width, settings.Angle, settings.Distance);
		_golfFieldFairways.ShowRoughGameField(status: true);
	}

	/// <summary>
	/// Called once for each ball the fairway judges.
	/// </summary>
	void ITargetHitResultReceiver.SetBallHitResult(bool shotResult)
	{
		AppLog.Log($"Fairways shot result: {shotResult}", true);
		if (shotResult)
		{
			_hitMissView.ShowHit();
		}
		else
		{
			_hitMissView.ShowMiss();
		}
		// During a replay the result is only shown on screen, and the stored shot is left
		// unchanged.
		if (!CGameManager.instance.IsReplay)
		{
			Data.Shot lastShotFromCurrentActivity = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
			// The score is stored as 1 for a hit and 0 for a miss.
			lastShotFromCurrentActivity.ChallengeScoreDetail = ((!shotResult) ? 0 : 1);
			lastShotFromCurrentActivity.IsDirty = true;
			_mainController.SaveShotData(lastShotFromCurrentActivity);
			DatabaseManager.Update(lastShotFromCurrentActivity);
		}
	}
}
