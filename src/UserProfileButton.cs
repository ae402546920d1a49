/*
 * Shows exactly one of two images according to LoginManager.IsUserLoggedIn, refreshing whenever
 * the login-complete or logout event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserProfileButton : MonoBehaviour
{
    [SerializeField]
    private Image _loggedInImage;

    [SerializeField]
    private Image _loggedOutImage;

    // ----------------------------

    private void Awake()
    {
        LoginManager.OnUserLogInComplete += OnUserLogInStatusChanged;
        LoginManager.OnUserLoggedOut += OnUserLogInStatusChanged;

        // Called once directly so the images match the current login state before any event fires.
        OnUserLogInStatusChanged();
    }

    // ------------------------------------

    private void OnDestroy()
    {
        // Unsubscribing matters because these events are static and would otherwise keep invoking
        // the handler on this destroyed object.
        LoginManager.OnUserLogInComplete -= OnUserLogInStatusChanged;
        LoginManager.OnUserLoggedOut -= OnUserLogInStatusChanged;
    }

    // --------------------------------------

    private void OnUserLogInStatusChanged()
    {
        _loggedInImage.gameObject.SetActive(LoginManager.IsUserLoggedIn);
        _loggedOutImage.gameObject.SetActive(!LoginManager.IsUserLoggedIn);
    }
}
