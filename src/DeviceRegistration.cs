/*
 * Registers a device for the logged-in user by sending its ESN and customer id to the web service,
 * then handles the asynchronous reply. The public method checks login, builds the request and
 * passes a callback that carries the caller's handlers into the response handler. A reply counts
 * as success only if it names the current user's id.
 */
using System;
using System.Collections.Generic;

public static class DeviceRegistration
{
	#region Public methods

	public static void RegisterZenneto(string esn, string customerId, Action onFinish, Action<string> onError)
	{
		// Without a logged-in user no request is sent, and only onError is called.
		if (!LoginManager.IsUserLoggedIn)
		{
			if (onError != null)
				onError("Please, log in first");
			return;
		}

		ServerRequest type = ServerRequest.RegisterDevice;
		Dictionary<string, string> args = new Dictionary<string, string>
		{
			{ "dev", "YOUR_DEVELOPER_KEY" },
			{ "esn", esn },
			{ "customerid", customerId },
			{ "sku", "DALVIRELACTIVATE" }
		};

		WebService.CallWebService(type, args, response => ResponseRegisterDalvirel(response, onFinish, onError));
	}

	#endregion

	#region Private methods
	
	private static void ResponseRegisterDalvirel(WebServiceResponse response, Action onFinish, Action<string> onError)
	{
		if (!response.Success)
		{
			if (onError != null)
				onError(GetErrorMessage(response.Code));
			return;
		}

		int customerId = 0;
		response.Data.GetField(ref customerId, "customerid");
		// A successful call is still rejected unless the returned customer id matches the
		// logged-in user, so this user is never marked owner of a device registered to someone
		// else.
		if (customerId != LoginManager.UserData.Id)
		{
			AppLog.LogError(string.Format("ERROR DEVICE REGISTRATION: current customerId = {0}, registered customerId = {1}", LoginManager.UserData.Id, customerId));

			if (onError != null)
				onError("This device is already registered to another user.");

			return;
		}

		// The status is set before UpdateUser, and onFinish runs only after both.
		LoginManager.UserData.SetUserStatus(Data.User.UserStatus.DeviceOwner);
		LoginManager.UpdateUser();

		if (onFinish != null)
			onFinish();
	}

	private static string GetErrorMessage(int errorCode)
	{
		// Any code not listed here falls through to the generic message.
		switch (errorCode)
		{
			case -1: return "Communication error has occurred.  Please check your connection and try again.";
			case (int)ErrorCodes.INVALID_APP: return "Application Error. Device cannot be registered with this application";
			case (int)ErrorCodes.CUSTOMER_NOT_AVAILABLE: return "Application Error. Customer ID is not available for registration.";
			case (int)ErrorCodes.DEVICE_ALREADY_REGISTERED: return "This device is already registered and cannot be registered again.";
			case (int)ErrorCodes.DEVICE_ALREADY_REGISTERED_SAME_USER: return "This device is already registered to the user logged in.";
			case (int)ErrorCodes.DEVICE_ALREADY_REGISTERED_DIFFERENT_USER: return "This device is already registered to a different user.";
			case (int)ErrorCodes.ESN_NOT_VALID: return "Device ESN does not match our records. Please try again.";
		}

		return "Unknown error. Server response not understood.  Please try again.";
	}

	#endregion
}
