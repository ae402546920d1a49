using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Converters;
using Data;
using Data.Provider;
using UnityEngine;

/// <summary>
/// The local store: cache.sqlite in the persistent data folder, holding the users and their
/// activities and shots. A game session is a main activity; its targets, clubs or swings are
/// sub-activities under it, and each shot belongs to the activity it was hit in.
/// </summary>
public static partial class DatabaseManager
{
    public enum QueryType
    {
        Practices,
        Challenges,
        GameImprovements
    }

    private const string DefaultDatabaseFileName = "cache.sqlite";
    /// <summary>
    /// Dates handed to the challenge screens as text; DateTime.Parse reads it in any culture.
    /// </summary>
    private const string ChallengeDateFormat = "yyyy-MM-dd HH:mm:ss";
    private const string IntendedGapDataKey = "IntendedGap";
    private const string GapToleranceDataKey = "GapTolerance";
    private const string GameTypeDataKey = "GameType";

    // The non-deleted shots of a session: those of its main activity and of its sub-activities,
    // in the order they were stored.
    private const string SessionShotsQuery =
        "SELECT s.id FROM Shot s JOIN Activity a ON s.activityId = a.id " +
        "WHERE (a.id = @p0 OR a.parentId = @p0) AND s.isDeleted = 0 ORDER BY s.id";

    private const string SessionHasShotsCondition =
        "EXISTS (SELECT 1 FROM Shot s JOIN Activity c ON s.activityId = c.id " +
        "WHERE (c.id = a.id OR c.parentId = a.id) AND s.isDeleted = 0)";

    internal static readonly object SyncRoot = new object();

    private static readonly ShotFlightDataConverter FlightDataConverter = new ShotFlightDataConverter();
    private static SqliteProvider _provider;

    static DatabaseManager()
    {
        // When the program ends the file is closed and the rows handed out are forgotten.
        Application.quitting += Close;
    }

    /// <summary>
    /// The open database; the default file is opened on first use if Init has not run.
    /// </summary>
    internal static SqliteProvider Provider
    {
        get
        {
            lock (SyncRoot)
            {
                if (_provider == null)
                {
                    Open(DefaultDatabaseFileName);
                }

                return _provider;
            }
        }
    }

    /// <summary>
    /// Opens the store, databaseFileName in the persistent data folder (null for cache.sqlite),
    /// creating the tables it lacks, then calls onReady. A store already open on that file stays
    /// open, with the rows handed out from it.
    /// </summary>
    public static void Init(string databaseFileName, Action onReady)
    {
        lock (SyncRoot)
        {
            var path = Path.Combine(Application.persistentDataPath, databaseFileName ?? DefaultDatabaseFileName);
            // The splash may have deleted the file of a store opened earlier; that one is reopened.
            if (_provider == null || _provider.Path != path || !File.Exists(path))
            {
                Close();
                Open(databaseFileName ?? DefaultDatabaseFileName);
            }
        }

        if (onReady != null)
        {
            onReady();
        }
    }

    private static void Open(string databaseFileName)
    {
        _provider = new SqliteProvider(Path.Combine(Application.persistentDataPath, databaseFileName));
        foreach (var table in TableMapping.All())
        {
            _provider.CreateTable(table);
        }
    }

    private static void Close()
    {
        lock (SyncRoot)
        {
            DataEntry.ForgetAll();
            if (_provider != null)
            {
                _provider.Dispose();
                _provider = null;
            }
        }
    }

    #region Rows

    /// <summary>
    /// Writes the row, adding it when it is not stored yet.
    /// </summary>
    public static void InsertOrUpdate(DataEntry row)
    {
        lock (SyncRoot)
        {
            Provider.InsertOrUpdate(TableMapping.Get(row.GetType()), row);
        }
    }

    /// <summary>
    /// Writes a stored row; one that was never stored stays unstored.
    /// </summary>
    public static void Update(DataEntry row)
    {
        lock (SyncRoot)
        {
            Provider.Update(TableMapping.Get(row.GetType()), row);
        }
    }

    /// <summary>
    /// The stored shot with this id, or null when there is none (no new row is made).
    /// </summary>
    internal static Shot FindShot(int id)
    {
        lock (SyncRoot)
        {
            var count = Convert.ToInt32(Provider.Scalar("SELECT COUNT(*) FROM Shot WHERE id = @p0", id));
            return count > 0 ? DataEntry.GetInstance<Shot>(id) : null;
        }
    }

    /// <summary>
    /// Every shot of one activity, deleted ones included, in the order they were stored.
    /// </summary>
    internal static Shot[] GetActivityShots(int activityId)
    {
        lock (SyncRoot)
        {
            return Provider.QueryIds("SELECT id FROM Shot WHERE activityId = @p0 ORDER BY id", activityId)
                .Select(DataEntry.GetInstance<Shot>)
                .ToArray();
        }
    }

    /// <summary>
    /// Removes a session: its shots, its sub-activities and its main activity.
    /// </summary>
    internal static void DeleteSession(int mainActivityId)
    {
        lock (SyncRoot)
        {
            var activityIds = Provider.QueryIds("SELECT id FROM Activity WHERE id = @p0 OR parentId = @p0", mainActivityId);
            foreach (var activityId in activityIds)
            {
                foreach (var shot in GetActivityShots(activityId))
                {
                    Provider.Delete(TableMapping.Get(typeof(Shot)), shot.Id);
                    DataEntry.Forget(shot);
                }

                var activity = DataEntry.GetInstance<Activity>(activityId);
                Provider.Delete(TableMapping.Get(typeof(Activity)), activityId);
                DataEntry.Forget(activity);
            }
        }
    }

    private static List<Shot> GetSessionShots(int mainActivityId)
    {
        return Provider.QueryIds(SessionShotsQuery, mainActivityId)
            .Select(DataEntry.GetInstance<Shot>)
            .ToList();
    }

    private static List<Activity> GetSubActivities(int mainActivityId, UnityActivityType type)
    {
        return Provider.QueryIds("SELECT id FROM Activity WHERE parentId = @p0 AND typeId = @p1 ORDER BY id",
                mainActivityId, (int)type)
            .Select(DataEntry.GetInstance<Activity>)
            .ToList();
    }

    /// <summary>
    /// The logged-in user's sessions of the given kinds that have shots, newest first.
    /// </summary>
    private static List<Activity> GetUserSessions(params UnityActivityType[] types)
    {
        if (!LoginManager.IsUserLoggedIn)
        {
            return new List<Activity>();
        }

        return GetUserSessions(LoginManager.UserData.Id, types);
    }

    private static List<Activity> GetUserSessions(int userId, params UnityActivityType[] types)
    {
        var values = new List<object> { userId };
        values.AddRange(types.Select(t => (object)(int)t));
        var typeParameters = string.Join(", ", types.Select((t, i) => "@p" + (i + 1)));

        return Provider.QueryIds(
                "SELECT a.id FROM Activity a WHERE a.userId = @p0 AND a.parentId = 0 " +
                "AND a.typeId IN (" + typeParameters + ") AND " + SessionHasShotsCondition +
                " ORDER BY a.startTime DESC, a.id DESC",
                values.ToArray())
            .Select(DataEntry.GetInstance<Activity>)
            .ToList();
    }

    /// <summary>
    /// An activity's additional data as JSON (the stored text has its quotes escaped).
    /// </summary>
    private static JSONObject ReadAdditionalData(Activity activity)
    {
        return string.IsNullOrEmpty(activity.AdditionalData)
            ? new JSONObject()
            : new JSONObject(activity.AdditionalData.Replace("\\\"", "\""));
    }

    #endregion

    #region History

    /// <summary>
    /// The user's sessions of one kind that have shots, newest first, with their times, game and
    /// clubs. The list is read before this returns, and onOk gets it (onFail the error).
    /// </summary>
    public static void GetHistoryActivityDataByUserAsync(string userId, QueryType queryType,
        Action<HistoryActivityData[]> onOk, Action<Exception> onFail)
    {
        HistoryActivityData[] result;
        try
        {
            UnityActivityType type = queryType == QueryType.Practices ? UnityActivityType.Practice
                : queryType == QueryType.Challenges ? UnityActivityType.Challenge
                : UnityActivityType.GameImprovement;

            lock (SyncRoot)
            {
                var list = new List<HistoryActivityData>();
                foreach (var activity in GetUserSessions(int.Parse(userId, CultureInfo.InvariantCulture), type))
                {
                    var data = new HistoryActivityData(activity.Id);
                    data.SetTime(activity.StartTime, activity.EndTime);
                    data.SetActivityType(Activity.GetGameRulesType(activity.TypeId, activity.SubTypeId));
                    foreach (var shot in GetSessionShots(activity.Id))
                    {
                        if (!string.IsNullOrEmpty(shot.ClubName))
                        {
                            data.AddClub(shot.ClubName);
                        }
                    }

                    list.Add(data);
                }

                result = list.ToArray();
            }
        }
        catch (Exception ex)
        {
            if (onFail != null)
            {
                onFail(ex);
            }

            return;
        }

        if (onOk != null)
        {
            onOk(result);
        }
    }

    /// <summary>
    /// The session's non-deleted shots as flight data, in the order they were hit.
    /// </summary>
    public static IEnumerable<TFlightData> GetHistoryShotsAsFlightData(int mainActivityId)
    {
        lock (SyncRoot)
        {
            return GetSessionShots(mainActivityId).Select(FlightDataConverter.Convert).ToList();
        }
    }

    public static bool QueryExistsSubActivity(int mainActivityId)
    {
        lock (SyncRoot)
        {
            return Convert.ToInt32(Provider.Scalar("SELECT COUNT(*) FROM Activity WHERE parentId = @p0", mainActivityId)) > 0;
        }
    }

    /// <summary>
    /// Whether the practice session holds practice greens shots and fairways shots. A target whose
    /// data names no game counts as practice greens.
    /// </summary>
    public static void CheckPracticeAreaGameTypes(int mainActivityId, out bool hasPracticeGreens, out bool hasFairways)
    {
        hasPracticeGreens = false;
        hasFairways = false;

        lock (SyncRoot)
        {
            foreach (var subActivity in GetSubActivities(mainActivityId, UnityActivityType.PracticeArea))
            {
                if (subActivity.Shots.RemoveDeletedShots().Count == 0)
                {
                    continue;
                }

                var gameTypeName = string.Empty;
                ReadAdditionalData(subActivity).GetField(ref gameTypeName, GameTypeDataKey);
                var gameType = string.IsNullOrEmpty(gameTypeName)
                    ? PracticeAreaGameType.PracticeGreens
                    : (PracticeAreaGameType)Enum.Parse(typeof(PracticeAreaGameType), gameTypeName);

                if (gameType == PracticeAreaGameType.Fairways)
                {
                    hasFairways = true;
                }
                else
                {
                    hasPracticeGreens = true;
                }
            }
        }
    }

    /// <summary>
    /// A challenge has a leaderboard when its scores were stored, which the game does for a single
    /// player only.
    /// </summary>
    public static bool DoesChallengeHaveLeaderboard(int mainActivityId)
    {
        lock (SyncRoot)
        {
            return Convert.ToInt32(Provider.Scalar(
                "SELECT COUNT(*) FROM Shot WHERE activityId = @p0 AND isDeleted = 0 AND score > 0", mainActivityId)) > 0;
        }
    }

    /// <summary>
    /// One performance row per game type, target field, club and distance of the practice area
    /// targets of a session, grouped as the practice area screen groups its live results.
    /// </summary>
    public static IEnumerable<PerformanceData> GetPracticeAreaPerformanceForParentActivity(int activityId, Dictionary<int, int> fieldEnumToIndex)
    {
        var result = new List<PerformanceData>();
        lock (SyncRoot)
        {
            var shots = GetSubActivities(activityId, UnityActivityType.PracticeArea)
                .SelectMany(subActivity => subActivity.Shots)
                .RemoveDeletedShots();

            foreach (var typeShots in shots.SplitShotsByGameType())
            {
                foreach (var fieldShots in typeShots.Value.SplitShotsByTargetField(fieldEnumToIndex))
                {
                    if (fieldShots == null)
                        continue;

                    foreach (var clubShots in fieldShots.SplitShotsByClubName())
                    {
                        foreach (var distanceShots in clubShots.Value.SplitShotsByDistance())
                        {
                            result.Add(PraciceAreaTools.GetPerformance(distanceShots.Value,
                                fieldEnumToIndex[distanceShots.Value[0].Activity.SubTypeId], typeShots.Key));
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Rebuilds a Bag Mapping session: gap settings from the session's data, one point per club
    /// (sub-activity) with its kept shots and their carry and total positions.
    /// </summary>
    public static BagMappingGameData GetHistoryBagMapping(int activityId, DateTime start)
    {
        lock (SyncRoot)
        {
            var activity = DataEntry.GetInstance<Activity>(activityId);
            var additionalData = ReadAdditionalData(activity);
            var intendedGap = 0f;
            var gapTolerance = 0f;
            var value = string.Empty;
            if (additionalData.GetField(ref value, IntendedGapDataKey))
            {
                intendedGap = float.Parse(value, CultureInfo.InvariantCulture);
            }
            if (additionalData.GetField(ref value, GapToleranceDataKey))
            {
                gapTolerance = float.Parse(value, CultureInfo.InvariantCulture);
            }

            var points = new List<BagMappingPointSetup>();
            foreach (var subActivity in GetSubActivities(activityId, UnityActivityType.BagMapping))
            {
                var shots = subActivity.Shots.RemoveDeletedShots();
                if (shots.Count == 0)
                    continue;

                var point = new BagMappingPointSetup(shots[0].ClubName);
                foreach (var shot in shots)
                {
                    point.AddShot(new BagMappingShotData(FlightDataConverter.Convert(shot),
                        new Vector2(shot.TotalPosX, shot.TotalPosY), new Vector2(shot.CarryPosX, shot.CarryPosY)));
                }

                points.Add(point);
            }

            return new BagMappingGameData(points, intendedGap, gapTolerance, start);
        }
    }

    /// <summary>
    /// Rebuilds a Wedge Matrix session: one point per club, its kept shots under the swing length
    /// of the sub-activity they were hit in.
    /// </summary>
    public static WedgeMatrixGameData GetHistoryWedgeMatrix(int activityId, DateTime start)
    {
        lock (SyncRoot)
        {
            var points = new List<WedgeMatrixPointSetup>();
            WedgeMatrixPointSetup point = null;
            foreach (var subActivity in GetSubActivities(activityId, UnityActivityType.WedgeMatrix))
            {
                var shots = subActivity.Shots.RemoveDeletedShots();
                if (shots.Count == 0)
                    continue;

                var swing = (SwingTypes)shots[0].SwingLength;
                var swingName = string.Empty;
                if (ReadAdditionalData(subActivity).GetField(ref swingName, WedgeMatrixGameType.SwingTypeKey))
                {
                    swing = (SwingTypes)Enum.Parse(typeof(SwingTypes), swingName);
                }

                // A club's swings are played in order, so a new club, or a swing that is not
                // after the last one, starts the next point.
                var clubName = shots[0].ClubName;
                if (point == null || point.ClubName != clubName || swing <= point.CurrentSwing)
                {
                    point = new WedgeMatrixPointSetup(clubName);
                    points.Add(point);
                }

                point.CurrentSwing = swing;
                foreach (var shot in shots)
                {
                    point.AddShot(FlightDataConverter.Convert(shot));
                }
            }

            return new WedgeMatrixGameData(points, start);
        }
    }

    /// <summary>
    /// Rebuilds a Skills Assessment session: one target per sub-activity, at its distance, with
    /// its kept shots measured from the pin.
    /// </summary>
    public static SAGameData GetHistorySkillAssessments(int activityId, DateTime start)
    {
        lock (SyncRoot)
        {
            var targets = new List<SkillAssessmentTargetSetup>();
            foreach (var subActivity in GetSubActivities(activityId, UnityActivityType.SkillsAssessment))
            {
                var shots = subActivity.Shots.RemoveDeletedShots();
                if (shots.Count == 0)
                    continue;

                var target = new SkillAssessmentTargetSetup
                {
                    Distance = subActivity.DistanceToTarget,
                    ClubName = shots[0].ClubName
                };
                foreach (var shot in shots)
                {
                    // The pin stands on the centre line at the target distance; + is right / long.
                    var leftRight = shot.TotalPosX;
                    var shortLong = shot.TotalPosY - subActivity.DistanceToTarget;
                    target.AddShot(new SkillAssessmentShotData
                    {
                        ShotFlightData = FlightDataConverter.Convert(shot),
                        LeftRightDistance = leftRight,
                        ShortLongDistance = shortLong,
                        DistanceToPin = Mathf.Sqrt(leftRight * leftRight + shortLong * shortLong),
                        IsHit = shot.ChallengeScoreDetail == 1
                    });
                }

                targets.Add(target);
            }

            return new SAGameData(targets, start);
        }
    }

    #endregion

    #region Challenges

    /// <summary>
    /// The scores of a challenge session's shots in the order they were hit, its distance to the
    /// pin and its start time.
    /// </summary>
    public static ChallengeHistoryData GetChallengeHistory(int activityId, Activity.ChallengesSubType challengesSubType)
    {
        lock (SyncRoot)
        {
            var activity = DataEntry.GetInstance<Activity>(activityId);
            var history = new ChallengeHistoryData();
            history.DistanceToPin = activity.DistanceToTarget;
            history.ChallengeStartTime = activity.StartTime.ToString(ChallengeDateFormat, CultureInfo.InvariantCulture);
            foreach (var shot in GetSessionShots(activityId))
            {
                history.AllShotScores.Add(shot.Score);
            }

            return history;
        }
    }

    /// <summary>
    /// The logged-in user's best sessions of one challenge, count at most: each session's result
    /// is func over its scored shots, lowest first when ascending. Dated by session start.
    /// </summary>
    public static ChallengeTopScore[] GetChallengeTopScores(Activity.ChallengesSubType challengesSubType, int count,
        QueryAggregateFunc func, bool ascending)
    {
        lock (SyncRoot)
        {
            return GetChallengeResults(challengesSubType, count, func, !ascending)
                .Select(result => new ChallengeTopScore
                {
                    Date = result.Key.StartTime.ToString(ChallengeDateFormat, CultureInfo.InvariantCulture),
                    Score = result.Value
                })
                .ToArray();
        }
    }

    /// <summary>
    /// As GetChallengeTopScores, highest first when descending; each result dated by the
    /// session's latest shot, with the session's distance to the pin.
    /// </summary>
    public static List<ScoreListObject> GetTopScores(Activity.ChallengesSubType challengesSubType, int count,
        QueryAggregateFunc func, bool descending)
    {
        lock (SyncRoot)
        {
            return GetChallengeResults(challengesSubType, count, func, descending)
                .Select(result => new ScoreListObject
                {
                    date = result.Key.EndTime,
                    distanceToPin = result.Key.DistanceToTarget,
                    highScore = result.Value
                })
                .ToList();
        }
    }

    private static List<KeyValuePair<Activity, float>> GetChallengeResults(Activity.ChallengesSubType challengesSubType,
        int count, QueryAggregateFunc func, bool descending)
    {
        var results = new List<KeyValuePair<Activity, float>>();
        if (!LoginManager.IsUserLoggedIn)
        {
            return results;
        }

        string aggregate;
        switch (func)
        {
            case QueryAggregateFunc.MIN:
                aggregate = "MIN";
                break;
            case QueryAggregateFunc.MAX:
                aggregate = "MAX";
                break;
            default:
                aggregate = "SUM";
                break;
        }

        var rows = Provider.Query(
            "SELECT a.id, " + aggregate + "(s.score) AS result FROM Activity a JOIN Shot s ON s.activityId = a.id " +
            "WHERE a.userId = @p0 AND a.parentId = 0 AND a.typeId = @p1 AND a.subTypeId = @p2 " +
            "AND s.isDeleted = 0 AND s.score > 0 " +
            "GROUP BY a.id ORDER BY result " + (descending ? "DESC" : "ASC") + ", a.startTime LIMIT @p3",
            LoginManager.UserData.Id, (int)UnityActivityType.Challenge, (int)challengesSubType, count);

        foreach (var row in rows)
        {
            results.Add(new KeyValuePair<Activity, float>(
                DataEntry.GetInstance<Activity>(Convert.ToInt32(row[0])), Convert.ToSingle(row[1])));
        }

        return results;
    }

    #endregion

    #region Stats

    public static IEnumerable<DataPoint> GetReportForPractice()
    {
        return GetReport(UnityActivityType.Practice);
    }

    public static IEnumerable<DataPoint> GetReportForChallenge()
    {
        return GetReport(UnityActivityType.Challenge);
    }

    public static IEnumerable<DataPoint> GetReportForAll()
    {
        return GetReport(UnityActivityType.Practice, UnityActivityType.Challenge, UnityActivityType.GameImprovement);
    }

    internal static DataSummary GetActivitiesReportForPractice()
    {
        return GetSummary(UnityActivityType.Practice);
    }

    internal static DataSummary GetActivitiesReportForNonPractice()
    {
        return GetSummary(UnityActivityType.Challenge, UnityActivityType.GameImprovement);
    }

    /// <summary>
    /// One point per session of the logged-in user that has shots.
    /// </summary>
    private static IEnumerable<DataPoint> GetReport(params UnityActivityType[] types)
    {
        lock (SyncRoot)
        {
            return GetUserSessions(types)
                .Select(activity => new DataPoint { Start = activity.StartTime, End = activity.EndTime })
                .ToList();
        }
    }

    /// <summary>
    /// The number of such sessions and their total time in seconds.
    /// </summary>
    private static DataSummary GetSummary(params UnityActivityType[] types)
    {
        lock (SyncRoot)
        {
            var sessions = GetUserSessions(types);
            return new DataSummary
            {
                Count = sessions.Count,
                Time = (float)sessions.Sum(activity => Math.Max(0d, (activity.EndTime - activity.StartTime).TotalSeconds))
            };
        }
    }

    #endregion
}
