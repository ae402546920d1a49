/*
 * Drives a panel that shows the connected device's roll and tilt and switches an alignment mode
 * through a slider. Connection events from the security service toggle the level button and reset
 * the slider. While the panel is shown and the device is connected, the angle labels refresh every
 * frame. Turning alignment mode on starts a coroutine that turns it off again after sixty seconds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using System.Collections;

public class UIUnitLevelingView : MonoBehaviour
{
    private const string DegreeSymbol = "°";
    const float AutoStopAlignmentModeTimeout = 60f;

    [SerializeField] private GameObject _deviceLevelButton;
    [SerializeField] private GameObject _view;

    [SerializeField] private Button _closeBtn;
    [SerializeField] private Text _rollLabel;
    [SerializeField] private Text _tiltLabel;
    [SerializeField] private Slider _alignmentToggle;
    [SerializeField] private GameObject _alignmentModeWarningPanel;

    /// <summary>
    /// Handle of the running timeout, kept so that re-enabling or disabling the mode can stop it.
    /// </summary>
    private Coroutine _alighmentModeAutoStopCoroutine;
    private bool _isActive;

    private void Start()
    {
        _deviceLevelButton.SetActive(false);

        _alignmentToggle.value = _alignmentToggle.minValue;

        Security.SecurityWrapperService.Instance.OnConnected += UpdateView;
        Security.SecurityWrapperService.Instance.OnDisconnected += UpdateView;

        // Setting the slider value in code also fires this listener whenever the value actually
        // changes.
        _alignmentToggle.onValueChanged.AddListener((float val) => SetAlignmentMode());

        UpdateView();
    }

    private void OnDestroy()
    {
        Security.SecurityWrapperService.Instance.OnConnected -= UpdateView;
        Security.SecurityWrapperService.Instance.OnDisconnected -= UpdateView;
    }

    private void UpdateView()
    {
        _deviceLevelButton.SetActive(Security.SecurityWrapperService.Instance.IsConnected);

        // On connect, the slider returns to its minimum and the warning hides. On disconnect, only
        // the button is hidden.
        if (Security.SecurityWrapperService.Instance.IsConnected)
        {
            _alignmentToggle.value = _alignmentToggle.minValue;
            _alignmentModeWarningPanel.SetActive(false);
        }
    }

    private void Update()
    {
        if (_isActive && Security.SecurityWrapperService.Instance.IsConnected)
        {
            // Angles are formatted without decimals, so a roll of 2.6 shows as "3 °".
            _rollLabel.text = $"{Security.SecurityWrapperService.Instance.BoxRoll:0} {DegreeSymbol}";
            _tiltLabel.text = $"{Security.SecurityWrapperService.Instance.BoxTilt:0} {DegreeSymbol}";
        }
    }

    public void LevelButtonClicked()
    {
        Show();
    }

    public void SetAlignmentMode()
    {
        // The mode counts as on only at a slider value of 1 or above. On a 0–1 slider, that means
        // only at its top.
        bool enabled = _alignmentToggle.value >= 1;

        _closeBtn.interactable = !enabled;
        _alignmentModeWarningPanel.SetActive(enabled);

        // The close button and warning panel change even when disconnected; only the device
        // command is skipped.
        if (Security.SecurityWrapperService.Instance.IsConnected)
            Security.SecurityWrapperService.Instance.SetAlignmentMode(enabled);

        // Enabling again restarts the timer.
        if (enabled)
        {
            if (_alighmentModeAutoStopCoroutine != null)
                StopCoroutine(_alighmentModeAutoStopCoroutine);
            _alighmentModeAutoStopCoroutine = StartCoroutine(AutoStopAlignmentMode(AutoStopAlignmentModeTimeout));
        }
        else if (_alighmentModeAutoStopCoroutine != null)
        {
            StopCoroutine(_alighmentModeAutoStopCoroutine);
            _alighmentModeAutoStopCoroutine = null;
        }
    }

    public void Show()
    {
        _isActive = true;
        _view.SetActive(true);
    }

    public void Hide()
    {
        _isActive = false;
        _view.SetActive(false);
    }

    private System.Collections.IEnumerator AutoStopAlignmentMode(float seconds)
    {
        // After the wait, the slider is forced to 0, which switches the mode off through
        // SetAlignmentMode.
        yield return new WaitForSeconds(seconds);

        _alignmentToggle.value = 0f;
        SetAlignmentMode();
    }

    private void InitializeEventTrigger()
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener(delegate
        {
            // A value of 1 or more becomes 0, and anything lower becomes 1.
            _alignmentToggle.value = _alignmentToggle.value >= 1f ? 0 : 1;
            SetAlignmentMode();
        });

        _alignmentToggle.gameObject.AddComponent<EventTrigger>().triggers.Add(entry);
    }
}
