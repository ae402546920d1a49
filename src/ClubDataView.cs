/*
 * Drives a Unity panel that shows the most recent shot's club numbers (top) and flight distances
 * (bottom), always reading the shot from CFlightDataStorage. UpdateView calls UpdateClubData and
 * UpdateFlightData. Each one checks for a missing shot, no selected club and its completeness
 * flag, then restarts its own coroutine. That coroutine waits half a second and counts every value
 * up from zero over AnimateTime seconds. Club values from a third-party (3p) source replace the
 * device values where present and are tinted by partner. A SkyPro button starts or stops a BLE
 * service, whose data callback writes those 3p fields into the shot and redraws the club data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
// using Club = Assets.Scripts.DalviRelGolf.Core.Models.Club; (Club is the global catalogue, Club.cs)

public class ClubDataView : MonoBehaviour, IShowable
{
    [SerializeField] private Animator _animator;
    /// <summary>
    /// Its alpha is set back to fully opaque on every UpdateView.
    /// </summary>
    [SerializeField] private CanvasGroup _dataContent;
    [SerializeField] private GameObject _spinnerObject;

    /// <summary>
    /// Active while no club is selected; OnClubWasChanged sets it.
    /// </summary>
    [SerializeField] private GameObject _blockWindow;
    /// <summary>
    /// Both animation coroutines stop after their initial delay if this object is inactive; exposed
    /// as ContentGO.
    /// </summary>
    [SerializeField] private GameObject _contentObject;
    [SerializeField] private Button _deleteShotButton;
    [SerializeField] private Button _closeButton;

    [Header("Top Data")]
    [SerializeField] private Text _angleOfAttackValue;
    /// <summary>
    /// The arrows get signed values, so they show direction, while the texts beside them show
    /// magnitudes.
    /// </summary>
    [SerializeField] private ArrowAnimation _angleOfAttackArrow;
    [SerializeField] private Text _dynamicLoftValue;
    [SerializeField] private Text _swingPathValue;
    [SerializeField] private Text _faceToPathValue;
    /// <summary>
    /// These direction words are faded in by AnimateClubData and cleared by ResetTopData.
    /// </summary>
    [SerializeField] private Text _attackOfAngleStringValue;
    [SerializeField] private Text _swingPathStringValue;
    [SerializeField] private Text _faceToPathStringValue;
    [SerializeField] private ClubDataLeftGraphicView _leftGraphView;
    [SerializeField] private ClubDataRightGraphicView _rightGraphView;

    [Header("Launch Angle")]
    [SerializeField] private Text _launchAngle;
    [SerializeField] private Image _launchAngleBg;
    [SerializeField] private Text _launchAngleOptimalRange;

    [Header("Back Spin")]
    [SerializeField] private Text _backSpin;
    [SerializeField] private Image _backSpinBg;
    [SerializeField] private Text _backSpinOptimalRange;

    [Header("Descent Angle")]
    [SerializeField] private Text _descentAngle;
    [SerializeField] private Image _descentAngleBg;
    [SerializeField] private Text _descentAngleOptimalRange;

    [Header("Bottom Data")]
    [SerializeField] private Text _clubSpeed;
    [SerializeField] private Text _ballSpeed;
    [SerializeField] private Text _sideSpinHeader;
    [SerializeField] private Text _sideSpinUnits;
    [SerializeField] private Text _sideSpin;
    [SerializeField] private ArrowAnimation _sideSpinArrow;
    [SerializeField] private Text _sideAngle;
    [SerializeField] private ArrowAnimation _sideAngleArrow;
    [SerializeField] private Text _offline;
    [SerializeField] private ArrowAnimation _offlineArrow;
    [SerializeField] private Text _carry;
    [SerializeField] private Text _roll;
    [SerializeField] private Text _total;

    [Header("GraphView")]
    [SerializeField] private ClubDataGraphView _graphView;


    [Header("Settings")]
    [SerializeField] private Dropdown _dataSourceDropdown;
    [SerializeField] private GameObject _readyStatus;

    [SerializeField] private SkyProInstructionsView _instructionsView;
    [SerializeField] private Button _skyProButton;
    [SerializeField] private Text _skyProButtonText;

    /// <summary>
    /// Used for club values that came from the device; values with a 3p override take the partner's
    /// color instead.
    /// </summary>
    private readonly Color32 _defaultTextColor = new Color32(50, 50, 50, 255);
    /// <summary>
    /// Background of the three optimal-range tiles after a reset, before any range has been judged.
    /// </summary>
    private readonly Color32 _greyColor = new Color32(169, 169, 169, 255);
    private readonly Color32 _greenColor = new Color32(130, 183, 2, 255);
    private readonly Color32 _redColor = new Color32(184, 45, 45, 255);
    private readonly Color32 _yellowColor = new Color32(220, 196, 000, 255);

    /// <summary>
    /// Minimum seconds between LateUpdate checks of the delete button.
    /// </summary>
    private float _updateFrequency = 0.5f;
    private const string DataSourceKey = "ClubDataSourceKey";
    private const string DalviRelSource = "DALVIREL";
    private const string SkyProSource = "SKYPRO";
    /// <summary>
    /// IsIgorSource compares the selected dropdown option's text against this label.
    /// </summary>
    private const string IgorsSource = "CLUB INSIGHTS";
    private const string RMotionSource = "R-MOTION";

    private const string ShowStateName = "Show";
    private const string HideStateName = "Hide";
    /// <summary>
    /// Duration in seconds of the count-up loops and of the label cross-fades.
    /// </summary>
    public const float AnimateTime = 1.5f;

    /// <summary>
    /// Set on the first UpdateClubData or UpdateFlightData call, which first resets every field to
    /// zero.
    /// </summary>
    private bool _inited = false;
    private float _lastUpdateTime = 0;

    /// <summary>
    /// Each handle lets a new update stop the running animation before it starts another; a
    /// finished run sets it back to null.
    /// </summary>
    private Coroutine _animateFlightDataCoroutine;
    private Coroutine _animateClubDataCoroutine;
    public Action OnDataSourceWasChanged;

    public GameObject ContentGO => _contentObject;

    public bool IsSkyProInstructionsActive => _instructionsView.gameObject.activeSelf;
    public bool IsSkyProSource => SkyProBLEManager.IsRunning;
    public bool IsIgorSource => _dataSourceDropdown.options[_dataSourceDropdown.value].text.Equals(IgorsSource);
    /// <summary>
    /// A club counts as selected unless the current club name is exactly "UNDEFINED", the same name
    /// ResetTopData gives the graph views.
    /// </summary>
    private bool IsClubSelected => !CGameManager.instance.GetCurrentClubName().Equals("UNDEFINED");

    /// <summary>
    /// Both 3p source flags are cleared first, so no partner source is active until the user
    /// enables one. The instructions view calls OnSkyProEnableStatusChanged when SkyPro is turned
    /// on or off.
    /// </summary>
    private void Awake()
    {
        ClubData3pSettings.IsSkyProActive = false;
        ClubData3pSettings.IsIgorsActive = false;
        _deleteShotButton.onClick.AddListener(this.OnDeleteShotButtonClick);
        this.ToggleDeleteShotButton(false);
        _closeButton.onClick.AddListener(OnCloseButtonClick);
        _skyProButton.onClick.AddListener(OnSkyProButtonClick);
        CGameManager.instance.UiHolder.ClubPopUpManager.OnClubWasChanged += OnClubWasChanged;

        _instructionsView.RegisterDalviRelEnablingCallback(OnSkyProEnableStatusChanged);
        UpdateReadyStatus();
        _skyProButton.interactable = true;
    }

    private void OnCloseButtonClick()
    {
        SlideInAndOutPanel.HideAll();
    }

    /// <summary>
    /// SkyPro handlers are attached only on the enable path, so they are detached and the service
    /// stopped only if it is still running.
    /// </summary>
    private void OnDestroy()
    {
        CGameManager.instance.UiHolder.ClubPopUpManager.OnClubWasChanged -= OnClubWasChanged;
        if (SkyProBLEManager.IsRunning)
        {
            SkyProBLEManager.OnStatusChanged -= OnSkyProStatusChanged;
            SkyProBLEManager.OnSkyProDataReady -= OnSkyProDataReady;
            SkyProBLEManager.StopService();
        }
    }


    /// <summary>
    /// Checks at most once per _updateFrequency seconds. The delete button shows only when a valid
    /// last shot exists, replay is ready and storage reports the last flight as OK.
    /// </summary>
    private void LateUpdate()
    {
        if (Time.time - _lastUpdateTime > _updateFrequency)
        {
            var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
            this.ToggleDeleteShotButton(flightData != null && flightData.isValid && CGameManager.instance.isReplayReady && CFlightDataStorage.instance.IsLastFlightOk);
            _lastUpdateTime = Time.time;
        }
    }

    /// <summary>
    /// The object is activated before UpdateView because Unity cannot start the animation
    /// coroutines on an inactive GameObject.
    /// </summary>
    public void Show()
    {
        this.gameObject.SetActive(true);
        UpdateView();
        _animator.Play(ShowStateName);
    }

    public void Hide()
    {
        _animator.Play(HideStateName);
    }

    private void Init()
    {
        ResetView();
        _inited = true;
    }

    public void UpdateView()
    {
        _dataContent.alpha = 1f;
        UpdateClubData();
        UpdateFlightData();
    }

    public void ToggleDeleteShotButton(bool isActive)
    {
        _deleteShotButton.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// The spin header, units and arrow follow the spin-axis setting even when there is no shot.
    /// With no shot, the top is zeroed. With no club or incomplete club data, the current numbers
    /// are left as they are. With club data but no flight data, the bottom is zeroed so old
    /// distances do not sit beside new club numbers.
    /// </summary>
    public void UpdateClubData()
    {
        if (!_inited)
        {
            Init();
        }

        var settings = CGameManager.instance.UiHolder.GameSettings;
        _sideSpinHeader.text = settings.IsSpinAxisActive ? "AXIS" : "SIDE";
        _sideSpinUnits.text = settings.IsSpinAxisActive ? "DEG" : "RPM";
        _sideSpinArrow.Arrow.gameObject.SetActive(!settings.IsSpinAxisActive);

        var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flightData == null)
        {
            ResetTopData();
            return;
        }


        if (!IsClubSelected)
        {
            return;
        }

        if (!flightData.IsClubDataComplete)
        {
            return;
        }


        if (!flightData.IsFlightDataComplete)
        {
            ResetBottomData();
        }
        // Stopping the previous run first keeps two count-ups from writing the same labels at
        // once.
        if (_animateClubDataCoroutine != null)
        {
            this.StopCoroutine(_animateClubDataCoroutine);
            _animateClubDataCoroutine = null;
        }

        _animateClubDataCoroutine = this.StartCoroutine(AnimateClubData());

    }

    /// <summary>
    /// Mirrors UpdateClubData with the roles swapped: no shot zeroes the bottom, and complete
    /// flight data without club data zeroes the top before the distances animate.
    /// </summary>
    public void UpdateFlightData()
    {
        if (!_inited)
        {
            Init();
        }

        var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flightData == null)
        {
            ResetBottomData();
            return;
        }


        if (!IsClubSelected)
        {
            return;
        }


        if (!flightData.IsFlightDataComplete)
        {
            return;
        }
        if (!flightData.IsClubDataComplete)
        {
            ResetTopData();
        }
        if (_animateFlightDataCoroutine != null)
        {
            this.StopCoroutine(_animateFlightDataCoroutine);
            _animateFlightDataCoroutine = null;
        }

        _animateFlightDataCoroutine = this.StartCoroutine(AnimateFlightData());

    }

    /// <summary>
    /// Waits half a second, then reads the latest shot again, so it uses whatever is stored at that
    /// moment rather than at call time.
    /// </summary>
    private IEnumerator AnimateFlightData()
    {
        yield return new WaitForSeconds(0.5f);
        if (!_contentObject.activeSelf)
        {
            yield break;
        }


        var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flightData == null)
        {
            _animateFlightDataCoroutine = null;
            yield break;
        }

        _graphView.Setup(flightData);

        // Offline is shown as a rounded magnitude in display units; its sign goes only to the
        // arrow.
        var offline = Math.Abs(Mathf.RoundToInt(UnitsConverter.Instance.GetDistance(flightData.offline)));
        var carry = UnitsConverter.Instance.GetDistance(flightData.carry);
        var roll = UnitsConverter.Instance.GetDistance(flightData.roll);
        var darkGreyColor = new Color32(50, 50, 50, 255);

        _offlineArrow.AnimateArrow(flightData.offline, darkGreyColor);

        // The do-while draws at least one frame. The factor is capped at 1 so the last frame shows
        // exact values. Example: carry 150 and roll 12 at 0.75 s give factor 0.5, showing 75, 6
        // and total 81.
        float animateTime = 0;
        do
        {
            animateTime += Time.deltaTime;
            var evaluatedCoef = animateTime / AnimateTime;
            if (evaluatedCoef > 1f) evaluatedCoef = 1f;

            _offline.text = (offline * evaluatedCoef).ToString("F0");

            _carry.text = Mathf.RoundToInt(carry * evaluatedCoef).ToString();

            _roll.text = Mathf.RoundToInt(roll * evaluatedCoef).ToString();

            // Total adds the two rounded parts, so it always equals the carry and roll shown
            // beside it.
            _total.text = (Mathf.RoundToInt(carry * evaluatedCoef) + Mathf.RoundToInt(roll * evaluatedCoef)).ToString();
            yield return null;
        }
        while (animateTime <= AnimateTime);
        _animateFlightDataCoroutine = null;
    }


    /// <summary>
    /// Same half-second wait and fresh read as AnimateFlightData, then the club side fills the top
    /// panel and the ball-side numbers.
    /// </summary>
    private IEnumerator AnimateClubData()
    {
        yield return new WaitForSeconds(0.5f);
        if (!_contentObject.activeSelf)
        {
            yield break;
        }

        var data = CFlightDataStorage.instance.GetMostRecentFlight();
        if (data == null)
        {
            _animateClubDataCoroutine = null;
            yield break;
        }

        // Each 3p value wins when it has a value; face-to-path falls back to the device's
        // faceAngle field.
        var clubSpeedVal = data.clubHeadSpeed3p ?? data.clubSpeed;
        var dynamicLoft = data.dynamicLoft3p ?? data.dynamicLoft;
        var angleOfAttack = data.attackAngle3p ?? data.attackAngle;
        var swingPath = data.swingPath3p ?? data.swingPath;
        var faceToPath = data.faceToPath3p ?? data.faceAngle;

        // A field is tinted with the partner color only when its own 3p value exists, so one shot
        // can mix colors.
        var textColor3p = ClubData3pSettings.GetTextColorByPartnerId(data.partnerId3p);
        _clubSpeed.color = data.clubHeadSpeed3p.HasValue ? textColor3p : _defaultTextColor;
        _dynamicLoftValue.color = data.dynamicLoft3p.HasValue ? textColor3p : _defaultTextColor;
        _angleOfAttackValue.color = data.attackAngle3p.HasValue ? textColor3p : _defaultTextColor;
        _swingPathValue.color = data.swingPath3p.HasValue ? textColor3p : _defaultTextColor;
        _faceToPathValue.color = data.faceToPath3p.HasValue ? textColor3p : _defaultTextColor;

        _leftGraphView.SetClub(data.clubName, data.isLefty);
        _rightGraphView.SetClub(data.clubName, data.isLefty);

        // A zero-duration fade to 0 hides the labels at once, so the fades below start from
        // invisible.
        _attackOfAngleStringValue.CrossFadeAlpha(0, 0, true);
        _swingPathStringValue.CrossFadeAlpha(0, 0, true);
        _faceToPathStringValue.CrossFadeAlpha(0, 0, true);
        _launchAngleOptimalRange.CrossFadeAlpha(0, 0, true);
        _backSpinOptimalRange.CrossFadeAlpha(0, 0, true);
        _descentAngleOptimalRange.CrossFadeAlpha(0, 0, true);

        // The sign picks the word, and zero counts as UPWARD, INSIDE/OUT or OPEN.
        _attackOfAngleStringValue.text = angleOfAttack < 0 ? "DOWNWARD" : "UPWARD";
        _attackOfAngleStringValue.CrossFadeAlpha(1, AnimateTime, true);
        _swingPathStringValue.text = swingPath < 0 ? "OUTSIDE/IN" : "INSIDE/OUT";
        _swingPathStringValue.CrossFadeAlpha(1, AnimateTime, true);
        _faceToPathStringValue.text = faceToPath < 0 ? "CLOSED" : "OPEN";
        _faceToPathStringValue.CrossFadeAlpha(1, AnimateTime, true);

        // Ranges depend on the club and the ball speed; with no ranges found, every tile compares
        // against 0-0.
        var clubID = Club.GetClubIDFromName(data.clubName);
        var optimalRanges = Club.GetClubOptimalShotRanges(clubID, data.totalSpeedMPH);
        // The last argument is the near-miss margin: 2 for the angles, 500 for backspin.
        UpdateOptimalRanges(_launchAngleOptimalRange, _launchAngleBg, data.launchAngle, optimalRanges == null ? 0 : optimalRanges.MinLaunch, optimalRanges == null ? 0 : optimalRanges.MaxLaunch, 2);
        UpdateOptimalRanges(_backSpinOptimalRange, _backSpinBg, data.backSpin, optimalRanges == null ? 0 : optimalRanges.MinBackspin, optimalRanges == null ? 0 : optimalRanges.MaxBackspin, 500);
        UpdateOptimalRanges(_descentAngleOptimalRange, _descentAngleBg, data.descentAngle, optimalRanges == null ? 0 : optimalRanges.MinLanding, optimalRanges == null ? 0 : optimalRanges.MaxLanding, 2);

        var darkGreyColor = new Color32(50, 50, 50, 255);

        _angleOfAttackArrow.AnimateArrow(angleOfAttack, darkGreyColor);
        _sideSpinArrow.AnimateArrow(data.sideSpin, darkGreyColor);
        _sideAngleArrow.AnimateArrow(data.side, darkGreyColor);

        float animateTime = 0;

        var settings = CGameManager.instance.UiHolder.GameSettings;
        // The spin value is chosen once, so changing the setting mid-animation does not switch the
        // number being counted.
        var spinValue = settings.IsSpinAxisActive ? data.spinAxis : data.sideSpin;

        do
        {
            animateTime += Time.deltaTime;
            var evaluatedCoef = animateTime / AnimateTime;
            if (evaluatedCoef > 1f) evaluatedCoef = 1f;

            _dynamicLoftValue.text = (dynamicLoft * evaluatedCoef).ToString("F1");
            // Angle of attack is shown as a magnitude; the word and arrow carry its direction.
            _angleOfAttackValue.text = (Math.Abs(angleOfAttack) * evaluatedCoef).ToString("F1");
            _swingPathValue.text = (swingPath * evaluatedCoef).ToString("F1");
            _faceToPathValue.text = (faceToPath * evaluatedCoef).ToString("F1");
            _launchAngle.text = string.Format("{0:F0}°", data.launchAngle * evaluatedCoef);
            _backSpin.text = (data.backSpin * evaluatedCoef).ToString("F0");
            _descentAngle.text = string.Format("{0:F0}°", data.descentAngle * evaluatedCoef);
            _leftGraphView.UpdateView(dynamicLoft * evaluatedCoef, angleOfAttack * evaluatedCoef, data.isLefty);
            _rightGraphView.UpdateView(swingPath * evaluatedCoef, faceToPath * evaluatedCoef, data.isLefty);
            // Speeds are scaled before unit conversion on every frame, so the count-up ends on the
            // converted final value.
            _clubSpeed.text = UnitsConverter.Instance.GetSpeed(clubSpeedVal * evaluatedCoef).ToString("F0");
            _ballSpeed.text = UnitsConverter.Instance.GetSpeed(data.totalSpeedMPH * evaluatedCoef).ToString("F0");
            _sideSpin.text = Math.Abs(spinValue * evaluatedCoef).ToString("F0");
            _sideAngle.text = Math.Abs(data.side * evaluatedCoef).ToString("F0");
            yield return null;
        }
        while (animateTime <= AnimateTime);

        _animateClubDataCoroutine = null;
    }


    /// <summary>
    /// Compares rounded integers: yellow when outside the range by no more than closeRange, green
    /// when inside, red otherwise. Example with range 10-14 and margin 2: 8.6 rounds to 9 and is
    /// yellow, 12 is green, 17 is red. With a 0-0 range, 0 is green.
    /// </summary>
    private void UpdateOptimalRanges(Text range, Image bg, float val, float minVal, float maxVal, float closeRange)
    {
        range.text = string.Format("{0:F0}-{1:F0}", minVal, maxVal);
        range.CrossFadeAlpha(1, AnimateTime, true);

        var yellowColor = new Color32(220, 196, 000, 255);
        var greenColor = new Color32(130, 183, 2, 255);
        var redColor = new Color32(184, 45, 45, 255);

        var newColor = redColor;
        var valInt = Mathf.RoundToInt(val);
        var minValInt = Mathf.RoundToInt(minVal);
        var maxValInt = Mathf.RoundToInt(maxVal);

        if ((valInt < minValInt && minValInt - valInt <= closeRange) || (valInt > maxValInt && valInt - maxValInt <= closeRange))
        {
            newColor = yellowColor;
        }
        else if (Mathf.RoundToInt(val) >= Mathf.RoundToInt(minVal) && Mathf.RoundToInt(val) <= Mathf.RoundToInt(maxVal))
        {
            newColor = greenColor;
        }
        bg.color = newColor;
    }
    
    /// <summary>
    /// Handlers are attached before the service starts so no early event is missed, and detached
    /// before it stops. The SkyPro flag and the button text are then updated to match.
    /// </summary>
    private void OnSkyProEnableStatusChanged(bool enabled)
    {
        if (enabled)
        {
            SkyProBLEManager.OnSkyProDataReady += OnSkyProDataReady;
            SkyProBLEManager.OnStatusChanged += OnSkyProStatusChanged;
            SkyProBLEManager.StartService();
        }
        else
        {
            SkyProBLEManager.OnSkyProDataReady -= OnSkyProDataReady;
            SkyProBLEManager.OnStatusChanged -= OnSkyProStatusChanged;
            SkyProBLEManager.StopService();
        }

        ClubData3pSettings.IsSkyProActive = enabled;
        UpdateReadyStatus();
    }

    /// <summary>
    /// Ignored during replay. The readings go into the stored shot only when logged in, but always
    /// into the in-memory flight.
    /// </summary>
    private void OnSkyProDataReady(SkyProClubData skyProClubData)
    {
        if (CGameManager.instance.IsReplay)
        {
            return;
        }

        var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
        var isSourceSkyPro = ClubData3pSettings.IsSkyProActive;
        if (isSourceSkyPro && flightData != null)
        {
            if (LoginManager.IsUserLoggedIn)
            {
                var shot = SessionAndActivityManager.Instance.GetLastShotFromCurrentActivity();
                shot.RemoteId3p = "SKYPRO_REMOTE";
                shot.PartnerId3p = SkyProSource;
                shot.AttackAngle3p = skyProClubData.AngleOfAttack;
                shot.ClubHeadSpeed3p = skyProClubData.ClubSpeed;
                shot.DynamicLoft3p = skyProClubData.DynamicLoft;
                DatabaseManager.Update(shot);
            }

            flightData.remoteId3p = "SKYPRO_REMOTE";
            flightData.partnerId3p = SkyProSource;
            flightData.attackAngle3p = skyProClubData.AngleOfAttack;
            flightData.clubHeadSpeed3p = skyProClubData.ClubSpeed;
            flightData.dynamicLoft3p = skyProClubData.DynamicLoft;
            // Marking club data complete lets UpdateClubData get past its completeness check and
            // draw the SkyPro values.
            flightData.IsClubDataComplete = true;

            this.UpdateClubData();
        }

        // Each reading is logged whether or not it was applied.
        AppLog.Log("+++++++ SKYPRO CLUB DATA ++++++++", true);
        AppLog.Log($"Angle of Attack: {skyProClubData.AngleOfAttack:F2}", true);
        AppLog.Log($"Clubhead Speed: {skyProClubData.ClubSpeed:F2}", true);
        AppLog.Log($"Dynamic Loft: {skyProClubData.DynamicLoft:F2}", true);
        AppLog.Log("+++++++ END ++++++++", true);
    }

    /// <summary>
    /// The instructions view shows ready only when the service is both running and ready; the
    /// button text follows only the running state.
    /// </summary>
    private void UpdateReadyStatus()
    {
        _instructionsView.SetReadyStatus(SkyProBLEManager.IsRunning && SkyProBLEManager.IsReady);
        _skyProButtonText.text = SkyProBLEManager.IsRunning ? "DISABLE SKYPRO" : "ENABLE SKYPRO";
    }

    private void ResetView()
    {
        ResetTopData();
        ResetBottomData();
    }
    /// <summary>
    /// Also zeroes ball-side fields such as launch angle, backspin and ball speed. It ends by
    /// calling OnClubWasChanged, so the block window and graph clubs follow the current selection.
    /// </summary>
    private void ResetTopData()
    {
        _angleOfAttackValue.text = _dynamicLoftValue.text = _swingPathValue.text = _faceToPathValue.text = "0.0";
        _leftGraphView.SetClub("UNDEFINED", false);
        _rightGraphView.SetClub("UNDEFINED", false);
        _leftGraphView.UpdateView(0, 0, false);
        _rightGraphView.UpdateView(0, 0, false);

        _attackOfAngleStringValue.text = _faceToPathStringValue.text = _swingPathStringValue.text = string.Empty;

        _launchAngleOptimalRange.text = _backSpinOptimalRange.text = _descentAngleOptimalRange.text = string.Format("{0:F0}-{1:F0}", 0, 0);
        _launchAngleBg.color = _backSpinBg.color = _descentAngleBg.color = _greyColor;

        _launchAngle.text = string.Format("{0:F0}°", 0);
        _backSpin.text = "0";
        _descentAngle.text = string.Format("{0:F0}°", 0);

        _clubSpeed.text = _ballSpeed.text = _sideSpin.text = _sideAngle.text = "0";

        _sideAngleArrow.ResetArrow();
        _sideSpinArrow.ResetArrow();
        _angleOfAttackArrow.ResetArrow();
        OnClubWasChanged();
    }

    /// <summary>
    /// With hide true the distance texts become empty instead of "0".
    /// </summary>
    private void ResetBottomData(bool hide = false)
    {
        _offline.text = _carry.text = _roll.text = _total.text = !hide ? "0" : string.Empty;
        _graphView.ResetView();
        _offlineArrow.ResetArrow();
    }

    private void OnDeleteShotButtonClick()
    {
        var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
        CGameManager.instance.UiHolder.NumericDisplays.DeleteShot(flightData);
    }

    /// <summary>
    /// Shows the spinner while a SkyPro read is in progress, checking every half second, then
    /// redraws the whole view.
    /// </summary>
    private IEnumerator WaitForSkyProData(float windowDuration = 0)
    {
        _spinnerObject.SetActive(true);
        while (SkyProBLEManager.IsReadInProgress)
        {
            yield return new WaitForSeconds(0.5f);
        }
        _spinnerObject.SetActive(false);
        UpdateView();
    }

    /// <summary>
    /// With no shot stored, the graph views show the currently selected club, drawn with the lefty
    /// flag false.
    /// </summary>
    private void OnClubWasChanged()
    {
        _blockWindow.SetActive(!IsClubSelected);

        var flightData = CFlightDataStorage.instance.GetMostRecentFlight();
        if (flightData == null)
        {
            _leftGraphView.SetClub(CGameManager.instance.GetCurrentClubName(), false);
            _rightGraphView.SetClub(CGameManager.instance.GetCurrentClubName(), false);
        }
    }

    private void OnSkyProStatusChanged(bool status)
    {
        UpdateReadyStatus();
    }

    /// <summary>
    /// A running service is turned off here; otherwise the instructions view opens, and its
    /// callback does the enabling.
    /// </summary>
    private void OnSkyProButtonClick()
    {
        if (SkyProBLEManager.IsRunning)
        {
            OnSkyProEnableStatusChanged(false);
        }
        else
        {
            _instructionsView.gameObject.SetActive(true);
        }
    }
}
