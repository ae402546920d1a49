/*
 * Checks that practice shots and raw rows written through DatabaseManager survive a Host.Reset and
 * come back from storage unchanged. The first test plays three shots, leaves the game and resets.
 * It then reads the session back twice, as history flight data and as an Activity with its Shot
 * rows. The second test creates a Shot row by asking for id 0 and traces which of its later
 * changes persist.
 */
using System.Linq;
using Data;
using UnityEngine;
using Xunit;

public class DataTests : TestHost
{
    [Fact]
    public void StoredShotsOutliveARestartAndReadBackInOrderAsTheSameFlights()
    {
        LogIn();
        var userId = LoginManager.UserData.Id;
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        Run("click _clubSelectionButton/_button", "click _clubToggles12",
            "shot carry=152.5 roll=11.25 offline=-4.5 totalSpeedMPH=118 launchAngle=15.5 side=1.5 horizontalAngle=1.5 " +
            "backSpin=5200 sideSpin=-310 descentAngle=47 maxHeight=29 travelTime=5.5 clubSpeed=85 smashFactor=1.39 " +
            "attackAngle=-3 dynamicLoft=24 faceAngle=0.5 swingPath=1.2",
            "wait 12");
        // Kept from before the reset so that each of its fields can be compared with what storage
        // gives back.
        var flight = CFlightDataStorage.instance.GetMostRecentFlight();
        foreach (var carry in new[] { 90, 120 }) Run("shot carry=" + carry, "wait 8");
        Run("call GameManager CGameManager.RequestExitGame GameExitPanel");
        Assert.Equal(LoadLvls.MainMenuLevelName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // From here on the live objects are gone, so everything checked must come back from
        // storage.
        Host.Reset();
        RunProgram("wait 4");

        HistoryActivityData[] sessions = null;
        // The error callback rethrows so that a failed query fails the test; Assert.Single below
        // needs the result callback to have run by then.
        DatabaseManager.GetHistoryActivityDataByUserAsync(userId.ToString(), DatabaseManager.QueryType.Practices, s => sessions = s, e => throw e);
        var session = Assert.Single(sessions);
        Assert.Equal(CGameManager.GAME_RULES_TYPE.Practice, session.ActivityType);
        Assert.Equal(new[] { "7I" }, session.ClubsUsed);
        var backs = DatabaseManager.GetHistoryShotsAsFlightData(session.MainActivityId);
        Assert.Equal(new[] { 152.5f, 90f, 120f }, backs.Select(b => b.carry));
        var stored = DataEntry.GetInstance<Activity>(session.MainActivityId);
        Assert.Equal(new[] { 152.5f, 90f, 120f }, stored.Shots.Select(s => s.CarryDistance));
        // Every shot must point at the very Activity instance returned for that id, not at a
        // second copy.
        Assert.All(stored.Shots, s => Assert.Same(stored, s.Activity));
        var back = backs.First();
        var unstored = new[] { "timeOfHit", "totalSpin", "spinAxis", "flightColor", "isValid", "trajectory" };
        // Compares each public non-const field of the first flight before and after the reset,
        // leaving out the listed fields, which are not expected to come back equal.
        foreach (var field in typeof(TFlightData).GetFields().Where(f => !f.IsLiteral && !unstored.Contains(f.Name)))
            Assert.True(Equals(field.GetValue(flight), field.GetValue(back)), field.Name + ": " + field.GetValue(flight) + " != " + field.GetValue(back));
    }

    [Fact]
    public void RowsAreLoadedOrCreatedAndWrittenWithTheirDirtyMark()
    {
        StartToMainMenu();
        // Id 0 asks for a new row. Asking again with its assigned id must yield the same instance,
        // which defaults to a full swing and is not dirty.
        var shot = DataEntry.GetInstance<Shot>(0);
        Assert.Same(shot, DataEntry.GetInstance<Shot>(shot.Id));
        Assert.Equal((int)SwingTypes.Full, shot.SwingLength);
        Assert.False(shot.IsDirty);
        // Changed but never written, so after the reset below the club name must read null.
        shot.ClubName = "PW";

        Host.Reset();
        StartToMainMenu();
        Assert.Null(DataEntry.GetInstance<Shot>(shot.Id).ClubName);

        var reread = DataEntry.GetInstance<Shot>(shot.Id);
        reread.ClubName = "PW";
        reread.IsDirty = true;
        // InsertOrUpdate and then Update: the club name, its dirty mark and the later carry of 95
        // must all be stored.
        DatabaseManager.InsertOrUpdate(reread);
        reread.CarryDistance = 95f;
        DatabaseManager.Update(reread);

        Host.Reset();
        StartToMainMenu();
        var stored = DataEntry.GetInstance<Shot>(shot.Id);
        Assert.NotSame(reread, stored);
        Assert.Equal(("PW", 95f, true), (stored.ClubName, stored.CarryDistance, stored.IsDirty));
        // The next new row takes the id after the stored one, so the id sequence carries over the
        // reset.
        Assert.Equal(shot.Id + 1, DataEntry.GetInstance<Shot>(0).Id);
    }
}
