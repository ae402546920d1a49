using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The device-registration form, opened by the evaluation-period window's register button. The view
/// stays active so that window can find it; Show opens and closes the form panel.
/// </summary>
public class DeviceRegistrationView : MonoBehaviour
{
    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private InputField _esnInput;

    [SerializeField]
    private Text _errorText;

    public void Show(bool show)
    {
        _esnInput.text = string.Empty;
        _errorText.gameObject.SetActive(false);
        _panel.SetActive(show);
    }

    #region ButtonCalls

    /// <summary>
    /// Registers the device under the signed-in user's customer id.
    /// </summary>
    public void Submit()
    {
        _errorText.gameObject.SetActive(false);

        var customerId = LoginManager.IsUserLoggedIn ? LoginManager.UserData.Id.ToString() : string.Empty;
        DeviceRegistration.RegisterZenneto(_esnInput.text.Trim(), customerId, OnRegistrationFinished, OnRegistrationError);
    }

    public void Cancel()
    {
        Show(false);
    }

    #endregion ButtonCalls

    void OnRegistrationFinished()
    {
        Show(false);
    }

    void OnRegistrationError(string error)
    {
        _errorText.text = error;
        _errorText.gameObject.SetActive(true);
    }
}
