using Security;
using UnityEngine;

/// <summary>
/// Base of the connection status views. It follows the launch monitor's link state and shows it
/// through the matching Update*State hook: on the first frame it is active, on every change of
/// state, and again whenever it is re-enabled. Changes are shown in Update, after the views' own
/// Start has set their defaults. It uses OnEnable and Update only, because the views declare
/// their own Start and OnDisable.
/// </summary>
public abstract class UIConnectionStatusBase : MonoBehaviour
{
    [SerializeField] protected Color connectedColor = new Color(0.54901963f, 0.7764706f, 0.007843138f);
    [SerializeField] protected Color notConnectedColor = new Color(218 / 255f, 54 / 255f, 39 / 255f);
    [SerializeField] protected Color licenseCheckingColor = Color.yellow;

    private ConnectionState? _shownState;

    private void OnEnable()
    {
        _shownState = null;
    }

    private void Update()
    {
        var state = SecurityWrapperService.Instance.ConnectionState;
        if (state == _shownState)
            return;

        _shownState = state;

        switch (state)
        {
            case ConnectionState.Discovering:
                UpdateDiscoveringState();
                break;
            case ConnectionState.LicenseChecking:
                UpdateLicenseCheckingState();
                break;
            case ConnectionState.Connected:
                UpdateConnectedState();
                break;
            default:
                UpdateNotConnectedState();
                break;
        }
    }

    protected abstract void UpdateDiscoveringState();

    protected abstract void UpdateConnectedState();

    protected abstract void UpdateLicenseCheckingState();

    protected abstract void UpdateNotConnectedState();
}
