/*
 * Runs both account flows inside one view. Open hides the calling screen and remembers it so Close
 * can bring it back, and ShowScreen keeps just one of the four screens visible. Sign-up checks
 * screen 1 in NextStep, then screen 2, the two password fields and the terms toggle in
 * SubmitRegistration, before posting the form under the loading screen. Each web-service callback
 * hides the loading screen, then either shows a mapped error and stays put, or moves on: Close
 * after registering, the confirmation screen after a reset request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens in place of the login screen for a new account or a forgotten password. Sign-up runs
/// RegistrationScreen1, then RegistrationScreen2 with the password and the terms, and sends the account
/// to the web service. Forgot password runs ForgotPasswordScreen1, then ForgotPasswordScreen2.
/// </summary>
public class RegistrationView : MonoBehaviour
{
    public static readonly Color ErrorFillColor = new Color(1f, 0f, 0f, 0.5f);
    public static readonly Color ErrorTextColor = new Color(1f, 0.2f, 0.2f, 1f);
    public static readonly Color NormalTextColor = Color.white;

    const string sError_PasswordEmpty = "Please enter a password.";
    const string sError_PasswordMismatch = "The passwords do not match.\nPlease type the same password twice.";
    const string sError_TermsNotAccepted = "Please read and accept the Terms of Use.";
    const string sError_EmailRegistered = "An account with this email address already exists.";
    const string sError_EmailNotFound = "No account was found for this email address.";
    const string sError_Server = "The request could not be completed.\nPlease check your network and try again.";
    /// <summary>
    /// {0} is filled in OnPasswordResetResponse with the trimmed address that SendPasswordReset
    /// sent.
    /// </summary>
    const string sPasswordSent = "Instructions to reset your password have been sent to\n{0}";

    [SerializeField]
    private RegistrationScreen1 _registrationScreen1;
    [SerializeField]
    private RegistrationScreen2 _registrationScreen2;
    [SerializeField]
    private OnRegestrationReadLicense _licenseReader;
    [SerializeField]
    private InputField _password;
    [SerializeField]
    private InputField _confirmPassword;
    [SerializeField]
    private Text _errorLabel;
    [SerializeField]
    private ForgotPasswordScreen1 _forgotPasswordScreen1;
    [SerializeField]
    private ForgotPasswordScreen2 _forgotPasswordScreen2;
    [SerializeField]
    private GameObject _loadingScreen;

    /// <summary>
    /// Set only by Open; Close reactivates it, so Close before either Start method has run would
    /// throw on a null reference.
    /// </summary>
    private GameObject _callerScreen;

    public void AccountRegistrationStart(GameObject callerScreen)
    {
        Open(callerScreen);

        // Everything from an earlier, abandoned attempt is wiped, including the accepted terms, so
        // each sign-up starts blank.
        _registrationScreen1.ClearScreen();
        _registrationScreen2.ClearScreen();
        _password.text = _confirmPassword.text = string.Empty;
        _licenseReader.acceptToggle.isOn = false;

        ShowScreen(_registrationScreen1.gameObject);
    }

    public void ForgotPassWordStart(GameObject callerScreen)
    {
        Open(callerScreen);

        _forgotPasswordScreen1.ResetScreen();

        ShowScreen(_forgotPasswordScreen1.gameObject);
    }

    #region ButtonCalls

    /// <summary>
    /// Goes on to the second step only when the first has no errors.
    /// </summary>
    public void NextStep()
    {
        // A true result means screen 1 reported errors, so the user stays on it.
        if (_registrationScreen1.CheckErrors())
        {
            return;
        }

        ShowScreen(_registrationScreen2.gameObject);
    }

    public void PreviousStep()
    {
        ShowScreen(_registrationScreen1.gameObject);
    }

    /// <summary>
    /// Sends the account once the address, the password and the terms pass their checks.
    /// </summary>
    public void SubmitRegistration()
    {
        // Cleared first so a message from an earlier failed attempt does not linger.
        HideError();

        if (_registrationScreen2.CheckErrors())
        {
            return;
        }

        // Both fields are trimmed before comparing, so "abc " and " abc" match, and a password of
        // only spaces counts as empty.
        var password = _password.text.Trim();
        if (string.IsNullOrEmpty(password))
        {
            ShowError(sError_PasswordEmpty);
            return;
        }

        if (password != _confirmPassword.text.Trim())
        {
            ShowError(sError_PasswordMismatch);
            return;
        }

        // The checks run in order and stop at the first failure, so only one message shows at a
        // time.
        if (!_licenseReader.acceptToggle.isOn)
        {
            ShowError(sError_TermsNotAccepted);
            return;
        }

        var screen1 = _registrationScreen1;
        var screen2 = _registrationScreen2;
        // wherefound sends the dropdown index as a number, gender is "F" whenever Male is off, and
        // lefthanded is the literal "true" or "false".
        var args = new Dictionary<string, string>
        {
            { "firstname", screen1.FirstName.text.Trim() },
            { "lastname", screen1.LastName.text.Trim() },
            { "phone", screen1.Telephone.text.Trim() },
            { "email", screen1.Email.text.Trim() },
            { "wherefound", screen1.WhereFindUs.value.ToString() },
            { "gender", screen1.Male.isOn ? "M" : "F" },
            { "lefthanded", screen1.LeftHandToggle.isOn ? "true" : "false" },
            { "address1", screen2.Address1.text.Trim() },
            { "address2", screen2.Address2.text.Trim() },
            { "city", screen2.City.text.Trim() },
            { "country", CodeOf(screen2.CountryCodes, screen2.CountryValue) },
            { "state", CodeOf(screen2.StateCodes, screen2.StateValue) },
            { "zip", screen2.Zip.text.Trim() },
            { "password", password }
        };

        // Stays up until OnRegistrationResponse hides it.
        _loadingScreen.SetActive(true);
        WebService.CallWebService(ServerRequest.RegisterUser, args, OnRegistrationResponse);
    }

    public void SendPasswordReset()
    {
        if (_forgotPasswordScreen1.CheckErrors())
        {
            return;
        }

        var email = _forgotPasswordScreen1.ResetPasswordEmail.text.Trim();
        var args = new Dictionary<string, string>
        {
            { "email", email }
        };

        _loadingScreen.SetActive(true);
        // The lambda captures the address sent, so the confirmation names it even if the field
        // changes before the reply.
        WebService.CallWebService(ServerRequest.ForgotPassword, args, response => OnPasswordResetResponse(response, email));
    }

    /// <summary>
    /// Returns to the screen that opened this view.
    /// </summary>
    public void Close()
    {
        // The loading screen is hidden too, so closing mid-request leaves no overlay.
        _loadingScreen.SetActive(false);
        gameObject.SetActive(false);
        _callerScreen.SetActive(true);
    }

    #endregion ButtonCalls

    void Open(GameObject callerScreen)
    {
        // The view is activated before the caller is hidden, so the UI is never left with neither
        // showing.
        _callerScreen = callerScreen;
        _loadingScreen.SetActive(false);
        gameObject.SetActive(true);
        callerScreen.SetActive(false);
    }

    /// <summary>
    /// Shows one screen of the view and hides the others and the error text.
    /// </summary>
    void ShowScreen(GameObject screen)
    {
        HideError();
        // Matched by reference; a screen that is none of the four hides them all.
        _registrationScreen1.gameObject.SetActive(screen == _registrationScreen1.gameObject);
        _registrationScreen2.gameObject.SetActive(screen == _registrationScreen2.gameObject);
        _forgotPasswordScreen1.gameObject.SetActive(screen == _forgotPasswordScreen1.gameObject);
        _forgotPasswordScreen2.gameObject.SetActive(screen == _forgotPasswordScreen2.gameObject);
    }

    void OnRegistrationResponse(WebServiceResponse response)
    {
        _loadingScreen.SetActive(false);

        if (!response.Success)
        {
            // On failure the user stays on screen 2 with the message in the shared error label.
            ShowError(GetErrorMessage(response.Code));
            return;
        }

        Close();
    }

    void OnPasswordResetResponse(WebServiceResponse response, string email)
    {
        _loadingScreen.SetActive(false);

        if (!response.Success)
        {
            // Reset errors show on the first forgot-password screen itself, not in _errorLabel.
            _forgotPasswordScreen1.ShowError(GetErrorMessage(response.Code));
            return;
        }

        _forgotPasswordScreen2.PasswordSentLabel.text = string.Format(sPasswordSent, email);
        ShowScreen(_forgotPasswordScreen2.gameObject);
    }

    void ShowError(string error)
    {
        _errorLabel.text = error;
        _errorLabel.gameObject.SetActive(true);
    }

    void HideError()
    {
        _errorLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The code of a country or state name; empty when none is chosen.
    /// </summary>
    static string CodeOf(Dictionary<string, string> codes, string name)
    {
        string code;
        // A null table or a name missing from it both give an empty string.
        return codes != null && codes.TryGetValue(name, out code) ? code : string.Empty;
    }

    static string GetErrorMessage(int errorCode)
    {
        // Any code other than these two, unknown ones included, gets the generic network message.
        switch (errorCode)
        {
            case (int)ErrorCodes.EMAIL_ALREADY_REGISTERED: return sError_EmailRegistered;
            case (int)ErrorCodes.EMAIL_NOT_FOUND: return sError_EmailNotFound;
        }

        return sError_Server;
    }
}
