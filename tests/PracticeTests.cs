/*
 * Exercises free practice through the test host: a shot's flight, landing and storage, club choice
 * and tracer colours, the units setting, and the flight store's order and deletion. Tests issue
 * Run commands, then read scene objects, CFlightDataStorage and the session's current activity,
 * which the tests show empty without a login. Yard converts the flight data's yards to the scene's
 * metres.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PracticeTests : TestHost
{
    const float Yard = 0.9144f;

    static CGameManager Game { get { return CGameManager.instance; } }

    static Color ImageColor(string path) { return Host.Find(path).GetComponent<Image>().color; }

    [Fact]
    public void ShotFliesLandsAtCarryRollAndOfflineIsStoredAndTheNextBallIsTeed()
    {
        LogIn();
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        var tee = Game.tee.transform.position;
        var camera = Camera.main.transform;
        Run("call \"Main Camera\" CGolfCamera.SetCameraBehavior CAMERA_45_DEGREES");
        // The 45-degree behaviour places the camera at a fixed point.
        Assert.Equal(new Vector3(162f, 76f, 158f), camera.position);

        Run("shot carry=150 roll=10 offline=-6 totalSpeedMPH=120", "wait 1");
        // One second in, the game is watching the shot and the ball is airborne, between 1 and 40
        // m up.
        Assert.Equal(CGameManager.GAME_SUBSTATE.WATCH_SHOT, Game.gameSubState);
        var ball = GameObject.Find(CBall.NewBallName).transform;
        Assert.InRange(ball.position.y, 1f, 40f);
        Run("wait 7");

        var flight = Assert.Single(CFlightDataStorage.instance.GetFlights());
        // Offline lands in carryPosX and carry in carryPosY; the total of 160 is carry plus roll.
        Assert.Equal(-6f, flight.carryPosX, 1);
        Assert.Equal(150f, flight.carryPosY, 1);
        Assert.Equal(160f, flight.totalPosY, 0);
        // The flown ball is renamed and rests at the tee plus its total position in metres, within
        // 1 cm.
        Assert.Equal(CBall.OldBallName, ball.name);
        Assert.InRange(Vector3.Distance(tee + new Vector3(flight.totalPosX, 0f, flight.totalPosY) * Yard, ball.position), 0f, 0.01f);
        var shot = Assert.Single(SessionAndActivityManager.Instance.CurrentActivity.Shots);
        // The session's shot takes the flight's esnShotId as its id.
        Assert.Equal(flight.esnShotId, shot.Id);
        Assert.Equal(flight.totalPosY, shot.TotalPosY);

        Assert.Equal(CGameManager.GAME_SUBSTATE.TAKE_SHOT, Game.gameSubState);
        Assert.Equal(tee, GameObject.Find(CBall.NewBallName).transform.position);
        // The next turn puts the camera back behind the ball on the tee.
        Assert.Equal(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL, camera.GetComponent<CGolfCamera>().CurrentBehavior);
        Run("wait 3");
        // After 3 s the camera has settled 5 to 15 m from the tee.
        Assert.InRange(Vector3.Distance(camera.position, tee), 5f, 15f);
    }

    [Fact]
    public void ChosenClubReachesTheShotShowsItsTracerColourAndCompareNeedsMembership()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        Run("click _clubSelectionButton/_button");
        // Toggle 12 holds 7I; once it is chosen, its name label no longer shows and the selection
        // button reads 7I.
        Assert.Equal("7I", ScreenLine("_clubToggles12/_clubName"));
        Run("click _clubToggles12");
        Assert.Null(ScreenLine("_clubToggles12/_clubName"));
        Assert.Equal("7I", ScreenLine("_clubSelectionButton/_clubName"));

        Run("shot carry=150", "wait 8");
        var flight = CFlightDataStorage.instance.GetMostRecentFlight();
        Assert.Equal("7I", flight.clubName);
        // The flight carries the club's name and type id, and the first club hit takes colour 0;
        // without a login no activity is kept.
        Assert.Equal("13", flight.clubTypeID);
        Assert.Equal((Color32)Club.GetClubColorByIndex(0), flight.flightColor);
        Assert.Null(SessionAndActivityManager.Instance.CurrentActivity);

        // The driver is chosen and hit and the list reopened, so each toggle shows the colour its
        // club was given: 7I colour 0, driver colour 1.
        Run("click _clubSelectionButton/_button", "click _clubToggles0", "shot carry=230", "wait 8", "click _clubSelectionButton/_button");
        Assert.Equal(Club.GetClubColorByIndex(0), ImageColor("_clubToggles12/_selectedImage"));
        Assert.Equal(Club.GetClubColorByIndex(1), ImageColor("_clubToggles0/_selectedImage"));

        Run("click _compareButton");
        Assert.Equal("UPGRADE REQUIRED", ScreenLine("/Header"));
        // Without the feature, compare raises the upgrade prompt and the compare index stays 0.
        Assert.Equal(0, Game.UiHolder.ClubPopUpManager.ClubCompareIdx);

        MembershipManager.Grant(DalviRelWrapper.STSWMMSFeatureFlagType.Module_ClubCompare);
        Run("click _compareButton");
        // With the feature, the compare list offers the chosen club as "DR#2".
        Assert.Equal("DR#2", ScreenLine("_clubCompareToggles0/_clubName"));
        // A second click on the chosen club leaves no club chosen.
        Run("click _clubToggles0");
        Assert.Equal("UNDEFINED", Game.GetCurrentClubName());
    }

    [Fact]
    public void RangeMarkersUnitLabelsAndTheHudFollowTheUnitsSetting()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        // Free practice shows neither the challenges' readouts nor the menu's windows.
        Assert.Null(ScreenLine("_challengeTotalDistance/dataAmount"));
        var canvas = GameObject.FindGameObjectWithTag("MainCanvas").transform;
        // Both windows exist under the main canvas at level 2 but are inactive.
        Assert.All(new[] { "UpgradeRequiredWindow", "EvaluationPeriodWindow" }, w => Assert.False(canvas.Find(w + "(Clone) Level:2").gameObject.activeSelf));
        Run("shot carry=150 roll=10", "wait 8");
        var marker = GameObject.Find("marker150L").transform;
        // In yards the 150 marker sits at 150 × 0.9144 m; in metres it moves to 150 m.
        Assert.Equal(150f * Yard, marker.position.z, 3);
        Assert.Equal("20 x 30 YD", ScreenLine("TargetSize"));

        Run("call GameSettings GameSettings.SetMetricUnits True");
        Assert.Equal(150f, marker.position.z, 3);
        Assert.Equal("M", ScreenLine("DistanceUnits"));
        // Labels convert and round: a 40 yd width becomes 37 m (36.6), the 20 x 30 yd target 18 x
        // 27 m, and a 150-yard carry 137 m (137.16).
        Assert.Equal("37 M WIDTH", ScreenLine("FairwayWidth"));
        Assert.Equal("18 x 27 M", ScreenLine("TargetSize"));
        Assert.Equal("<color=#8bc400ff>CARRY / </color>M", ScreenLine("_carry/titleText"));
        Assert.Equal("137", ScreenLine("_carry/dataAmount"));

        Run("call GameSettings GameSettings.SetMetricUnits False");
        Assert.Equal(150f * Yard, marker.position.z, 3);
        Assert.Equal("YD", ScreenLine("DistanceUnits"));
        Assert.Equal("40 YD WIDTH", ScreenLine("FairwayWidth"));
        Assert.Equal("20 x 30 YD", ScreenLine("TargetSize"));
        Assert.Equal("<color=#8bc400ff>CARRY / </color>YD", ScreenLine("_carry/titleText"));
        Assert.Equal("150", ScreenLine("_carry/dataAmount"));
    }

    [Fact]
    public void FlightsKeepTheirOrderAndADeletionIsAnnouncedBeforeItReturns()
    {
        LogIn();
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        foreach (var carry in new[] { 100, 120, 140 }) Run("shot carry=" + carry, "wait 8");
        var storage = CFlightDataStorage.instance;
        // Flights come back in the order they were played.
        Assert.Equal(new[] { 100f, 120f, 140f }, storage.GetFlights().Select(f => f.carry));

        var deleted = new List<TFlightData>();
        storage.OnFlightWasDeleted += f => deleted.Add(f);
        var middle = storage.GetFlights()[1];
        // Deletion is by time of hit, and the handler sees the flight before DeleteFlight returns.
        storage.DeleteFlight(middle.timeOfHit);
        Assert.Equal(new[] { middle }, deleted);
        Assert.Equal(new[] { 100f, 140f }, storage.GetFlights().Select(f => f.carry));
        // The store drops the flight, but the activity keeps all three shots and marks only the
        // middle one deleted.
        Assert.Equal(new[] { false, true, false }, SessionAndActivityManager.Instance.CurrentActivity.Shots.Select(s => s.IsDeleted));

        // A time that matches no flight and a full clear raise no further event; clearing empties
        // the store but leaves the activity's three shots.
        storage.DeleteFlight(-1);
        storage.ClearAllData();
        Assert.Single(deleted);
        Assert.Null(storage.GetMostRecentFlight());
        Assert.Equal(3, SessionAndActivityManager.Instance.CurrentActivity.Shots.Length);
    }

    [Fact]
    public void UnitsConvertBothWaysAndAnnounceOnlyAChange()
    {
        var units = UnitsConverter.Instance;
        int changes = 0;
        units.OnUnitsChanged += () => changes++;
        units.SetMetricsEnabled(false);
        // Setting the value already in force raises no event.
        Assert.Equal(0, changes);
        Assert.Equal(100f, units.GetDistance(100f));
        // In yards a distance passes through unchanged; GetUnits names the current system's
        // equivalent, so KM/H gives MPH here and YARDS gives METERS in metric.
        Assert.Equal("MPH", units.GetUnits("KM/H"));

        units.SetMetricsEnabled(true);
        Assert.Equal(1, changes);
        // In metric, 100 yd gives 91.44 m and converts back, 100 mph gives 160.934 km/h, and an
        // unknown name such as "FT" gives null.
        Assert.Equal(91.44f, units.GetDistance(100f), 3);
        Assert.Equal(100f, units.ConvertToYards(units.GetDistance(100f)), 3);
        Assert.Equal(160.934f, units.GetSpeed(100f), 2);
        Assert.Equal("METERS", units.GetUnits("YARDS"));
        Assert.Equal("M", UnitsConverter.CurrentDistanceUnitsShort);
        Assert.Null(units.GetUnits("FT"));
    }

    [Fact]
    public void ClubsTakeTracerColoursInTheOrderTheyAreFirstHit()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.Practice);
        var clubs = Game.UiHolder.ClubPopUpManager;
        foreach (var club in new[] { "7I", "DR", "7I" }) Run("call ClubPopUpManager ClubPopUpManager.SetClub " + club, "shot carry=150", "wait 8");
        Color32 first = Club.GetClubColorByIndex(0), second = Club.GetClubColorByIndex(1);
        // A club keeps its colour, so 7I, DR, 7I gives colours 0, 1, 0, and the next new club, PW,
        // would get index 2.
        Assert.Equal(new[] { first, second, first }, CFlightDataStorage.instance.GetFlights().Select(f => f.flightColor));
        Assert.Equal(2, clubs.GetClubTracerColorIndex("PW"));
        Assert.Equal(Club.GetClubColorByIndex(1), Club.GetClubColorByIndex(7));

        // A compare club ("7I#2") is a club of its own by name, and the same club by type.
        var flights = new List<TFlightData> { new TFlightData { clubName = "7I", clubTypeID = "13" }, new TFlightData { clubName = "7I#2", clubTypeID = "13" } };
        // The list goes by ref, and its items' colours are read back from it.
        ApplicationDataManager.instance.AssignTracerColorsToTFlightData(ref flights, true);
        Assert.NotEqual(flights[0].flightColor, flights[1].flightColor);
        ApplicationDataManager.instance.AssignTracerColorsToTFlightData(ref flights, false);
        Assert.Equal(flights[0].flightColor, flights[1].flightColor);
    }
}
