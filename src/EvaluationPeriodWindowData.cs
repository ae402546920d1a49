/*
 * Shows a license warning window built from an MMSLicense and hides it when its countdown runs
 * out, when the background is clicked, or after the register-device button opens the device
 * registration view. Show fills the text and starts the countdown. Update must be called every
 * frame to count it down. Hide sets _isHidden so that Update stops hiding the window again.
 */
using System;
using DalviRelWrapper;
using DalviRelWrapper.DalviRelSW;
using Styles;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[Serializable]
public class EvaluationPeriodWindowData
{
    public EvaluationPeriodWindowUI Ui;
    public Action OnRegisterDeviceClick;

    private float _delayTime;
    private bool _isHidden;
    private STSWMMSValidationResultType _validationResult;

    public void Show(MMSLicense license, float delay = 5f)
    {
        // A window that is already visible keeps its current text and countdown, and a second Show
        // is ignored.
        if (Ui.Root.activeSelf)
        {
            return;
        }

        if( string.IsNullOrEmpty(license.Body) || string.IsNullOrEmpty(license.Header) )
        {
            return;
        }

        _isHidden = false;
        _validationResult = license.ValidationResult;

        Ui.Root.SetActive( true );

        // A delay of zero or less keeps the old value. After a Hide that value is already below
        // zero, so the next Update hides the window again.
        if (delay > 0f)
        {
            _delayTime = delay;
        }

        Ui.Header.text = license.Header;
        Ui.WarningText.text = license.Body;
        // The register button is shown only for the blocking not-registered result.
        Ui.RegisterDeviceButton.gameObject.SetActive( license.ValidationResult == STSWMMSValidationResultType.STSW_VALIDATION_DEVICE_NOT_REGISTERED_BLOCK);
        Ui.RegisterDeviceButton.onClick.AddListener(OnRegisterDeviceButtonClicked);
    }

    public void Hide()
    {
        _isHidden = true;
        Ui.Root.SetActive(false);
        _delayTime = -0.1f;
    }

    public void Update()
    {
        _delayTime -= Time.deltaTime;
        if (_delayTime < 0 && !_isHidden )
        {
            Hide();
        }
    }

    public void OnBackgroundButtonClicked()
    {
        // For that same blocking result, background clicks are ignored, so only the register
        // button can close the window.
        if (_validationResult == STSWMMSValidationResultType.STSW_VALIDATION_DEVICE_NOT_REGISTERED_BLOCK)
        {
            return;
        }

        Hide();
    }

    public void OnRegisterDeviceButtonClicked()
    {
        var drView = UnityEngine.Object.FindObjectOfType<DeviceRegistrationView>();
        if (null != drView)
        {
            drView.Show(true);
        }

        Hide();
    }
}
