// Stand-in for the internet check: there is no network here, so the check finds none.
public class NetworkInternetVerification
{
    static NetworkInternetVerification _instance;

    public static NetworkInternetVerification instance { get { return _instance ?? (_instance = new NetworkInternetVerification()); } }

    /// <summary>Starts the check and returns at once.</summary>
    public void VerifyInternetAvailability() { }
}
