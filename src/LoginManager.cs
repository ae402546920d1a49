using System;
using System.Collections.Generic;
using Data;
using UnityEngine;

/// <summary>
/// The signed-in user. The web service checks the credentials and answers the user's record, which is
/// kept in the local database. While the user asked to be remembered, the user's id stays in
/// PlayerPrefs, so the next start begins signed in.
/// </summary>
public static class LoginManager
{
    public enum AuthErrorCode
    {
        UserNotInDBError,
        AuthError,
        NetworkError
    }

    const string RememberedUserKey = "RememberedUserId";

    public static event Action<string> OnStartAuthProcess;
    public static event Action OnUserLogInComplete;
    public static event Action<AuthErrorCode, string> OnUserLogInFail;
    public static event Action OnUserLoggedOut;

    public static User UserData { get; private set; }

    public static bool IsUserLoggedIn
    {
        get { return UserData != null; }
    }

    /// <summary>
    /// Set while the user goes on as a guest; not remembered across starts.
    /// </summary>
    public static bool IsUserSkippedLogIn { get; set; }

    public static bool RememberUser { get; private set; }

    static LoginManager()
    {
        if (PlayerPrefs.HasKey(RememberedUserKey))
        {
            UserData = DataEntry.GetInstance<User>(PlayerPrefs.GetInt(RememberedUserKey));
            RememberUser = true;
        }
    }

    /// <summary>
    /// Sends the credentials to the web service. The result of the attempt reaches each handler once:
    /// the events are raised, and a callback is called unless it is already subscribed to its event.
    /// </summary>
    public static void AuthenticateUser(string username, string password, bool rememberUser, Action onSuccess, Action<AuthErrorCode, string> onFail)
    {
        if (OnStartAuthProcess != null)
            OnStartAuthProcess(username);

        var args = new Dictionary<string, string>
        {
            { "username", username },
            { "password", password }
        };

        WebService.CallWebService(ServerRequest.LogIn, args, response => ResponseAuthenticate(response, rememberUser, onSuccess, onFail));
    }

    public static void LogOut()
    {
        UserData = null;
        RememberUser = false;
        PlayerPrefs.DeleteKey(RememberedUserKey);

        if (OnUserLoggedOut != null)
            OnUserLoggedOut();
    }

    /// <summary>
    /// Saves the current user's record and pushes it to the web service, which answers the record it
    /// keeps. Does nothing for a guest.
    /// </summary>
    public static void UpdateUser()
    {
        if (!IsUserLoggedIn)
            return;

        var user = UserData;
        DatabaseManager.InsertOrUpdate(user);

        var args = new Dictionary<string, string>
        {
            { "id", user.Id.ToString() },
            { "email", user.Email },
            { "firstname", user.FirstName },
            { "lastname", user.LastName },
            { "lefthanded", user.IsLeftHanded ? "true" : "false" },
            { "status", user.Status.ToString() }
        };

        WebService.CallWebService(ServerRequest.UpdateUser, args, response =>
        {
            // The answer is kept only while the same user is still signed in.
            if (!response.Success || UserData != user)
            {
                return;
            }

            ReadUser(user, response.Data);
            DatabaseManager.InsertOrUpdate(user);
        });
    }

    private static void ResponseAuthenticate(WebServiceResponse response, bool rememberUser, Action onSuccess, Action<AuthErrorCode, string> onFail)
    {
        if (!response.Success)
        {
            var errorCode = response.Code == (int)ErrorCodes.WRONG_CREDENTIALS ? AuthErrorCode.AuthError : AuthErrorCode.NetworkError;
            var error = string.Format("Log in failed, server error code {0}", response.Code);
            AppLog.Log(string.Format("LoginManager::AuthenticateUser, {0}", error), true);

            if (OnUserLogInFail != null)
                OnUserLogInFail(errorCode, error);
            if (onFail != null && !IsSubscribed(OnUserLogInFail, onFail))
                onFail(errorCode, error);
            return;
        }

        int id = 0;
        response.Data.GetField(ref id, "id");
        var user = DataEntry.GetInstance<User>(id);
        ReadUser(user, response.Data);
        DatabaseManager.InsertOrUpdate(user);

        UserData = user;
        IsUserSkippedLogIn = false;
        RememberUser = rememberUser;
        if (rememberUser)
            PlayerPrefs.SetInt(RememberedUserKey, user.Id);
        else
            PlayerPrefs.DeleteKey(RememberedUserKey);

        if (OnUserLogInComplete != null)
            OnUserLogInComplete();
        if (onSuccess != null && !IsSubscribed(OnUserLogInComplete, onSuccess))
            onSuccess();
    }

    /// <summary>
    /// Copies the web service's user record (email, names, handedness, status) into the local row.
    /// </summary>
    private static void ReadUser(User user, JSONObject data)
    {
        string email = user.Email, firstName = user.FirstName, lastName = user.LastName, status = string.Empty;
        data.GetField(ref email, "email");
        data.GetField(ref firstName, "firstname");
        data.GetField(ref lastName, "lastname");
        data.GetField(ref status, "status");
        user.Email = email;
        user.FirstName = firstName;
        user.LastName = lastName;

        var leftHanded = data.GetField("lefthanded");
        if (leftHanded != null)
            user.IsLeftHanded = leftHanded.b;

        // A new account has no status yet and keeps the row's own.
        User.UserStatus userStatus;
        if (Enum.TryParse(status, out userStatus))
            user.SetUserStatus(userStatus);
    }

    private static bool IsSubscribed(Delegate handlers, Delegate handler)
    {
        return handlers != null && Array.IndexOf(handlers.GetInvocationList(), handler) >= 0;
    }
}
