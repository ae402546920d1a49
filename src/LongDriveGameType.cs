/*
 * Long-drive challenge: each shot scores carry plus roll in the current distance units if the ball
 * stops inside a fairway band centred on the pin's x, and zero (shown as OB) otherwise; higher is
 * better. The constructor hides the pin, flag, green and rings and creates the big-boards and
 * markup views. SetUp takes the band width from the chosen difficulty. PrepareTee resets a
 * per-shot flag and fills the rounds view and mini scoreboard, WatchShot scores once per shot when
 * the simulation completes, and PostShot updates the leaderboard before the base advances the
 * turn. ShutDownCleanUp destroys both views.
 */
using System.Collections.Generic;
using UnityEngine;

public class LongDriveGameType : ChallengeGameBehaviour
{
    private float fieldWidthYards;
    private bool _isPillPanelWasShowing;
    private LongDriveMarkupView _markupView;
    private LongDriveBigboardsView _bigboardsView;
    /// <summary>
    /// Each value is the full fairway width in yards; it is read into fieldWidthYards and also
    /// picks the markup.
    /// </summary>
    public enum LONGDRIVE_DIFFICULTY
    {
        EASY = 100,
        MEDIUM = 75,
        HARD = 50
    }

    public LongDriveGameType(float watchBallTimeSeconds, float winnerScreenTimeSeconds)
    {
        // The two arguments override the watch-ball and winner-screen timer durations.
        ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds);
        ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds);

        PinManager pinRings = pin.GetComponent<PinManager>();
        if (pinRings != null)
        {
            pinRings.pinAndFlag.SetActive(false);
            pinRings.theGreen.SetActive(false);
            pinRings.targetRings.SetActive(false);
            pinRings.yardMarkers.SetActive(false);
            pinRings.SetToggleToPin();
            pinRings.SetToggleToMarkers();
        }

        _bigboardsView = LongDriveBigboardsView.Create();
        _markupView = LongDriveMarkupView.Create();

        // Makes the challenge options show again after a challenge reset.
        _challengeOptions.gameObject.SetActive(true);
    }

    public override void SetUp()
    {
        base.SetUp();

        totalRoundsToPlay = (uint)_challengeOptions.GetNumberOfRounds();
        // MEDIUM, for example, gives a 75-yard-wide scoring band.
        fieldWidthYards = (int)_challengeOptions.GetDifficultyLongDrive();
        _markupView.SetMarkup(_challengeOptions.GetDifficultyLongDrive());
        // Long drive has no target, so the pin distance passed in is 0.
        scoreCard.SetUp(totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.YARDS, 0f);

        _challengeLeaderboard.SetUp((uint)_challengeOptions.playersPlaying,
                                    true,
                                    totalRoundsToPlay,
                                    CGameScoreCard.instance.DistanceToPin,
                                    /*randomFillLeaderBoard*/false,
                                    CGameManager.GAME_RULES_TYPE.None);
        uiPillPanel.Setup(CGameManager.GAME_RULES_TYPE.LongDrive);

        // Hide distance UI display.
        uiDialsHUD.SetActive(false);
    }

    public override bool PrepareTee()
    {
        // Cleared before each tee so that WatchShot scores the next shot once.
        _isPillPanelWasShowing = false;
        base.PrepareTee();

        tracerManager.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);

        if (!_roundsAndTurnsView.IsActive())
        {
            _roundsAndTurnsView.Show(true);

            // Round scores of the player at iPlayerTurn, in yards.
            IList<float> scores = scoreCard.GetTrackSheetScores(players[(int)iPlayerTurn - 1].playerName);
            _roundsAndTurnsView.SetRoundsAndScores(players[(int)iPlayerTurn - 1].playerName,
                                                    scores,
                                                    (int)totalRoundsToPlay,
                                                    CGameScoreCard.POINTS_TYPE.YARDS,
                                                    iCurrentRound);
        }

        // Populate MiniScoreBoard table.
        if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
        {
            int players_on_table = players.Count;

            // Only three players are shown. 
            if (players.Count > 3)
            {
                players_on_table = 3;
            }

            for (int i = 0; i < players_on_table; ++i)
            {
                string name = scoreCard.GetPlayerNameAtLeaderboardPlace((uint)(i + 1));
                // A negative score marks an empty place. A score near 0, which is the
                // out-of-bounds score, shows as OB, and any other score shows as the number plus
                // the short unit.
                float largestScore = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i + 1));

                if (largestScore < 0)
                {
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, string.Empty);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, string.Empty);
                }
                else
                {
                    string score = (ExtensionsMethods.NearEquals(largestScore, 0f, 4)
                                ? "OB"
                                : string.Format("{0} {1}", largestScore, UnitsConverter.CurrentDistanceUnitsShort));

                    _uiMiniScoreBoard.UpdateDataRow(i, 1, name);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, score);
                }
            }
        }
        else
        {
            for (int i = 0; i < 3; ++i) // Only upto 3 scores.
            {
                string date = scoreCard.GetDateAtLeaderboardPlace((uint)(i + 1));
                if (date == "InvalidEntry")
                {
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, string.Empty);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, string.Empty);
                }
                else
                {
                    // Single-player rows are numbered by place, such as "1. " followed by the
                    // date.
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, (i + 1) + ". " + date);
                    float score = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i + 1));

                    string scoreStr = (ExtensionsMethods.NearEquals(score, 0f, 4)
                                    ? "OB"
                                    : string.Format("{0} {1}", score, UnitsConverter.CurrentDistanceUnitsShort));

                    _uiMiniScoreBoard.UpdateDataRow(i, 2, scoreStr);
                }
            }
        }
        uiDialsHUD.SetActive(false);
        uiClubSelect.SetActive(true);
        return true;
    }

    public override bool TakeShot()
    {
        bool done = base.TakeShot();
        // Shot UI is hidden only on the call where the base reports the launch.
        if (done)
        {
            _challengeLeaderboard.DisplayScreen(false);
            _uiMiniScoreBoard.Display(false);
            uiPillPanel.gameObject.SetActive(false);
            uiDialsHUD.SetActive(false);
            uiClubSelect.SetActive(false);
            tracerManager.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.ONE);
        }

        return done;
    }

    public override bool WatchShot()
    {
        // Scoring already happened on earlier calls, so a true result from the base just ends the
        // watch.
        if (base.WatchShot())
        {
            return true;
        }

        // The flag stops the shot being scored again while the simulation stays complete and the
        // watch continues.
        if (CSimulationManager.instance.isSimulationComplete && !_isPillPanelWasShowing)
        {
            // Uses the latest flight's carry and roll, converted to the current units.
            TFlightData flightData = CFlightDataStorage.instance.GetMostRecentFlight();

            float carry = UnitsConverter.Instance.GetDistance(flightData.carry);
            float roll = UnitsConverter.Instance.GetDistance(flightData.roll);

            // Carry and roll are rounded separately: 230.6 and 19.4 give 231 + 19 = 250. In bounds
            // means the ball's x lies strictly within half the band of the pin's x; for 75 yards
            // that is 75 × 0.9144 / 2 ≈ 34.29 units either side.
            float score = Mathf.RoundToInt(carry) + Mathf.RoundToInt(roll);

            // The scoring area is the playable width of the fairway, centred on the pin. 
            if ((currentBall.gameObject.transform.position.x < pin.transform.position.x + fieldWidthYards * 0.9144f / 2f)
                && (currentBall.gameObject.transform.position.x > pin.transform.position.x - fieldWidthYards * 0.9144f / 2f))
            {
                // Landed in bounds and scored.
                scoreCard.AddTrackSheetScore(iCurrentRound - 1, iPlayerTurn - 1, score);
                // The pill shows the same rounded sum that was scored.
                uiPillPanel.Display(false, (Mathf.RoundToInt(carry) + Mathf.RoundToInt(roll)));
            }
            else
            {
                // Landed out of bounds and scores nothing.
                score = 0f;
                scoreCard.AddTrackSheetScore(iCurrentRound - 1, iPlayerTurn - 1, 0f);
                uiPillPanel.Display(false, 0);
            }

            // lastShotScore feeds ShowBallMarker, where the longer shot wins in LongDrive.
            lastShotScore = score;
            UpdateChallengeScore(score);

            uiDialsHUD.SetActive(true);
            _isPillPanelWasShowing = true;
        }

        return false;
    }

    /// <summary>
    /// Left empty, so nothing happens here mid-flight; ProcessWatchShot_Common sets a
    /// follow-behind-ball camera instead.
    /// </summary>
    protected override void ProcessWatchShot_BallIsMidFlight()
    {
    }

    protected override void ProcessWatchShot_Common()
    {
        golfCameraManager.SetCameraBehavior(CGolfCamera.CAMERA_BEHAVIOR.CAMERA_FOLLOW_BEHIND_BALL);
    }

    public override bool PostShot()
    {
        // The same shots-so-far count as closest-to-pin: 3 players, round 2, player 1 gives 3 × 1
        // + 1 = 4.
        _challengeLeaderboard.PopulateLeaderboard((uint)players.Count * (iCurrentRound - 1) + iPlayerTurn, true, CGameScoreCard.POINTS_TYPE.YARDS);
        return base.PostShot();
    }

    protected override bool ProcessWatchShot_IsSimulationComplete()
    {
        // The distance panels are shown before the base completion check runs.
        _leaderboardMenuView.SetDistancePanelsActive(true);
        return base.ProcessWatchShot_IsSimulationComplete();
    }

    public override void ShutDownCleanUp()
    {
        // Both views are destroyed before base cleanup, each behind a null check.
        if(_bigboardsView != null)
        {
            _bigboardsView.DestroyView();
        }
        if (_markupView != null)
        {
            _markupView.DestroyView();
        }
        base.ShutDownCleanUp();
    }
}
