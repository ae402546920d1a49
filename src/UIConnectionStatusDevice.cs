/*
 * Shows connection status as a device icon with a circular fill, overriding the four state hooks
 * of UIConnectionStatusBase. Each hook plays an animator state and starts a fill toward that
 * state's color from the base class, using the shared curve. It also sets the icon to black or
 * white. Only discovering plays the Discovering animation; discovering and not connected share the
 * not-connected color and a black icon.
 */
using Security;
using DalviRelWrapper;
using UnityEngine;
using UnityEngine.UI;

public class UIConnectionStatusDevice : UIConnectionStatusBase
{
    private string NormalState = "Normal";
    private string DiscoveringState = "Discovering";
    [SerializeField] private Image _deviceBackground;
    [SerializeField] private Image _deviceIcon;
    [SerializeField] private Animator _animator;
    [SerializeField] private AnimationCurve _fillCurve;
    [SerializeField] private CircularFillImage _circularFill;

    protected override void UpdateDiscoveringState()
    {
        _animator.Play(DiscoveringState);
        _circularFill.PlayFillAnimation(notConnectedColor, _fillCurve);
        _deviceIcon.color = Color.black;
    }

    protected override void UpdateConnectedState()
    {
        _animator.Play(NormalState);
        _circularFill.PlayFillAnimation(connectedColor, _fillCurve);
        _deviceIcon.color = Color.white;
    }

    protected override void UpdateLicenseCheckingState()
    {
        _animator.Play(NormalState);
        _circularFill.PlayFillAnimation(licenseCheckingColor, _fillCurve);
        _deviceIcon.color = Color.white;
    }

    protected override void UpdateNotConnectedState()
    {
        _animator.Play(NormalState);
        _circularFill.PlayFillAnimation(notConnectedColor, _fillCurve);
        _deviceIcon.color = Color.black;
    }
}
