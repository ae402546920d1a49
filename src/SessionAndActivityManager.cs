using System;
using Converters;
using Data;
using UnityEngine;

/// <summary>
/// Keeps the logged-in user's open activities, the main activity of the game session and the
/// sub-activity of the current target, club or swing, and stores each shot in them. Guests get no
/// activities, and nothing is stored for them.
/// </summary>
public class SessionAndActivityManager
{
    private static SessionAndActivityManager _instance;

    private readonly ShotFlightDataConverter _converter = new ShotFlightDataConverter();
    private Shot _lastShot;

    static SessionAndActivityManager()
    {
        // The open activities end with the program.
        Application.quitting += () => _instance = null;
    }

    public static SessionAndActivityManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SessionAndActivityManager();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Raised after a stored shot of the open session is marked deleted.
    /// </summary>
    public event Action OnShotWasDeleted;

    public Activity CurrentActivity { get; private set; }

    public Activity CurrentSubActivity { get; private set; }

    /// <summary>
    /// Opens and stores a main activity of the given kind (UnityActivityType /
    /// UnityActivitySubType values, see Activity.GetActivityTypeForGameRulesType) for the
    /// logged-in user, closing any open one first; null when nobody is logged in.
    /// </summary>
    public Activity CreateActivity(int typeId, int subTypeId)
    {
        if (!LoginManager.IsUserLoggedIn)
        {
            return null;
        }

        CloseActivity();
        CurrentActivity = NewActivity(typeId, subTypeId, 0);
        return CurrentActivity;
    }

    /// <summary>
    /// Opens a sub-activity of the open main activity, closing the previous one; shots go to it
    /// from now on. The caller sets its type and data, which are stored with its next shot or
    /// when it is closed. Null when no main activity is open.
    /// </summary>
    public Activity CreateSubActivity()
    {
        if (CurrentActivity == null)
        {
            return null;
        }

        CloseSubActivity();
        CurrentSubActivity = NewActivity(0, 0, CurrentActivity.Id);
        return CurrentSubActivity;
    }

    public void CloseSubActivity()
    {
        if (CurrentSubActivity == null)
        {
            return;
        }

        Touch(CurrentSubActivity);
        CurrentSubActivity = null;
    }

    /// <summary>
    /// Ends and stores the open sub-activity and main activity.
    /// </summary>
    public void CloseActivity()
    {
        CloseSubActivity();

        if (CurrentActivity == null)
        {
            return;
        }

        Touch(CurrentActivity);
        CurrentActivity = null;
        _lastShot = null;
    }

    /// <summary>
    /// Drops an abandoned session: the open activities and their shots are removed from the store.
    /// </summary>
    public void CloseAndDeleteCurrentActivities()
    {
        if (CurrentActivity != null)
        {
            DatabaseManager.DeleteSession(CurrentActivity.Id);
        }

        CurrentActivity = null;
        CurrentSubActivity = null;
        _lastShot = null;
    }

    /// <summary>
    /// Stores the flight as a new shot of the open sub-activity, else of the main activity, and
    /// gives the flight the shot's id (esnShotId). Null when no activity is open.
    /// </summary>
    public Shot AddShot(TFlightData flight)
    {
        var activity = CurrentSubActivity ?? CurrentActivity;
        if (activity == null)
        {
            return null;
        }

        var shot = DataEntry.GetInstance<Shot>(0);
        flight.esnShotId = shot.Id;
        _converter.Convert(flight);
        shot.Activity = activity;
        shot.IsDirty = true;
        DatabaseManager.InsertOrUpdate(shot);

        // An open activity lasts until its latest shot.
        Touch(activity);
        if (activity != CurrentActivity)
        {
            Touch(CurrentActivity);
        }

        _lastShot = shot;
        return shot;
    }

    /// <summary>
    /// The stored shot of the flight hit last in the open session.
    /// </summary>
    public Shot GetLastShotFromCurrentActivity()
    {
        return _lastShot;
    }

    /// <summary>
    /// Marks the flight's stored shot deleted, when it is a shot of the logged-in user, and
    /// raises OnShotWasDeleted.
    /// </summary>
    public void DeleteShot(TFlightData flight)
    {
        if (!LoginManager.IsUserLoggedIn)
        {
            return;
        }

        var shot = DatabaseManager.FindShot(flight.esnShotId);
        if (shot == null || shot.Activity == null || shot.Activity.UserId != LoginManager.UserData.Id)
        {
            return;
        }

        shot.IsDeleted = true;
        shot.IsDirty = true;
        DatabaseManager.Update(shot);

        if (OnShotWasDeleted != null)
        {
            OnShotWasDeleted();
        }
    }

    private static Activity NewActivity(int typeId, int subTypeId, int parentId)
    {
        var activity = DataEntry.GetInstance<Activity>(0);
        activity.UserId = LoginManager.UserData.Id;
        activity.ParentId = parentId;
        activity.TypeId = typeId;
        activity.SubTypeId = subTypeId;
        activity.StartTime = DateTime.Now;
        activity.EndTime = activity.StartTime;
        activity.IsDirty = true;
        DatabaseManager.InsertOrUpdate(activity);
        return activity;
    }

    /// <summary>
    /// Stores the activity with its end at the present moment.
    /// </summary>
    private static void Touch(Activity activity)
    {
        activity.EndTime = DateTime.Now;
        activity.IsDirty = true;
        DatabaseManager.InsertOrUpdate(activity);
    }
}
