/*
 * Login panel that shows or hides its form through an Animator and a loading overlay, reacting to
 * LoginManager's auth events and to its own button handlers. Awake subscribes to the static events
 * and OnDestroy removes them, so the handlers are detached when the panel is destroyed. Submit
 * checks the trimmed input, clears the password field, hides the form behind the loading overlay
 * and passes the credentials to LoginManager along with the same completion and failure handlers.
 * A failure shows the form again with a message and tinted inputs; success or skipping hides it
 * and, when the security service is connected, sends the player's handedness.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoginScreenView : MonoBehaviour
{
    const string sError_NoNetwork = "Username and password cannot be verified.\nPlease check your network and try again.";
    const string sError_BlankData = "Username or password empty.\nPlease fill in Username and Password before submitting.";
    const string sError_CredentialsFailed = "Username and password were invalid.\nPlease check your username and password and try again.";
    const string sError_UserNotInDB = "Username did not match previously logged in users.\nPlease log in online through this app at least once.";
    const string sError_AutoLoginNotSupported = "Network not found.  Auto Login requires an internet connection to work.\n Either verify you have a valid internet connection or provide your password for Offline Login.";
    const string sError_GUIDEmpty = "Unknown Error, Data returned NULL";
    const string sError_LoginError = "Network Error: Please disconnect from the internet and Log In,\nor try again later.";
    const string AnimatorShowState = "Show";
    const string AnimatorHideState = "Hide";

    [SerializeField]
    private InputField _usernameInput;
    [SerializeField]
    private InputField _passwordInput;
    [SerializeField]
    private Toggle _rememberMeToggle;
    [SerializeField]
    private Text _userFeedback;
    [SerializeField]
    private GameObject _loadingScreen;
    [SerializeField]
    private RegistrationView _registrationView;


    private Animator _animator;
    /// <summary>
    /// Hide compares against this to avoid replaying the Hide animation.
    /// </summary>
    private string _currentAnimatorState;
    private Color _inputsNormalColor;

    void Awake()
    {
        _animator = GetComponent<Animator>();
        // Read before any error tint is applied, so clearing an error can restore it.
        _inputsNormalColor = _usernameInput.GetComponent<Image>().color;

        LoginManager.OnStartAuthProcess += OnStartAuthProcess;
        LoginManager.OnUserLogInComplete += UserLogInComplete;
        LoginManager.OnUserLogInFail += OnUserLogInFail;

        // Switches on Tab navigation through TabSelector's static flag.
        TabSelector.IsEnabled = true;
    }

    void Start()
    {
        ClearAuthenticationError();
        UpdateRememberMeToggle(LoginManager.RememberUser);

        // With a session present or login skipped, the Show animation is not played and only the
        // loading overlay is turned off.
        if (LoginManager.IsUserLoggedIn || LoginManager.IsUserSkippedLogIn)
        {
            _loadingScreen.SetActive(false);
        }
        else
        {
            PlayAnimatorState(AnimatorShowState);
        }
    }

    void OnDestroy()
    {
        LoginManager.OnStartAuthProcess -= OnStartAuthProcess;
        LoginManager.OnUserLogInComplete -= UserLogInComplete;
        LoginManager.OnUserLogInFail -= OnUserLogInFail;
    }

    void OnUserLogInFail(LoginManager.AuthErrorCode errorCode, string error)
    {
        PlayAnimatorState(AnimatorShowState);
        _loadingScreen.SetActive(false);
        // Error codes other than these two set no message, though the form is still shown and the
        // overlay hidden.
        switch (errorCode)
        {
            case LoginManager.AuthErrorCode.UserNotInDBError:
                AuthenticationError(true, sError_UserNotInDB);
                break;
            case LoginManager.AuthErrorCode.AuthError:
                AuthenticationError(true, sError_CredentialsFailed);
                break;
        }
        // Remember-me is unticked after every failure.
        UpdateRememberMeToggle(false);
    }

    void UserLogInComplete()
    {
        Hide();
    }

    void OnStartAuthProcess(string username)
    {
        PlayAnimatorState(AnimatorHideState);
        _loadingScreen.SetActive(true);
        _usernameInput.text = username;
    }

    void AuthenticationError(bool iserror, string errorMessage)
    {
        if (iserror)
        {
            PlayAnimatorState(AnimatorShowState);
            _loadingScreen.SetActive(false);
        }

        // Error tint is red at half alpha; clearing puts back the colour captured in Awake.
        _usernameInput.GetComponent<Image>().color = (!iserror) ? _inputsNormalColor : new Color(255, 0, 0, 0.5f);
        _passwordInput.GetComponent<Image>().color = (!iserror) ? _inputsNormalColor : new Color(255, 0, 0, 0.5f);

        _userFeedback.text = errorMessage;
        // When clearing, the feedback label is hidden as well as emptied.
        _userFeedback.gameObject.SetActive(iserror);
    }

    void ClearAuthenticationError()
    {
        AuthenticationError(false, string.Empty);
    }

    void UpdateRememberMeToggle(bool value)
    {
        _rememberMeToggle.isOn = value;
    }

    void PlayAnimatorState(string state)
    {
        // Enabled on demand so Play takes effect even if the Animator starts disabled.
        if (!_animator.enabled)
        {
            _animator.enabled = true;
        }
        _animator.Play(state);
        _currentAnimatorState = state;
    }

    void Hide()
    {
        ClearAuthenticationError();
        _loadingScreen.SetActive(false);
        // Skips the Hide animation when the form is already hidden, for example after Submit or
        // OnStartAuthProcess played Hide.
        if (_currentAnimatorState.Equals(AnimatorShowState))
        {
            PlayAnimatorState(AnimatorHideState);
        }

        // Handedness is sent only when the security service reports a connection.
        if (Security.SecurityWrapperService.Instance.IsConnected)
        {
            Security.SecurityWrapperService.Instance.SetHandedness(ApplicationDataManager.instance.GetPlayerHandednessIsLefty());
        }
    }

    #region ButtonCalls

    public void CreateAccount()
    {
        _registrationView.AccountRegistrationStart(gameObject);
    }

    public void ForgotPassword()
    {
        _registrationView.ForgotPassWordStart(gameObject);
    }

    public void Submit()
    {
        ClearAuthenticationError();

        var username = _usernameInput.text.Trim();
        var password = _passwordInput.text.Trim();

        // Emptied before validation, so the password is cleared whether or not the submission goes
        // ahead.
        _passwordInput.text = string.Empty;
        _passwordInput.GetComponent<InputFieldFocusModifier>().OnDeselect(null);

        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
        {
            AppLog.Log("Login::UICALL_SubmitCredentials, User name or Password in login form empty", true);
            AuthenticationError(true, sError_BlankData);
            return;
        }

        AppLog.Log(string.Format("Send login request"), true);

        PlayAnimatorState(AnimatorHideState);
        _loadingScreen.SetActive(true);

        // These are the same handlers Awake subscribes to LoginManager's static events.
        LoginManager.AuthenticateUser(username, password, _rememberMeToggle.isOn, UserLogInComplete, OnUserLogInFail);
    }

    public void RegisterLater()
    {
        // Start reads this flag on later loads and keeps the Show animation from playing.
        LoginManager.IsUserSkippedLogIn = true;
        Hide();
    }

    public void LogOut()
    {
        // Clearing the skip flag lets the form show on the next Start; login, sync and web-service
        // state are then reset.
        LoginManager.IsUserSkippedLogIn = false;
        PlayAnimatorState(AnimatorShowState);
        _loadingScreen.SetActive(false);
        LoginManager.LogOut();
        Data.SynchronizationManager.Reset();
        WebService.Reset();
        UpdateRememberMeToggle(false);
    }

    #endregion ButtonCalls
}

#region dataclasses


/// <summary>
/// Plain field holder for a user's name, email and customer id.
/// </summary>
public class UserLoginData
{
    public string JalviTiaUserName;
    public string Email;
    public int CustomerId;
}

#endregion dataclasses
