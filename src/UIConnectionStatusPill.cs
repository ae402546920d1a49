/*
 * Shows connection status as a pill with a text label and a two-sided fill, overriding the four
 * state hooks of UIConnectionStatusBase. Each hook sets the label and starts a fill toward a
 * base-class color with the shared curve. Discovering and not connected both use the not-connected
 * color. When connected, the label names the connection mode reported by SecurityWrapperService.
 */
using Security;
using DalviRelWrapper;
using UnityEngine;
using UnityEngine.UI;

public class UIConnectionStatusPill : UIConnectionStatusBase
{
    private const string DirectMode = "DIRECT MODE";
    private const string NetworkMode = "NETWORK MODE";
    private const string UsbMode = "USB MODE";
    private const string UnknownMode = "CONNECTED";
    private const string NotConnectedLabel = "NOT CONNECTED";
    private const string DiscoveringLabel = "DISCOVERING...";
    private const string LicenseCheckLabel = "PLEASE WAIT";

    [SerializeField] private Image _pillBackground;
    [SerializeField] private Text _connStatusText;
    [SerializeField] private AnimationCurve _fillCurve;
    [SerializeField] private TwoSidesFillImage _fillImage;

    protected override void UpdateDiscoveringState()
    {
        _connStatusText.text = DiscoveringLabel;
        _fillImage.PlayFillAnimation(notConnectedColor, _fillCurve);
    }

    protected override void UpdateConnectedState()
    {
        // The mode is read only on entering the connected state, so a later change of mode shows
        // only on the next connected update.
        _connStatusText.text = GetConnectionType();
        _fillImage.PlayFillAnimation(connectedColor, _fillCurve);
    }

    protected override void UpdateLicenseCheckingState()
    {
        _connStatusText.text = LicenseCheckLabel;
        _fillImage.PlayFillAnimation(licenseCheckingColor, _fillCurve);
    }

    protected override void UpdateNotConnectedState()
    {
        _connStatusText.text = NotConnectedLabel;
        _fillImage.PlayFillAnimation(notConnectedColor, _fillCurve);
    }

    private string GetConnectionType()
    {
        // Direct, network and USB each map to their own mode label. Any other connection type
        // falls through to the generic CONNECTED label.
        switch (SecurityWrapperService.Instance.ConnectionType)
        {
            case RIPEBoxConnectionType.RIPE_BOX_CONNECTION_DIRECT_MODE:
                return DirectMode;
                

            case RIPEBoxConnectionType.RIPE_BOX_CONNECTION_NETWORK_MODE:
                return NetworkMode;


            case RIPEBoxConnectionType.RIPE_BOX_CONNECTION_USB_MODE:
                return UsbMode;
              
        }

        return UnknownMode;
    }
}
