using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Scorecard of the challenge modes: each player's score per round, the players ranked by their best
/// score and the leaderboard places. A player's best score follows the points type: the lowest for
/// INCHES (closest to the pin, stored in yards), the highest for YARDS (long drive) and the total for
/// POINTS (target practice). In multiplayer the places are the ranked players; a single player's
/// places are his best stored results.
/// </summary>
public class CGameScoreCard
{
    public enum POINTS_TYPE
    {
        YARDS,
        INCHES,
        POINTS
    }

    public enum SORT_DIRECTION
    {
        ASCENDING,
        DESCENDING
    }

    /// <summary>
    /// Name and date given for a leaderboard place that holds no entry.
    /// </summary>
    private const string InvalidEntry = "InvalidEntry";
    private const string PointsUnits = "PTS";
    private const string OutOfBounds = "OB";
    /// <summary>
    /// The mini scoreboard shows up to three places.
    /// </summary>
    private const int TopScoresCount = 3;

    private class LeaderboardEntry
    {
        public string PlayerName;
        public float Score;
        public string Date;
    }

    private static CGameScoreCard _instance;

    public static CGameScoreCard instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new CGameScoreCard();
            }
            return _instance;
        }
    }

    private POINTS_TYPE _pointsType;
    private List<PLAYER> _players = new List<PLAYER>();
    // One list of round scores per player, in the players' order.
    private List<List<float>> _trackSheet = new List<List<float>>();
    private List<PLAYER> _rankedPlayers = new List<PLAYER>();
    private List<LeaderboardEntry> _leaderboard = new List<LeaderboardEntry>();

    [Obsolete("Holds the points type of the challenge on show only; pass the points type where it is known.")]
    public POINTS_TYPE pointsType
    {
        get { return _pointsType; }
        set { _pointsType = value; }
    }

    public float DistanceToPin { get; private set; }

    /// <summary>
    /// When this run's latest score was saved (its start before the first shot); a stored result
    /// dated within seconds of it is this run's.
    /// </summary>
    public DateTime CurrentDate { get; private set; }

    public string player1_Name
    {
        get { return _players.Count > 0 ? _players[0].playerName : string.Empty; }
    }

    public IList<PLAYER> RankedPlayers
    {
        get { return _rankedPlayers; }
    }

    private bool IsSinglePlayer
    {
        get { return _players.Count == 1; }
    }

    public void SetUp(uint rounds, List<PLAYER> players, POINTS_TYPE type, float distanceToPin)
    {
        _players = new List<PLAYER>(players);
        _pointsType = type;
        DistanceToPin = distanceToPin;

        ResetLeaderboard();
    }

    /// <summary>
    /// Clears every score for a new run of the same players.
    /// </summary>
    public void ResetLeaderboard()
    {
        CurrentDate = DateTime.Now;
        _trackSheet = _players.Select(player => new List<float>()).ToList();

        CreateFinalResultsByScore(_pointsType == POINTS_TYPE.INCHES ? SORT_DIRECTION.ASCENDING : SORT_DIRECTION.DESCENDING, _pointsType);
    }

    public void Destroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Sets the score of one shot; a replayed shot overwrites the score of its round.
    /// </summary>
    public void AddTrackSheetScore(uint round, uint player, float score)
    {
        List<float> scores = _trackSheet[(int)player];
        while (scores.Count <= round)
        {
            scores.Add(-1f);
        }
        scores[(int)round] = score;
        CurrentDate = DateTime.Now;
    }

    /// <summary>
    /// The player's score in each round played so far, in round order.
    /// </summary>
    public IList<float> GetTrackSheetScores(string playerName)
    {
        int index = _players.FindIndex(player => player.playerName == playerName);
        if (index < 0)
        {
            return new List<float>();
        }
        return new List<float>(_trackSheet[index]);
    }

    /// <summary>
    /// The player's best score for the points type, or -1 before his first shot.
    /// </summary>
    public float GetHighestScoreByPlayer(string playerName)
    {
        return GetBestScore(GetTrackSheetScores(playerName), _pointsType);
    }

    private static float GetBestScore(IList<float> scores, POINTS_TYPE type)
    {
        List<float> shots = scores.Where(score => score >= 0).ToList();
        if (shots.Count == 0)
        {
            return -1f;
        }

        switch (type)
        {
            case POINTS_TYPE.INCHES:
                return shots.Min();
            case POINTS_TYPE.POINTS:
                return shots.Sum();
            default:
                return shots.Max();
        }
    }

    /// <summary>
    /// Ranks the players by their best score in the given direction; players who have not shot yet
    /// come last, in their playing order. A single player's places are his best stored results.
    /// </summary>
    public void CreateFinalResultsByScore(SORT_DIRECTION direction, POINTS_TYPE type)
    {
        List<PLAYER> played = _players.Where(player => GetBestScore(GetTrackSheetScores(player.playerName), type) >= 0).ToList();
        List<PLAYER> notPlayed = _players.Where(player => !played.Contains(player)).ToList();

        if (direction == SORT_DIRECTION.ASCENDING)
        {
            played = played.OrderBy(player => GetBestScore(GetTrackSheetScores(player.playerName), type)).ToList();
        }
        else
        {
            played = played.OrderByDescending(player => GetBestScore(GetTrackSheetScores(player.playerName), type)).ToList();
        }

        _rankedPlayers = played.Concat(notPlayed).ToList();

        _leaderboard = new List<LeaderboardEntry>();
        if (IsSinglePlayer)
        {
            CGameManager.GAME_RULES_TYPE gameType = CGameManager.instance.currentGameType;
            List<ScoreListObject> topScores = DatabaseManager.GetTopScores(Data.Activity.GetChallengesSubTypeForGameRulesType(gameType),
                TopScoresCount, CGameManager.ConvertGameTypeToQueryAggregateFunc(gameType),
                !(gameType == CGameManager.GAME_RULES_TYPE.ClosestToPin));

            foreach (ScoreListObject topScore in topScores)
            {
                _leaderboard.Add(new LeaderboardEntry
                {
                    PlayerName = player1_Name,
                    Score = topScore.highScore,
                    Date = FormatDate(topScore.date)
                });
            }
        }
        else
        {
            foreach (PLAYER player in played)
            {
                _leaderboard.Add(new LeaderboardEntry
                {
                    PlayerName = player.playerName,
                    Score = GetBestScore(GetTrackSheetScores(player.playerName), type),
                    Date = FormatDate(CurrentDate)
                });
            }
        }
    }

    public string GetPlayerNameAtLeaderboardPlace(uint place)
    {
        LeaderboardEntry entry = GetEntryAtPlace(place);
        return entry != null ? entry.PlayerName : InvalidEntry;
    }

    /// <summary>
    /// The score at a 1-based place, or -1 when the place is empty.
    /// </summary>
    public float GetPlayerScoreAtLeaderboardPlace(uint place)
    {
        LeaderboardEntry entry = GetEntryAtPlace(place);
        return entry != null ? entry.Score : -1f;
    }

    public string GetDateAtLeaderboardPlace(uint place)
    {
        LeaderboardEntry entry = GetEntryAtPlace(place);
        return entry != null ? entry.Date : InvalidEntry;
    }

    /// <summary>
    /// The name of the player at a 1-based rank of the ranking, which holds every player.
    /// </summary>
    public string GetPlayerNameByWinningRank(int rank)
    {
        if (rank < 1 || rank > _rankedPlayers.Count)
        {
            return InvalidEntry;
        }
        return _rankedPlayers[rank - 1].playerName;
    }

    private LeaderboardEntry GetEntryAtPlace(uint place)
    {
        if (place < 1 || place > _leaderboard.Count)
        {
            return null;
        }
        return _leaderboard[(int)place - 1];
    }

    private static string FormatDate(DateTime date)
    {
        // Month/day/year with no zero padding, as the leaderboard writes dates.
        return date.Month + "/" + date.Day + "/" + date.Year;
    }

    /// <summary>
    /// The score as a shot column shows it: yards and points as whole numbers in the current units
    /// (a long drive of 0 is out of bounds), a distance to the pin in feet and inches, or in metres.
    /// An empty score (below 0) gives an empty string.
    /// </summary>
    public static string GetFormattedScore(float score, POINTS_TYPE type)
    {
        if (score < 0)
        {
            return string.Empty;
        }

        switch (type)
        {
            case POINTS_TYPE.INCHES:
                return FormatDistanceToPin(score);
            default:
                return Mathf.RoundToInt(score).ToString();
        }
    }

    public static string GetFormattedScoreWithUnits(float score, POINTS_TYPE type)
    {
        if (score < 0)
        {
            return string.Empty;
        }

        switch (type)
        {
            case POINTS_TYPE.YARDS:
                return Mathf.RoundToInt(score) == 0
                    ? OutOfBounds
                    : string.Format("{0} {1}", Mathf.RoundToInt(score), UnitsConverter.CurrentDistanceUnitsShort);
            case POINTS_TYPE.POINTS:
                return string.Format("{0} {1}", Mathf.RoundToInt(score), PointsUnits);
            default:
                return FormatDistanceToPin(score);
        }
    }

    /// <summary>
    /// A distance in yards as feet and inches, e.g. 2.5 yards gives 7' 6"; in metric, metres with two
    /// decimals.
    /// </summary>
    private static string FormatDistanceToPin(float yards)
    {
        if (UnitsConverter.Instance.IsMetricsEnabled)
        {
            return string.Format("{0:F2} {1}", UnitsConverter.Instance.GetDistance(yards), UnitsConverter.CurrentDistanceUnitsShort);
        }

        int inches = Mathf.RoundToInt(yards * 36f);
        return string.Format("{0}' {1}\"", inches / 12, inches % 12);
    }
}
