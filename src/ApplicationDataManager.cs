using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player data shared by the menus and the game: the golfer's handedness and the tracer colours of
/// a list of shots. Exists from its first use.
/// </summary>
public class ApplicationDataManager
{
    private const string PlayerHandednessKey = "PlayerHandednessIsLefty";

    private static ApplicationDataManager _instance;

    public static ApplicationDataManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ApplicationDataManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// The logged-in user's handedness, else the one last chosen on this computer.
    /// </summary>
    public bool GetPlayerHandednessIsLefty()
    {
        if (LoginManager.IsUserLoggedIn)
        {
            return LoginManager.UserData.IsLeftHanded;
        }

        return PlayerPrefs.GetInt(PlayerHandednessKey, 0) == 1;
    }

    public void SetPlayerHandednessIsLefty(bool isLefty)
    {
        if (LoginManager.IsUserLoggedIn)
        {
            LoginManager.UserData.IsLeftHanded = isLefty;
        }

        PlayerPrefs.SetInt(PlayerHandednessKey, isLefty ? 1 : 0);
    }

    /// <summary>
    /// Gives every shot of one club the same tracer colour, one colour per club in the order the
    /// clubs first appear. Clubs are told apart by name, or by club type when byClubName is false.
    /// </summary>
    public void AssignTracerColorsToTFlightData(ref List<TFlightData> flights, bool byClubName)
    {
        var clubKeys = new List<string>();

        foreach (var flight in flights)
        {
            string key = byClubName ? flight.clubName : flight.clubTypeID;
            int colorIndex = clubKeys.IndexOf(key);
            if (colorIndex < 0)
            {
                clubKeys.Add(key);
                colorIndex = clubKeys.Count - 1;
            }

            flight.flightColor = Club.GetClubColorByIndex(colorIndex);
        }
    }
}
