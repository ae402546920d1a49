using System.Linq;
using UnityEngine;

/// <summary>
/// The accounts' part of the main menu: the login screen, the registration view beside it, the device
/// registration form, the scene loading view and the profile button.
/// </summary>
public static partial class Scenes
{
    static partial void AccountsInMainMenu(GameObject canvas)
    {
        var login = Host.Add<LoginScreenView>(Host.NewChild(canvas, "LoginScreen"));
        // The registration view hides the login screen while it is open, so it sits beside it, saved hidden.
        var registration = login.transform.Find("_registrationView");
        registration.SetParent(canvas.transform, false);
        registration.gameObject.SetActive(false);

        var address = registration.GetComponentInChildren<RegistrationScreen2>(true);
        address.Country.onValueChanged.AddListener(address.CountryValueChange);
        address.State.onValueChanged.AddListener(address.StateValueChange);
        // The password, its confirmation and the terms belong to the second step.
        foreach (var name in new[] { "_password", "_confirmPassword", "_licenseReader" }) registration.Find(name).SetParent(address.transform, false);

        // The terms reader is saved closed, showing its first page.
        var terms = registration.GetComponentInChildren<OnRegestrationReadLicense>(true);
        Host.SetCount(terms, "pages", 3);
        foreach (var page in terms.pages.Skip(1)) page.SetActive(false);
        terms.togglePanel.SetActive(false);

        var device = Host.Add<DeviceRegistrationView>(Host.NewChild(canvas, "DeviceRegistrationView"));
        // The form's panel, holding its fields, is saved closed.
        var panel = device.transform.Find("_panel");
        foreach (var name in new[] { "_esnInput", "_errorText" }) device.transform.Find(name).SetParent(panel, false);
        panel.gameObject.SetActive(false);
        Host.Add<AsyncSceneLoadingView>(Host.NewChild(canvas, "AsyncSceneLoadingView"));
        Host.Add<UserProfileButton>(Host.NewChild(canvas, "UserProfileButton"));
    }
}
