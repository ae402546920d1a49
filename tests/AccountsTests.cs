/*
 * Drives the login, registration, terms, password-reset, device-registration and main-menu flows
 * by passing text commands ("set", "call", "click", "wait", "screen") to the inherited Run and
 * RunProgram helpers, then checks scene objects, LoginManager state and on-screen text. Every test
 * starts with StartToMainMenu. Accounts that a test logs into are created directly through
 * WebService.CallWebService, not through the registration screens. Small helpers read whether an
 * object is active in the hierarchy, the login screen Animator's state name and an Image colour,
 * so the asserts stay one line each.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalviRelWrapper;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AccountsTests : TestHost
{
    /// <summary>
    /// Path of the login form's feedback text. The tests treat a null ScreenLine result as no
    /// message being shown.
    /// </summary>
    const string Feedback = "LoginScreen/_userFeedback";

    static bool Shown(string path) { return Host.Find(path).activeInHierarchy; }
    /// <summary>
    /// The Animator state name tells whether the login form is up: "Show" while it waits for input,
    /// "Hide" after a log-in or the guest choice.
    /// </summary>
    static string LoginState() { return Host.Find("LoginScreen").GetComponent<Animator>().CurrentState; }
    static Color Fill(string path) { return Host.Find(path).GetComponent<Image>().color; }

    /// <summary>
    /// Registers through the web-service request with a null callback, skipping the registration
    /// screens, so a test has a known e-mail and password to log in with.
    /// </summary>
    static void CreateAccount(string email, string password)
    {
        var args = new Dictionary<string, string> { { "email", email }, { "password", password } };
        WebService.CallWebService(ServerRequest.RegisterUser, args, null);
    }

    /// <summary>
    /// Fills both input fields, submits the form, and then runs 0.1 s before the caller's asserts
    /// read the result of the log-in request.
    /// </summary>
    void TypeLogIn(string email, string password)
    {
        Run("set _usernameInput " + email, "set _passwordInput " + password, "call LoginScreen LoginScreenView.Submit", "wait 0.1");
    }

    [Fact]
    public void RightPasswordLogsInHidesTheFormAndShowsTheLoggedInImage()
    {
        StartToMainMenu();
        CreateAccount("pat@example.com", "secret1");
        Assert.Equal("Show", LoginState());
        Assert.True(Shown("_loggedOutImage"));
        TypeLogIn("pat@example.com", "secret1");
        Assert.True(LoginManager.IsUserLoggedIn);
        Assert.Equal("pat@example.com", LoginManager.UserData.Email);
        Assert.Equal("Hide", LoginState());
        Assert.True(Shown("_loggedInImage"));
        Assert.False(Shown("_loggedOutImage"));
        Assert.Null(ScreenLine(Feedback));
    }

    [Fact]
    public void WrongPasswordShowsErrorAndRedFieldsAndAnEmptyFieldSendsNothing()
    {
        StartToMainMenu();
        CreateAccount("pat@example.com", "secret1");
        // Remember-me is ticked before the failed attempt, so the later Toggle assert shows that a
        // failed log-in turns it off.
        Run("set _rememberMeToggle true");
        TypeLogIn("pat@example.com", "wrong");
        Assert.False(LoginManager.IsUserLoggedIn);
        Assert.Equal("Show", LoginState());
        Assert.StartsWith("Username and password were invalid.", ScreenLine(Feedback));
        // The Color constructor stores 255 as given, without scaling, and Equals compares fields
        // exactly, so the fill must be exactly (255, 0, 0, 0.5).
        Assert.Equal(new Color(255, 0, 0, 0.5f), Fill("_usernameInput"));
        Assert.Equal(new Color(255, 0, 0, 0.5f), Fill("_passwordInput"));
        Assert.False(Host.Find("_rememberMeToggle").GetComponent<Toggle>().isOn);

        // A blank password is refused on the spot: no request, so the form never hides.
        var requests = 0;
        // Counts OnStartAuthProcess raises during the blank submit. It is removed straight after
        // the submit, so it cannot count events later in this test or in other tests.
        System.Action<string> counter = u => requests++;
        LoginManager.OnStartAuthProcess += counter;
        // The escaped quotes set the password to a single space, which the form refuses as empty.
        // No wait follows, because no request goes out.
        Run("set _passwordInput \" \"", "call LoginScreen LoginScreenView.Submit");
        LoginManager.OnStartAuthProcess -= counter;
        Assert.Equal(0, requests);
        Assert.StartsWith("Username or password empty.", ScreenLine(Feedback));
        Assert.Equal("Show", LoginState());
        // After the refusal, ScreenLine gives null for the password field.
        Assert.Null(ScreenLine("_passwordInput"));
    }

    [Fact]
    public void GuestSkipsTheFormAndLogOutBringsItBack()
    {
        StartToMainMenu();
        // RegisterLater is the guest path. It hides the form without logging in, so the logged-out
        // image stays visible.
        Run("call LoginScreen LoginScreenView.RegisterLater");
        Assert.True(LoginManager.IsUserSkippedLogIn);
        Assert.Equal("Hide", LoginState());
        Assert.True(Shown("_loggedOutImage"));

        // LogIn comes from the test host. Log-out must then clear both the logged-in and the
        // skipped flags and bring the form back to "Show".
        LogIn();
        Assert.True(Shown("_loggedInImage"));
        Run("call LoginScreen LoginScreenView.LogOut");
        Assert.False(LoginManager.IsUserLoggedIn);
        Assert.False(LoginManager.IsUserSkippedLogIn);
        Assert.Equal("Show", LoginState());
        Assert.True(Shown("_loggedOutImage"));
    }

    [Fact]
    public void RememberMeKeepsTheUserLoggedInAcrossStarts()
    {
        // Opens the device registration panel and submits it with the serial number field left
        // untouched. The answer then shows whether a user was logged in at that start.
        const string register = "call DeviceRegistrationView DeviceRegistrationView.Show True\ncall DeviceRegistrationView DeviceRegistrationView.Submit";
        StartToMainMenu();
        CreateAccount("pat@example.com", "secret1");
        Run("set _rememberMeToggle true");
        TypeLogIn("pat@example.com", "secret1");
        // The remembered user is logged in at the next start, so the service answers on the empty serial number.
        Assert.Contains("_errorText: Device ESN does not match", RunProgram("wait 3", register, "wait 0.1", "screen"));
        // An explicit log-out at this start removes the remembered user, so the same submit gets
        // the log-in message instead.
        Assert.Contains("Please, log in first", RunProgram("wait 3", "call LoginScreen LoginScreenView.LogOut", register, "screen"));
        // The log-out carries over into a further start, so a user who is not remembered stays
        // logged out.
        Assert.Contains("Please, log in first", RunProgram("wait 3", register, "screen"));
    }

    void FillStepOne()
    {
        // Step one with valid values (male, right-handed), then NextStep to reach the address and
        // password step.
        Run("call LoginScreen LoginScreenView.CreateAccount", "set FirstName Pat", "set LastName Golfer",
            "set Email pat@example.com", "set Male true", "set RightHandToggle true", "call _registrationView RegistrationView.NextStep");
    }

    [Fact]
    public void CompleteFormCreatesAnAccountThatLogsIn()
    {
        StartToMainMenu();
        FillStepOne();
        Run("set Address1 \"1 Main St\"", "set City Springfield", "set Country \"United States\"", "set State California",
            "set Zip 12345", "set _password secret1", "set _confirmPassword secret1",
            "call _licenseReader OnRegestrationReadLicense.AcceptTerms", "call _registrationView RegistrationView.SubmitRegistration", "wait 0.1");
        Assert.False(Shown("_registrationView"));
        Assert.True(Shown("LoginScreen"));
        // Reads the account that the service stored in DataPath/accounts.json. The first entry
        // stores Male as "M", RightHandToggle as lefthanded "false", and the country and state
        // names as the two-letter codes "US" and "CA".
        var account = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(DataPath, "accounts.json")))["accounts"][0];
        Assert.Equal(new[] { "Pat", "Golfer", "M", "false", "US", "CA", "12345" },
            new[] { "firstname", "lastname", "gender", "lefthanded", "country", "state", "zip" }.Select(k => (string)account[k]));
        TypeLogIn("pat@example.com", "secret1");
        Assert.True(LoginManager.IsUserLoggedIn);
        Assert.Equal("Golfer", LoginManager.UserData.LastName);

        // The same e-mail cannot sign up twice.
        Run("call LoginScreen LoginScreenView.LogOut");
        FillStepOne();
        // The e-mail repeats the one from FillStepOne. The other fields differ, and the error
        // label reports that the e-mail already exists.
        Run("set Address1 x", "set City y", "set Country Canada", "set _password a", "set _confirmPassword a",
            "call _licenseReader OnRegestrationReadLicense.AcceptTerms", "call _registrationView RegistrationView.SubmitRegistration", "wait 0.1");
        Assert.Equal("An account with this email address already exists.", ScreenLine("_registrationView/_errorLabel"));
    }

    [Fact]
    public void EachMissingOrInvalidFieldIsShownAndBlocksItsStep()
    {
        StartToMainMenu();
        var stepOne = new[] { "_fNameError", "_lNameError", "_emailError", "_genderError", "_handsError" };
        // NextStep with nothing entered shows all five step-one error markers.
        Run("call LoginScreen LoginScreenView.CreateAccount", "call _registrationView RegistrationView.NextStep");
        Assert.All(stepOne, e => Assert.True(Shown(e)));
        Assert.Equal(RegistrationView.ErrorTextColor, Host.Find("_fNameCaption").GetComponent<Text>().color);
        // Trace: FirstName is valid, so it is hidden. LastName is a single space, so it is shown.
        // "pat@example" is refused, so it is shown. Female is chosen, so gender is hidden. No hand
        // is chosen, so hands is shown. This gives {false, true, true, false, true}, and the step
        // stays on screen 1.
        Run("set FirstName Pat", "set LastName \" \"", "set Email pat@example", "set Female true", "call _registrationView RegistrationView.NextStep");
        Assert.Equal(new[] { false, true, true, false, true }, stepOne.Select(Shown));
        Assert.True(Shown("_registrationScreen1"));

        Run("set LastName Golfer", "set Email pat@example.com", "set LeftHandToggle true", "call _registrationView RegistrationView.NextStep");
        Assert.True(Shown("_registrationScreen2"));
        var stepTwo = new[] { "Address1Error", "CityError", "CountryError", "StateError", "ZipError" };
        Run("call _registrationView RegistrationView.SubmitRegistration");
        // With step two empty, address, city and country are flagged but state and zip are not.
        // Once the country is United States, state and zip become required. With Canada, all five
        // markers clear.
        Assert.Equal(new[] { true, true, true, false, false }, stepTwo.Select(Shown));
        Run("set Address1 \"1 Main St\"", "set City Springfield", "set Country \"United States\"", "call _registrationView RegistrationView.SubmitRegistration");
        Assert.Equal(new[] { false, false, false, true, true }, stepTwo.Select(Shown));
        Run("set Country Canada", "call _registrationView RegistrationView.SubmitRegistration");
        Assert.DoesNotContain(stepTwo, e => Shown(e));

        // Then the password and the terms, each with its message; nothing is sent.
        Assert.Equal("Please enter a password.", ScreenLine("_registrationView/_errorLabel"));
        Run("set _password secret1", "set _confirmPassword secret2", "call _registrationView RegistrationView.SubmitRegistration");
        Assert.StartsWith("The passwords do not match.", ScreenLine("_registrationView/_errorLabel"));
        Run("set _confirmPassword secret1", "call _registrationView RegistrationView.SubmitRegistration", "wait 0.1");
        Assert.Equal("Please read and accept the Terms of Use.", ScreenLine("_registrationView/_errorLabel"));
        // No accounts.json exists, so none of the refused submits reached the service.
        Assert.False(File.Exists(Path.Combine(DataPath, "accounts.json")));
    }

    [Fact]
    public void TermsReaderPagesForwardAndBackAndOnlyAcceptTicksTheToggle()
    {
        StartToMainMenu();
        FillStepOne();
        var reader = Host.Find("_licenseReader").GetComponent<OnRegestrationReadLicense>();
        // Snapshot of which of the reader's pages are active, in page order.
        System.Func<bool[]> pages = () => reader.pages.Select(p => p.activeSelf).ToArray();
        Run("call _licenseReader OnRegestrationReadLicense.OpenTerms");
        Assert.True(reader.togglePanel.activeSelf);
        Assert.Equal(new[] { true, false, false }, pages());
        Assert.False(reader.backButton.activeSelf);
        // Two NextPage calls reach the last page, where Accept replaces Next. BackPage then gives
        // the middle page, where both Next and Back are shown.
        Run("call _licenseReader OnRegestrationReadLicense.NextPage", "call _licenseReader OnRegestrationReadLicense.NextPage");
        Assert.Equal(new[] { false, false, true }, pages());
        Assert.True(reader.acceptButton.activeSelf && !reader.nextButton.activeSelf);
        Run("call _licenseReader OnRegestrationReadLicense.BackPage");
        Assert.Equal(new[] { false, true, false }, pages());
        Assert.True(reader.nextButton.activeSelf && reader.backButton.activeSelf && !reader.acceptButton.activeSelf);
        Run("call _licenseReader OnRegestrationReadLicense.AcceptTerms");
        Assert.True(reader.acceptToggle.isOn);
        Assert.Equal(new[] { true, false, false }, pages());
        // The toggle was on after AcceptTerms. Opening and then closing the reader without
        // accepting turns it off again and hides the toggle panel.
        Run("call _licenseReader OnRegestrationReadLicense.OpenTerms", "call _licenseReader OnRegestrationReadLicense.CloseTerms");
        Assert.False(reader.acceptToggle.isOn || reader.togglePanel.activeSelf);
    }

    [Fact]
    public void ForgotPasswordRefusesAnInvalidEmailAndReachesTheSentScreen()
    {
        StartToMainMenu();
        CreateAccount("pat@example.com", "secret1");
        Run("call LoginScreen LoginScreenView.ForgotPassword");
        Assert.False(Shown("LoginScreen"));
        // "pat@example" fails the format check. The well-formed but unknown address gets the
        // not-found message. Only the registered address moves on to the sent screen.
        Run("set ResetPasswordEmail pat@example", "call _registrationView RegistrationView.SendPasswordReset", "wait 0.1");
        Assert.Equal("Please enter a valid email address", ScreenLine("_forgotPasswordScreen1/_errorLabel"));
        Assert.True(Shown("_resetPasswordError"));
        Run("set ResetPasswordEmail nobody@example.com", "call _registrationView RegistrationView.SendPasswordReset", "wait 0.1");
        Assert.Equal("No account was found for this email address.", ScreenLine("_forgotPasswordScreen1/_errorLabel"));
        Run("set ResetPasswordEmail pat@example.com", "call _registrationView RegistrationView.SendPasswordReset", "wait 0.1");
        Assert.False(Shown("_forgotPasswordScreen1"));
        // The expected text holds a backslash followed by n, compared as a literal with the screen
        // line.
        Assert.Equal("Instructions to reset your password have been sent to\\npat@example.com", ScreenLine("PasswordSentLabel"));
        Run("call _registrationView RegistrationView.Close");
        Assert.True(Shown("LoginScreen"));
        Assert.False(Shown("_registrationView"));
    }

    void RegisterDevice(string esn)
    {
        // Opens the evaluation-period window with a device-not-registered license, which gives
        // RegisterDeviceButton to click. The serial number is then typed and submitted.
        MonoSingleton<UIData>.Singleton.EvaluationPeriodWindowData.Show(new MMSLicense
        {
            Header = "DEVICE NOT REGISTERED", Body = "Register your device.", ValidationResult = STSWMMSValidationResultType.STSW_VALIDATION_DEVICE_NOT_REGISTERED_BLOCK
        });
        Run("click RegisterDeviceButton", "set _esnInput " + esn, "call DeviceRegistrationView DeviceRegistrationView.Submit", "wait 0.1");
    }

    [Fact]
    public void RegisteringTheDeviceMakesTheUserItsOwnerAndServiceErrorsBecomeMessages()
    {
        StartToMainMenu();
        RegisterDevice("ABC123");
        // No user is logged in yet, so the first registration is refused with the log-in message.
        Assert.Equal("Please, log in first", ScreenLine("_errorText"));

        LogIn("other@example.com");
        RegisterDevice("XYZ789");
        LogIn();
        RegisterDevice("ABC123");
        Assert.False(Shown("DeviceRegistrationView/_panel"));
        Assert.Equal(Data.User.UserStatus.DeviceOwner, LoginManager.UserData.Status);
        // The service keeps the new status: the next log-in brings it back.
        LogIn();
        Assert.Equal(Data.User.UserStatus.DeviceOwner, LoginManager.UserData.Status);

        // Lowercase abc123 is matched to the device registered as ABC123, so it is reported as
        // already registered to this user.
        RegisterDevice("abc123");
        Assert.Equal("This device is already registered to the user logged in.", ScreenLine("_errorText"));
        RegisterDevice("XYZ789");
        Assert.Equal("This device is already registered to a different user.", ScreenLine("_errorText"));
        // With a dash the serial matches no record. The panel stays open, unlike after the
        // successful registration above.
        RegisterDevice("ABC-123");
        Assert.Equal("Device ESN does not match our records. Please try again.", ScreenLine("_errorText"));
        Assert.True(Shown("DeviceRegistrationView/_panel"));
    }

    [Fact]
    public void EachGameButtonShowsTheConnectivityWarningForFiveSeconds()
    {
        StartToMainMenu();
        // For each of the seven menu loads, the warning is still shown at 4.9 s and gone at 5.1 s,
        // and the active scene stays the main menu.
        foreach (var load in new[] { "LoadPracticeLevel", "LoadLongDrivChallenge", "LoadTargetPracticeChallenge", "LoadClosestToPinChallenge",
                                     "LoadSkillsAssessment", "LoadBagMapping", "LoadWedgeMatrix" })
        {
            Run("call Menu LoadLvls." + load);
            Assert.Equal("Please Verify Device Connectivity", ScreenLine("_dashboardUserFeedback"));
            Run("wait 4.9");
            Assert.NotNull(ScreenLine("_dashboardUserFeedback"));
            Run("wait 0.2");
            Assert.Null(ScreenLine("_dashboardUserFeedback"));
            Assert.Equal(LoadLvls.MainMenuLevelName, SceneManager.GetActiveScene().name);
        }

        // A second press restarts the five seconds.
        Run("call Menu LoadLvls.LoadPracticeLevel", "wait 3", "call Menu LoadLvls.LoadWedgeMatrix", "wait 3");
        // At this point six seconds have passed since the first press but only three since the
        // second, so the warning is still up. 2.1 s more makes 5.1 s since the second press, and
        // it is gone.
        Assert.NotNull(ScreenLine("_dashboardUserFeedback"));
        Run("wait 2.1");
        Assert.Null(ScreenLine("_dashboardUserFeedback"));

        // No command of the start loads the game scene past the check.
        Program.Execute("call Menu LoadLvls.Load " + LoadLvls.GameLevelName, Output);
        Run("wait 4");
        Assert.Equal(LoadLvls.MainMenuLevelName, SceneManager.GetActiveScene().name);
    }
}
