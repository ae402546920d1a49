using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD readouts of the last shot. When a new flight reaches CFlightDataStorage its ball and
/// club figures count up at once and the tracer graph draws it; its distances follow once the ball
/// has landed, on the HUD and on the challenge distance panels, unless the game holds them at zero.
/// Shots are deleted through CFlightDataStorage.DeleteFlight, so every listener of
/// OnFlightWasDeleted (tracers, game modes, the stored shot) hears of it.
/// </summary>
public class NumericDisplays : MonoBehaviour
{
    private const int BallSpeedMax = 200;
    private const int ClubSpeedMax = 150;
    private const int LaunchAngleMax = 60;
    private const int SideAngleMax = 20;
    private const int BackSpinMax = 12000;
    private const int SideSpinMax = 3000;
    private const int HeightMax = 60;
    private const int CarryMax = 350;
    private const int RollMax = 100;
    private const int TotalMax = 400;
    private const int OfflineMax = 50;

    [SerializeField] private NumericData _ballSpeed;
    [SerializeField] private NumericData _clubSpeed;
    [SerializeField] private NumericData _launchAngle;
    [SerializeField] private NumericData _sideAngle;
    [SerializeField] private NumericData _backSpin;
    [SerializeField] private NumericData _sideSpin;
    [SerializeField] private NumericData _height;
    [SerializeField] private NumericData _carry;
    [SerializeField] private NumericData _roll;
    [SerializeField] private NumericData _total;
    [SerializeField] private NumericData _offline;
    [SerializeField] private LineGraphManager _lineGraphManager;
    [SerializeField] private Color _textColor = Color.white;
    /// <summary>
    /// Offline (in display units) and side angle (in degrees) strictly inside plus or minus this
    /// show CENTER.
    /// </summary>
    [SerializeField] private float _centerBand = 1f;

    /// <summary>
    /// The flight the readouts show (or, after a new session, the one they leave out).
    /// </summary>
    private TFlightData _shownFlight;
    private bool _distancesPending;
    private bool _forceDistanceZero;

    private NumericData ChallengeTotalDistance => CGameManager.instance.UiHolder.ChallengesGameView.GetTotalDistanceNumericData();
    private NumericData ChallengeOfflineDistance => CGameManager.instance.UiHolder.ChallengesGameView.GetOfflineDistanceNumericData();

    private void Start()
    {
        InitializeReadouts();
        _lineGraphManager.Initialize(false);
        CFlightDataStorage.instance.OnFlightWasDeleted += OnFlightWasDeleted;
        UnitsConverter.Instance.OnUnitsChanged += OnUnitsChanged;
    }

    private void OnDestroy()
    {
        CFlightDataStorage.instance.OnFlightWasDeleted -= OnFlightWasDeleted;
        UnitsConverter.Instance.OnUnitsChanged -= OnUnitsChanged;
    }

    private void Update()
    {
        var flight = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flight != null && flight != _shownFlight)
        {
            ShowNewShot(flight);
        }

        if (_distancesPending && !_forceDistanceZero && CSimulationManager.instance.ballHasLanded)
        {
            _distancesPending = false;
            ShowDistances(_shownFlight, false);
        }
    }

    /// <summary>
    /// Clears the readouts and the tracers; the flights of the old session are not shown again.
    /// </summary>
    public void NewSession()
    {
        _distancesPending = false;
        _shownFlight = CFlightDataStorage.instance.GetMostRecentFlight();
        ResetReadouts();
        _lineGraphManager.ResetReplayCurve();
        _lineGraphManager.DeleteLines();
        UpdateClubDataView();
    }

    public void DeleteShot(TFlightData flightData)
    {
        if (flightData == null)
        {
            return;
        }

        CFlightDataStorage.instance.DeleteFlight(flightData.timeOfHit);
    }

    /// <summary>
    /// Deletes the given number of newest shots, or all there are if fewer.
    /// </summary>
    public void DeleteCountOfShots(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
            if (flightData == null)
            {
                break;
            }

            CFlightDataStorage.instance.DeleteFlight(flightData.timeOfHit);
        }
    }

    /// <summary>
    /// The ball waiting on the tee flies the last shot again: its figures count up again, it is
    /// drawn as the replay tracer, and the distances follow when the replayed ball lands.
    /// </summary>
    public void ReplayShot()
    {
        var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flightData == null)
        {
            return;
        }

        CSimulationManager.instance.ReplayShot(flightData);
        _shownFlight = flightData;
        ShowLaunchData(flightData, false);
        ResetDistances();
        _distancesPending = true;
        _lineGraphManager.CreateLineGraph(flightData, true);
        _lineGraphManager.DrawLines(CFlightDataStorage.instance.GetFlights().Count);
    }

    /// <summary>
    /// While forced, the distance readouts stay at zero; a shot's distances held back meanwhile are
    /// shown when its ball lands.
    /// </summary>
    public void ForceDistanceDisplayZero(bool force)
    {
        _forceDistanceZero = force;
        if (force)
        {
            ResetDistances();
        }
    }

    private void ShowNewShot(TFlightData flightData)
    {
        _shownFlight = flightData;
        ShowLaunchData(flightData, false);
        ResetDistances();
        _distancesPending = true;

        _lineGraphManager.ResetReplayCurve();
        _lineGraphManager.CreateLineGraph(flightData, false);
        _lineGraphManager.DrawLines(CFlightDataStorage.instance.GetFlights().Count);
        UpdateClubDataView();
    }

    /// <summary>
    /// Whoever deletes it (these displays, the shot history, a game mode), the shown shot gives
    /// way to the newest remaining one.
    /// </summary>
    private void OnFlightWasDeleted(TFlightData flightData)
    {
        if (flightData == _shownFlight)
        {
            ShowLastShot();
        }
    }

    /// <summary>
    /// The newest remaining shot is shown at once, or zeros when none is left.
    /// </summary>
    private void ShowLastShot()
    {
        _distancesPending = false;
        _shownFlight = CFlightDataStorage.instance.GetMostRecentFlight();
        _lineGraphManager.ResetReplayCurve();

        if (_shownFlight == null)
        {
            ResetReadouts();
        }
        else
        {
            ShowLaunchData(_shownFlight, true);
            if (_forceDistanceZero)
            {
                ResetDistances();
            }
            else
            {
                ShowDistances(_shownFlight, true);
            }

            _lineGraphManager.DrawLines(CFlightDataStorage.instance.GetFlights().Count);
        }

        UpdateClubDataView();
    }

    private void ShowLaunchData(TFlightData flightData, bool immediately)
    {
        Show(_ballSpeed, UnitsConverter.Instance.GetSpeed(flightData.totalSpeedMPH), BallSpeedMax, immediately);
        Show(_clubSpeed, UnitsConverter.Instance.GetSpeed(flightData.clubHeadSpeed3p ?? flightData.clubSpeed), ClubSpeedMax, immediately);
        Show(_launchAngle, flightData.launchAngle, LaunchAngleMax, immediately);
        Show(_sideAngle, flightData.side, SideAngleMax, immediately, true);
        Show(_backSpin, flightData.backSpin, BackSpinMax, immediately);
        Show(_sideSpin, flightData.sideSpin, SideSpinMax, immediately);
        Show(_height, UnitsConverter.Instance.GetDistance(flightData.maxHeight), HeightMax, immediately);
    }

    private void ShowDistances(TFlightData flightData, bool immediately)
    {
        float carry = UnitsConverter.Instance.GetDistance(flightData.carry);
        float roll = UnitsConverter.Instance.GetDistance(flightData.roll);
        float offline = UnitsConverter.Instance.GetDistance(flightData.offline);

        Show(_carry, carry, CarryMax, immediately);
        Show(_roll, roll, RollMax, immediately);
        Show(_total, carry + roll, TotalMax, immediately);
        Show(_offline, offline, OfflineMax, immediately, true);
        Show(ChallengeTotalDistance, carry + roll, TotalMax, immediately);
        Show(ChallengeOfflineDistance, offline, OfflineMax, immediately, true);
    }

    /// <summary>
    /// A readout that is not on screen gets its value at once, since it cannot count up while
    /// hidden; it shows the value when it appears.
    /// </summary>
    private void Show(NumericData readout, float value, int maxAmount, bool immediately, bool canCenter = false)
    {
        if (immediately || !readout.gameObject.activeInHierarchy)
        {
            readout.UpdateData(value, maxAmount, _textColor, _centerBand, canCenter);
        }
        else
        {
            readout.AnimateData(value, maxAmount, _textColor, _centerBand, canCenter);
        }
    }

    private void ResetDistances()
    {
        foreach (var readout in DistanceReadouts)
        {
            readout.Reset();
        }
    }

    private void ResetReadouts()
    {
        foreach (var readout in LaunchReadouts)
        {
            readout.Reset();
        }

        ResetDistances();
    }

    private IEnumerable<NumericData> LaunchReadouts => new[] { _ballSpeed, _clubSpeed, _launchAngle, _sideAngle, _backSpin, _sideSpin, _height };

    private IEnumerable<NumericData> DistanceReadouts => new[] { _carry, _roll, _total, _offline, ChallengeTotalDistance, ChallengeOfflineDistance };

    private void InitializeReadouts()
    {
        var distanceUnits = UnitsConverter.CurrentDistanceUnitsShort;
        var speedUnits = UnitsConverter.CurrentSpeedUnits;

        _ballSpeed.Initialize(0, BallSpeedMax, "BALL SPEED", speedUnits);
        _clubSpeed.Initialize(0, ClubSpeedMax, "CLUB SPEED", speedUnits);
        _launchAngle.Initialize(0, LaunchAngleMax, "LAUNCH ANGLE", "DEG");
        _sideAngle.Initialize(0, SideAngleMax, "SIDE ANGLE", "DEG", true);
        _backSpin.Initialize(0, BackSpinMax, "BACK SPIN", "RPM");
        _sideSpin.Initialize(0, SideSpinMax, "SIDE SPIN", "RPM");
        _height.Initialize(0, HeightMax, "HEIGHT", distanceUnits);
        _carry.Initialize(0, CarryMax, "CARRY", distanceUnits);
        _roll.Initialize(0, RollMax, "ROLL", distanceUnits);
        _total.Initialize(0, TotalMax, "TOTAL", distanceUnits);
        _offline.Initialize(0, OfflineMax, "OFFLINE", distanceUnits, true);
        ChallengeTotalDistance.Initialize(0, TotalMax, "TOTAL", distanceUnits);
        ChallengeOfflineDistance.Initialize(0, OfflineMax, "OFFLINE", distanceUnits, true);
    }

    /// <summary>
    /// Titles take the new units and the shown shot is converted at once.
    /// </summary>
    private void OnUnitsChanged()
    {
        InitializeReadouts();
        if (_shownFlight == null)
        {
            return;
        }

        ShowLaunchData(_shownFlight, true);
        if (!_distancesPending && !_forceDistanceZero)
        {
            ShowDistances(_shownFlight, true);
        }
    }

    /// <summary>
    /// The club data panel follows the shown shot while it is open.
    /// </summary>
    private void UpdateClubDataView()
    {
        var clubDataView = CGameManager.instance.UiHolder.ClubDataView;
        if (clubDataView.gameObject.activeInHierarchy)
        {
            clubDataView.UpdateView();
        }
    }
}
