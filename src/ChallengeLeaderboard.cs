/*
 * Builds a challenge results screen from a Resources prefab. It has a single-player view, with a
 * strip of per-shot scores and a table of up to eight stored top scores, and a multiplayer view
 * with one ranked row per player. Create instantiates the screen hidden, and SetUp picks the view
 * from the entry count and clones shot and rank rows from the master views. PopulateLeaderboard
 * then loads scores from the scorecard and database, and ShowEndLeaderboard fills the table, marks
 * best shots and shows the screen. ShowLeaderboardFor runs the single-player path from a stored
 * challenge history instead. The row lists and _bestScore carry state between these calls, so
 * their order matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class ChallengeLeaderboard : MonoBehaviour
{
    private const string PrefabPath = "Prefabs/Challenge/ChallengeResults";
    private const string HeaderSP = "FINAL RESULTS";
    private const string TotalHeader = "TOTAL";
    /// <summary>
    /// True when SetUp was given exactly one entry; every later step branches on it.
    /// </summary>
    private bool _isSPGameMode;

    /// <summary>
    /// Row count of the top-scores table, and the limit passed to both top-score database queries.
    /// </summary>
    private const int TopEntriesMaxCount = 8;

    /// <summary>
    /// Top offset given to the records panel in the multiplayer view while the winner line is
    /// hidden; ShowEndLeaderboardMP sets it back to 0.
    /// </summary>
    private const int RecordsTopAnchorMP = 185;

    [SerializeField] private ShotItemView _shotItemMaster;
    [SerializeField] private RankItemView _rankItemMaster;
    [SerializeField] private Text _mainHeaderSPTxt;
    [SerializeField] private Button _closeBtn;
    [SerializeField] private GameObject _panelSP;
    [SerializeField] private GameObject _panelMP;
    [SerializeField] private Text _winnerPlayerTxt;
    [SerializeField] private RectTransform _recordsPanel;

    private uint _roundsNumber;
    private uint _dataEntries;

    private List<ShotItemView> _shotItemsList;
    private List<RankItemView> _rankItemsList;
    /// <summary>
    /// Stored top scores for the single-player view, filled by DoPopulateLeaderboardSP and read by
    /// the first SetTopEight overload.
    /// </summary>
    private List<ScoreListObject> _topEightScoresList;

    /// <summary>
    /// Best score of the current or shown session; it drives the TOTAL cell, the best-shot marks
    /// and the top-table highlight.
    /// </summary>
    private float _bestScore;
    /// <summary>
    /// Start time of the stored challenge, set only by ShowLeaderboardFor and compared with
    /// top-score dates to find the row from that session.
    /// </summary>
    private DateTime _bestShotDate;
    /// <summary>
    /// Per-shot scores of player one, filled by DoPopulateLeaderboardSP and indexed alongside the
    /// shot rows in MarkBestScore.
    /// </summary>
    private IList<float> _scoreList;

    public bool IsActive { get { return gameObject.activeInHierarchy; } }

    /// <summary>
    /// Returns null when no object tagged MainCanvas exists or the prefab is not found. By default
    /// the clone is parented under the GameUIHolder found below the canvas; with parentIsCanvas it
    /// sits directly on the canvas.
    /// </summary>
    public static ChallengeLeaderboard Create(bool parentIsCanvas = false)
    {
        ChallengeLeaderboard challengeLeaderboard = null;

        GameObject canvasGo = GameObject.FindGameObjectWithTag("MainCanvas");
        if (canvasGo == null)
        {
            Debug.LogError("Main canvas wasn't found.");
            return null;
        }

        GameObject prefab = Resources.Load<GameObject>(PrefabPath);
        if (prefab == null)
        {
            Debug.LogError("Prefab is null");
            return null;
        }

        GameUIHolder gameUiHolder = canvasGo.GetComponentInChildren<GameUIHolder>();
        var clone = Instantiate(prefab, !parentIsCanvas ? gameUiHolder.transform : canvasGo.transform);

        if (clone != null)
        {
            challengeLeaderboard = clone.GetComponent<ChallengeLeaderboard>();
        }

        if (challengeLeaderboard != null)
        {
            // Init hides the screen at once, so it stays invisible until a caller shows it.
            challengeLeaderboard.Init();
        }

        return challengeLeaderboard;
    }

    private void Init()
    {
        gameObject.SetActive(false);

        _closeBtn.onClick.AddListener(OnCloseBtnClickedHandler);
    }

    public void SetUp(uint entries, bool sortDescending, uint rounds, float distanceToPin, bool overrideGameRulesType = false, CGameManager.GAME_RULES_TYPE gameRulesType = CGameManager.GAME_RULES_TYPE.None)
    {
        // One entry means single player; any other count, zero included, takes the multiplayer
        // view.
        _isSPGameMode = entries == 1;
        _roundsNumber = rounds;
        _dataEntries = entries;
        if (_isSPGameMode)
        {
            // ShowLeaderboardFor passes its own rules type here, so the shot strip does not depend
            // on the game selected in the menu.
            InitShots(overrideGameRulesType ? gameRulesType : CGameSelectManager.GameSelected);
            InitRankItems();

            SetMainHeaderSP(distanceToPin);
            _panelSP.SetActive(true);
            _panelMP.SetActive(false);
        }
        else
        {
            // In multiplayer the rank rows are built and filled right away from the scorecard's
            // ranked players.
            SetUpMpPanels();
        }
    }

    /// <summary>
    /// In single player this reads _topEightScoresList and _scoreList, so PopulateLeaderboard must
    /// have run first.
    /// </summary>
    public void ShowEndLeaderboard()
    {
        if (_isSPGameMode)
        {
            // InitRankItems leaves the single-player row list without data rows, so the table is
            // padded to eight rows here before filling; a list already holding eight rows is
            // reused as is.
            if (_rankItemsList.Count < TopEntriesMaxCount)
            {
                int amountLeft = TopEntriesMaxCount - _rankItemsList.Count;
                for (int i = 0; i < amountLeft; i++)
                {
                    RankItemView rankItemView = _rankItemMaster.CloneItself(true);
                    _rankItemsList.Add(rankItemView);
                }
#pragma warning disable 618
                SetTopEight(CGameScoreCard.instance.pointsType);
#pragma warning restore 618
            }
            else
            {
#pragma warning disable 618
                SetTopEight(CGameScoreCard.instance.pointsType);
#pragma warning restore 618
            }

            MarkBestScore();
        }
        else
        {
            ShowEndLeaderboardMP();
        }

        DisplayScreen(true);
    }

    /// <summary>
    /// Fills each rank row from the stored top score at the same index. Rows past the end of the
    /// scores keep their rank number but have their other texts cleared, so with three stored
    /// scores rows 4 to 8 show only ranks. A non-positive distance to pin leaves the distance cell
    /// blank; otherwise it shows the converted distance rounded to whole units with the short unit
    /// name. A row is highlighted when it matches the best score near the scorecard's current date.
    /// </summary>
    private void SetTopEight(CGameScoreCard.POINTS_TYPE pointsType)
    {
        for (int i = 0; i < _rankItemsList.Count; i++)
        {
            if (i >= _topEightScoresList.Count)
            {
                _rankItemsList[i].SetRank(i + 1);
                _rankItemsList[i].Reset();
                continue;
            }

            _rankItemsList[i].SetRank(i + 1);
            _rankItemsList[i].SetDate(ShortDate(_topEightScoresList[i].date));
            string distToPin = (_topEightScoresList[i].distanceToPin <= 0) ? string.Empty : string.Format("{0:F0} {1}", UnitsConverter.Instance.GetDistance(_topEightScoresList[i].distanceToPin), UnitsConverter.CurrentDistanceUnitsShort);
            _rankItemsList[i].SetDistance(distToPin);

            string scoreStr = CGameScoreCard.GetFormattedScoreWithUnits(_topEightScoresList[i].highScore, pointsType);
            if (pointsType == CGameScoreCard.POINTS_TYPE.POINTS)
            {
                _rankItemsList[i].SetPoints(scoreStr);
            }
            else
            {
                _rankItemsList[i].SetPinDistance(scoreStr);
            }

            _rankItemsList[i].gameObject.SetActive(true);
            _rankItemsList[i].HighlightAsBest(IsCurrentPlayerBestShot(_topEightScoresList[i].highScore, _bestScore, CGameScoreCard.instance.CurrentDate, _topEightScoresList[i].date));
        }
    }

    /// <summary>
    /// Variant used by ShowLeaderboardFor: it pads the table to eight rows itself, always writes
    /// the score into the points cell, and compares dates with _bestShotDate. DateTime.Parse throws
    /// FormatException if a stored date string cannot be parsed.
    /// </summary>
    private void SetTopEight(ChallengeTopScore[] topScores, CGameScoreCard.POINTS_TYPE pointsType)
    {
        if (_rankItemsList.Count < TopEntriesMaxCount)
        {
            int amountLeft = TopEntriesMaxCount - _rankItemsList.Count;
            for (int i = 0; i < amountLeft; i++)
            {
                RankItemView rankItemView = _rankItemMaster.CloneItself(true);
                _rankItemsList.Add(rankItemView);
            }
        }

        for (int i = 0; i < _rankItemsList.Count; i++)
        {
            if (i >= topScores.Length)
            {
                _rankItemsList[i].SetRank(i + 1);
                _rankItemsList[i].Reset();
                continue;
            }

            _rankItemsList[i].SetRank(i + 1);
            DateTime date = DateTime.Parse(topScores[i].Date);
            _rankItemsList[i].SetDate(ShortDate(date));
            _rankItemsList[i].SetPoints(CGameScoreCard.GetFormattedScoreWithUnits(topScores[i].Score, pointsType));
            _rankItemsList[i].gameObject.SetActive(true);
            _rankItemsList[i].HighlightAsBest(IsCurrentPlayerBestShot(topScores[i].Score, _bestScore, _bestShotDate, date));
        }
    }

    /// <summary>
    /// The date as month/day/year with no zero padding. For example, 3 July 2024 shows as "7/3/2024".
    /// </summary>
    private static string ShortDate(DateTime date)
    {
        return date.Month + "/" + date.Day + "/" + date.Year;
    }

    /// <summary>
    /// True when the score matches bestScore by NearEquals with the argument 4 and the two dates
    /// are less than ten seconds apart in either direction. For example, a top score dated 5
    /// seconds before currentDate passes the time test; one dated 12 seconds after does not.
    /// </summary>
    private bool IsCurrentPlayerBestShot(float score, float bestScore, DateTime currentDate, DateTime date)
    {
        var timeSpan = currentDate - date;
        bool huh = Math.Abs(timeSpan.TotalSeconds) < 10;
        return (bestScore.NearEquals(score, 4) && huh);
    }

    /// <summary>
    /// Only writes a log line.
    /// </summary>
    public void DisableEndGameLeaderboard()
    {
        Debug.Log("DisableEndGameLeaderboard() - OK");
    }

    /// <summary>
    /// Clears the shot cells in single player, and clears and hides every rank row. In multiplayer
    /// the existing rows are then filled again from the scorecard, since SetUpMpPanels only creates
    /// rows when the list is empty.
    /// </summary>
    public void ResetUI()
    {
        if (_isSPGameMode)
        {
            foreach (var shotItemView in _shotItemsList)
            {
                shotItemView.Reset();
            }
        }

        foreach (var rankItemView in _rankItemsList)
        {
            rankItemView.Reset();
            rankItemView.gameObject.SetActive(false);
        }

        if (!_isSPGameMode)
        {
            SetUpMpPanels();
        }
    }

    /// <summary>
    /// Inside this parameterless method, Destroy(gameObject) binds to the inherited static
    /// UnityEngine.Object.Destroy, not to itself.
    /// </summary>
    public void Destroy()
    {
        Debug.Log("Destroy() - OK");
        Destroy(gameObject);
    }

    public void DisplayScreen(bool display)
    {
        gameObject.SetActive(display);
    }

    /// <summary>
    /// Asks the scorecard to build its final results sorted in the given direction before scores
    /// are read from it.
    /// </summary>
    public void PopulateLeaderboard(uint entriesToDisplay, bool sortDescending, CGameScoreCard.POINTS_TYPE pointsType)
    {
        if (sortDescending)
        {
            //descending
            CGameScoreCard.instance.CreateFinalResultsByScore(CGameScoreCard.SORT_DIRECTION.DESCENDING, pointsType);
        }
        else
        {
            //ascending (in golf sense, the lowest score is first, winner)
            CGameScoreCard.instance.CreateFinalResultsByScore(CGameScoreCard.SORT_DIRECTION.ASCENDING, pointsType);
        }

        if (_isSPGameMode)
        {
            DoPopulateLeaderboardSP();
        }
        else
        {
            DoPopulateLeaderboardMP(entriesToDisplay);
        }
    }

    /// <summary>
    /// Rules types other than the three listed keep YARDS as the points type.
    /// </summary>
    public void ShowLeaderboardFor(int activityId, CGameManager.GAME_RULES_TYPE gameRulesType)
    {
        var pointsType = CGameScoreCard.POINTS_TYPE.YARDS;
        switch (gameRulesType)
        {
            case CGameManager.GAME_RULES_TYPE.LongDrive:
                pointsType = CGameScoreCard.POINTS_TYPE.YARDS;
                break;
            case CGameManager.GAME_RULES_TYPE.ClosestToPin:
                pointsType = CGameScoreCard.POINTS_TYPE.INCHES;
                break;
            case CGameManager.GAME_RULES_TYPE.Bullseye:
                pointsType = CGameScoreCard.POINTS_TYPE.POINTS;
                break;
        }
        // The rank rows read the points type from the scorecard.
        CGameScoreCard.instance.pointsType = pointsType;

        var history = DatabaseManager.GetChallengeHistory(activityId, Data.Activity.GetChallengesSubTypeForGameRulesType(gameRulesType));

        var rounds = history.AllShotScores.Count;

        _bestScore = history.GetBestScore(Data.Activity.GetChallengesSubTypeForGameRulesType(gameRulesType));
        _bestShotDate = DateTime.Parse(history.ChallengeStartTime);

        Data.Activity.ChallengesSubType challengesSubType = Data.Activity.GetChallengesSubTypeForGameRulesType(gameRulesType);
        var topScores = DatabaseManager.GetChallengeTopScores(challengesSubType, TopEntriesMaxCount,
            CGameManager.ConvertGameTypeToQueryAggregateFunc(gameRulesType), gameRulesType == CGameManager.GAME_RULES_TYPE.ClosestToPin);
        // Entries with a score of zero or less are dropped, so the table may end up with fewer
        // than eight filled rows.
        topScores = topScores.Where(score => score.Score > 0).ToArray();

        // The close button now destroys the screen instead of hiding it or asking to exit the
        // game; the handler added in Init is removed first.
        _closeBtn.onClick.RemoveAllListeners();
        _closeBtn.onClick.AddListener(() => { Destroy(gameObject); });

        // Passing one entry forces the single-player view, and descending order is chosen only for
        // POINTS. SetUp must come before UpdateShots, which writes into the shot cells SetUp
        // creates.
        SetUp((uint)1, pointsType == CGameScoreCard.POINTS_TYPE.POINTS, (uint)rounds, history.DistanceToPin, true, gameRulesType);
        UpdateShots(history.AllShotScores, history.DistanceToPin, _bestScore, pointsType);
        MarkBestScore(pointsType, _bestScore, history.AllShotScores);
        SetTopEight(topScores, pointsType);
        DisplayScreen(true);
    }

    /// <summary>
    /// Appends one shot cell per round, labelled SHOT 1 to SHOT n with an empty score. Bullseye
    /// adds one more TOTAL cell at the end, which UpdateShots fills with the best score.
    /// </summary>
    private void InitShots(CGameManager.GAME_RULES_TYPE gameRulesType)
    {
        if (_shotItemsList == null)
        {
            _shotItemsList = new List<ShotItemView>();
        }

        for (int i = 0; i < _roundsNumber; i++)
        {
            ShotItemView shotItemView = _shotItemMaster.CloneItself(true);
            shotItemView.SetShotNumber(i + 1);
            shotItemView.SetScore(string.Empty, CGameScoreCard.POINTS_TYPE.INCHES);
            _shotItemsList.Add(shotItemView);
        }

        if (gameRulesType == CGameManager.GAME_RULES_TYPE.Bullseye)
        {
            ShotItemView shotItemView = _shotItemMaster.CloneItself(true);
            shotItemView.SetShotNumber(-1, true);
            _shotItemsList.Add(shotItemView);
        }
    }

    /// <summary>
    /// Clones a header row and, in multiplayer, one data row per entry. In single player the loop
    /// stops right after the header, so no data rows are added; ShowEndLeaderboard and SetTopEight
    /// add them later. The header row is never stored in the list.
    /// </summary>
    private void InitRankItems()
    {
        if (_rankItemsList == null)
        {
            _rankItemsList = new List<RankItemView>();
        }
        
        //N+1 entries (+ header)
        for (int i = 0; i < _dataEntries + 1; i++)
        {
            RankItemView rankItemView = _rankItemMaster.CloneItself(true);
            if (i == 0)
            {
                rankItemView.Init(true, true);

                if (_isSPGameMode) break;
            }
            else
            {
                _rankItemsList.Add(rankItemView);
            }
        }
    }

    /// <summary>
    /// Reads player one's per-shot scores and best score from the scorecard, writes them into the
    /// shot strip, and fetches up to eight stored top scores for the current game type.
    /// </summary>
    private void DoPopulateLeaderboardSP()
    {
        _scoreList = CGameScoreCard.instance.GetTrackSheetScores(CGameScoreCard.instance.player1_Name);
        _bestScore = CGameScoreCard.instance.GetHighestScoreByPlayer(CGameScoreCard.instance.player1_Name);
        UpdateShots(_scoreList, CGameScoreCard.instance.DistanceToPin, _bestScore, CGameScoreCard.instance.pointsType);
        _topEightScoresList = new List<ScoreListObject>();
        _topEightScoresList = DatabaseManager.GetTopScores(Data.Activity.GetChallengesSubTypeForGameRulesType(CGameManager.instance.currentGameType), 
            TopEntriesMaxCount, CGameManager.ConvertGameTypeToQueryAggregateFunc(CGameManager.instance.currentGameType),
            !(CGameManager.instance.currentGameType == CGameManager.GAME_RULES_TYPE.ClosestToPin));
    }

    /// <summary>
    /// Writes rank, name and formatted best score for each ranked player, stopping at _dataEntries
    /// or at the end of the row list, whichever comes first. RankedPlayers must hold at least that
    /// many players.
    /// </summary>
    private void DoPopulateLeaderboardMP(uint entriesToDisplay)
    {
        IList<PLAYER> rankedPlayers = CGameScoreCard.instance.RankedPlayers;

        for (int i = 0; i < _dataEntries; i++)
        {
            if (i >= _rankItemsList.Count)
            {
                break;
            }

            _rankItemsList[i].SetRank(i + 1);
            _rankItemsList[i].SetPlayerName(rankedPlayers[i].playerName);

            string pinDistanceText = CGameScoreCard.GetFormattedScoreWithUnits(CGameScoreCard.instance.GetHighestScoreByPlayer(rankedPlayers[i].playerName), 
                CGameScoreCard.instance.pointsType);
            _rankItemsList[i].SetPinDistance(pinDistanceText);
            _rankItemsList[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// With a distance of 0 or less the header is just FINAL RESULTS; a distance converting to
    /// 150.4 reads FINAL RESULTS - 150 followed by the short unit name.
    /// </summary>
    private void SetMainHeaderSP(float distanceToPin)
    {
            _mainHeaderSPTxt.text = distanceToPin <= 0 ? HeaderSP : string.Format("{0} - {1:F0} {2}", HeaderSP, 
                UnitsConverter.Instance.GetDistance(distanceToPin), UnitsConverter.CurrentDistanceUnitsShort);
    }

    /// <summary>
    /// Writes each score into the shot cell at the same index and adds a right divider after the
    /// last score, so the cell list must hold at least scores.Count cells. For POINTS the last cell
    /// gets the best score in bold. Example: three Bullseye rounds give four cells; scores fill
    /// cells 0 to 2, cell 2 gets a divider, and cell 3, the TOTAL cell, shows the best score.
    /// </summary>
    private void UpdateShots(IList<float> scores, float distanceToPin, float bestScore, CGameScoreCard.POINTS_TYPE scoreType)
    {
        for (int i = 0; i < scores.Count; i++)
        {
            if (i >= scores.Count) break;
            _shotItemsList[i].SetScore(CGameScoreCard.GetFormattedScore(scores[i], scoreType), scoreType);
            if (i == scores.Count - 1)
            {
                _shotItemsList[i].EnableRightDivider();
            }
        }

        if (scoreType == CGameScoreCard.POINTS_TYPE.POINTS)
        {
            _shotItemsList[_shotItemsList.Count - 1].SetScore(CGameScoreCard.GetFormattedScore(bestScore, scoreType), scoreType, true);
            _shotItemsList[_shotItemsList.Count - 1].EnableRightDivider();
        }
    }

    /// <summary>
    /// Highlights shot cells whose score equals _bestScore exactly, so ties highlight several
    /// cells. Nothing is highlighted in POINTS mode, or while a game manager exists and its game is
    /// not over.
    /// </summary>
    private void MarkBestScore()
    {
        for (int i = 0; i < _shotItemsList.Count; i++)
        {
            if (CGameScoreCard.instance.pointsType == CGameScoreCard.POINTS_TYPE.POINTS ||
                (CGameManager.instance != null && !CGameManager.instance.IsGameOver) || !_scoreList[i].Equals(_bestScore))
            {  
                _shotItemsList[i].MarkBestShot(false);
            }
            else
            {
                _shotItemsList[i].MarkBestShot(true);
            }
        }
    }

    /// <summary>
    /// Same marking for ShowLeaderboardFor, without the game-over check.
    /// </summary>
    private void MarkBestScore(CGameScoreCard.POINTS_TYPE pointsType, float bestScore, List<float> scores)
    {
        for (int i = 0; i < _shotItemsList.Count; i++)
        {
            if (pointsType == CGameScoreCard.POINTS_TYPE.POINTS || !scores[i].Equals(bestScore))
            {
                _shotItemsList[i].MarkBestShot(false);
                continue;
            }

            _shotItemsList[i].MarkBestShot(true);
        }
    }

    private void OnCloseBtnClickedHandler()
    {
        // Once the game is over, closing asks to exit the game. Otherwise, or with no game manager,
        // it only hides the screen.
        if (CGameManager.instance != null && CGameManager.instance.IsGameOver)
        {
            CGameManager.instance.RequestExitGame(CGameManager.instance.UiHolder.GameExitPanel);
            return;
        }
		
        DisplayScreen(false);
    }

    /// <summary>
    /// Switches to the multiplayer panel with the winner line hidden and the records panel raised
    /// by RecordsTopAnchorMP. Rows are cloned only on the first call; later calls just refill them.
    /// </summary>
    private void SetUpMpPanels()
    {
        _panelSP.SetActive(false);
        _panelMP.SetActive(true);

        _winnerPlayerTxt.gameObject.SetActive(false);
        _recordsPanel.offsetMax = new Vector2(0, RecordsTopAnchorMP);

        if (_rankItemsList == null || _rankItemsList.Count == 0)
        {
            InitRankItemsMP(_dataEntries);
        }

        DoPopulateLeaderboardMP(_dataEntries);
    }

    /// <summary>
    /// The header row is cloned and initialised but kept out of the list, so on a first build the
    /// list holds exactly entries data rows.
    /// </summary>
    private void InitRankItemsMP(uint entries)
    {
        if (_rankItemsList == null)
        {
            _rankItemsList = new List<RankItemView>();
        }

        //N+1 entries (+ header)
        for (int i = 0; i < entries + 1; i++)
        {
            if (i == 0)
            {
                //header row
                RankItemView rankItemView = _rankItemMaster.CloneItself(true);
                rankItemView.Init(true, false);
            }
            else
            {
                //not a header row
                RankItemView rankItemView = _rankItemMaster.CloneItself(true);
                rankItemView.Init(false, false);
                _rankItemsList.Add(rankItemView);
            }
        }
    }

    /// <summary>
    /// Bullseye takes the winner by winning rank, other games by leaderboard place 1, and the text
    /// reads WINNER followed by the upper-cased name. Showing the winner line sets the records
    /// panel's top offset back to 0.
    /// </summary>
    private void ShowEndLeaderboardMP()
    {
        string winnerPlayerName = (CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.Bullseye) ? CGameScoreCard.instance.GetPlayerNameAtLeaderboardPlace(1).ToUpper() :
            CGameScoreCard.instance.GetPlayerNameByWinningRank(1).ToUpper();
        _winnerPlayerTxt.text = string.Format("WINNER {0}", winnerPlayerName);

        _winnerPlayerTxt.gameObject.SetActive(true);
        _recordsPanel.offsetMax = new Vector2(0, 0);
    }
}
