/*
 * Closest-to-pin challenge: the pin is moved to the chosen distance from the tee, and each shot
 * scores its distance from the pin in yards, where lower is better. The constructor sets up the
 * pin with its flag and green, the distance line and the rough field. SetUp adds the rounds, the
 * score card, the leaderboard and a super-soft green ground condition, which ShutDownCleanUp
 * restores. Each turn, PrepareTee fills the mini scoreboard and rounds view and shows the
 * tee-to-pin pill, TakeShot hides that UI at launch, WatchShot records the score when the base
 * watch finishes, and PostShot updates the leaderboard before the base advances the turn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ClosestToPinGameType : ChallengeGameBehaviour
{
    private DistanceLineManager distanceLine;
    private GolfFieldFairwaysView _golfFieldFairways;
    private GrassManager.GrassType _savedGroundConditionSetting;

    public ClosestToPinGameType(float watchBallTimeSeconds,float winnerScreenTimeSeconds)
    {
        // The two arguments override the watch-ball and winner-screen timer durations.
        ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds);
        ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds);

        // Do not need targetRings for ClosestToPin games.
        PinManager pinDistanceRings = pin.GetComponent<PinManager>();
        // The pin keeps its flag and green but hides the target rings and yard markers.
        if (pinDistanceRings != null)
        {
            pinDistanceRings.targetRings.SetActive(false);
            pinDistanceRings.yardMarkers.SetActive(false);
            pinDistanceRings.pinAndFlag.SetActive(true);
            pinDistanceRings.theGreen.SetActive(true);
            pinDistanceRings.SetToggleToPin();
        }

        // Found by tag, so the scene needs an object tagged DistanceLine. The line starts hidden
        // and is shown from PrepareTee.
        distanceLine = GameObject.FindGameObjectWithTag("DistanceLine").GetComponent<DistanceLineManager>();
        distanceLine.gameObject.SetActive(false);
        distanceLine.SetUp();

        _golfFieldFairways = CGameManager.instance.UiHolder.FairwaysFieldView;
        _golfFieldFairways.ShowRoughGameField(true);

        // Makes the challenge options show again after a challenge reset.
        _challengeOptions.gameObject.SetActive(true);
    }

    public override void SetUp()
    {
        // base.SetUp builds the player list first, and scoreCard.SetUp needs that list.
        base.SetUp();

        totalRoundsToPlay = (uint)_challengeOptions.GetNumberOfRounds();
        float yardsToPin = _challengeOptions.GetYardsToPin();
        // The pin is moved before the score card receives the same yard distance.
        MovePinToDistance(yardsToPin);
        scoreCard.SetUp(totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.INCHES, yardsToPin);

        _challengeLeaderboard.SetUp((uint)_challengeOptions.playersPlaying,
                                    false,
                                    totalRoundsToPlay,
                                    CGameScoreCard.instance.DistanceToPin,
                                    /*randomFillLeaderBoard*/false,
                                    CGameManager.GAME_RULES_TYPE.None);
        uiPillPanel.Setup(CGameManager.GAME_RULES_TYPE.ClosestToPin);

        // The current grass type is saved before super-soft green is forced, so that
        // ShutDownCleanUp can put it back.
        _savedGroundConditionSetting = GrassManager.instance.CurrentGrassType;
        CGameManager.instance.UiHolder.GameSettings.SetGroundConditionSuperSoft(true, GrassManager.GrassType.GRASS_TYPE_GREEN);

        // Hide distance UI display.
        uiDialsHUD.SetActive(false);
    }

    protected override void StartActivity()
    {
        // Also records the target distance on the activity and saves it.
        base.StartActivity();
        if(activity != null)
        {
            activity.DistanceToTarget = _challengeOptions.GetYardsToPin();
            activity.IsDirty = true;
            DatabaseManager.InsertOrUpdate(activity);
        }
    }

    public override bool PrepareTee()
    {
        // base.PrepareTee creates the new ball, so currentBall is set before the distance line
        // attaches to it.
        base.PrepareTee();

        tracerManager.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);

        if (!distanceLine.gameObject.activeInHierarchy)
        {
            distanceLine.SoftAttach(currentBall.gameObject, Vector3.zero);
            distanceLine.Present();
        }

        // Populate MiniScoreBoard table.
        if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
        {
            // At most three leaderboard places are listed; five players still fill only three
            // rows.
            int players_on_table = players.Count;

            // Only three players are shown. 
            if (players.Count > 3)
            {
                players_on_table = 3;
            }

            for (int i = 0; i < players_on_table; ++i)
            {
                string name = scoreCard.GetPlayerNameAtLeaderboardPlace((uint)(i + 1));
                float lowestScore = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i + 1));

                // A negative score marks a place with no result yet, so both cells are blanked.
                if (lowestScore < 0)
                {
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, string.Empty);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, string.Empty);
                }
                else
                {
                    string score = CGameScoreCard.GetFormattedScoreWithUnits(lowestScore, CGameScoreCard.POINTS_TYPE.INCHES);

                    _uiMiniScoreBoard.UpdateDataRow(i, 1, name);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, score);
                }
            }
        }
        else
        {
            // Single player lists its top three results by date; the score card returns
            // InvalidEntry for a place with no entry.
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
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, date);
                    float lowestScore = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i + 1));
                    string score = CGameScoreCard.GetFormattedScoreWithUnits(lowestScore, CGameScoreCard.POINTS_TYPE.INCHES);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, score);
                }
            }
        }

        // Shown again on each tee, because base.TakeShot hides it at launch. It lists the current
        // player's round scores in inches.
        if (!_roundsAndTurnsView.IsActive())
        {
            _roundsAndTurnsView.Show(true);

            IList<float> scores = new List<float>(
                                        scoreCard.GetTrackSheetScores(players[(int)iPlayerTurn - 1].playerName)
                                        );
            _roundsAndTurnsView.SetRoundsAndScores(players[(int)iPlayerTurn - 1].playerName,
                                                    scores,
                                                    (int)totalRoundsToPlay,
                                                    CGameScoreCard.POINTS_TYPE.INCHES,
                                                    iCurrentRound);
        }

        DoPillPreShot(true);
        uiDialsHUD.SetActive(false);
        uiClubSelect.SetActive(true);
        return true;
    }

    public override bool TakeShot()
    {
        bool done = base.TakeShot();
        // This mode's extra UI is hidden only on the call where the base reports the launch.
        if (done)
        {
            distanceLine.Hide();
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
        // When the base watch ends, the pin-to-ball distance in yards becomes the shot score,
        // stored at round iCurrentRound - 1 and player iPlayerTurn - 1 (zero-based).
        if (base.WatchShot())
        {
            float distance = CSimulationManager.instance.CalculateDistanceYards(pin.transform.position, currentBall.transform.position);

            lastShotScore = distance;

            scoreCard.AddTrackSheetScore(iCurrentRound - 1, iPlayerTurn - 1, distance);
            UpdateChallengeScore(distance);
            return true;
        }

        if (CSimulationManager.instance.isSimulationComplete)
        {
            // While the ball rests but the watch continues, the pill shows the distance in inches:
            // 2.5 yards × 36 = 90.
            uiPillPanel.Display(false, (int)(CSimulationManager.instance.CalculateDistanceYards(pin.transform.position, currentBall.transform.position) * 36f));
            uiDialsHUD.SetActive(true);
        }

        return false;
    }

    /// <summary>
    /// Shows the distance panels and the line. It reports completion only when the watch-ball timer
    /// expires, and then hides the line and resets the timer for the next shot.
    /// </summary>
    protected override bool ProcessWatchShot_IsSimulationComplete()
    {
        _leaderboardMenuView.SetDistancePanelsActive(true);
        panelFade.FadeIn();

        if (!distanceLine.gameObject.activeInHierarchy)
        {
            distanceLine.ReAttach();
            distanceLine.Present();
        }

        //Allow timer to expire
        ktWatchBall.UpdateDeltaTime();

        if (ktWatchBall.isDone)
        {
            ktWatchBall.Reset();
            distanceLine.Hide();
            return true;
        }

        return false;
    }

    protected override void ProcessWatchShot_BallIsMidFlight()
    {
        // The camera cuts to a static view behind the point where the ball's trajectory comes to
        // rest.
        golfCameraManager.SetBehaviorStaticCutBehindBall(false, currentBall.GetTrajectory().GetRestingPosition());
    }

    public override bool PostShot()
    {
        // Runs before base.PostShot moves the turn, so the count is the shots taken so far: 2
        // players, round 3, player 2 gives 2 × 2 + 2 = 6.
        _challengeLeaderboard.PopulateLeaderboard((uint)players.Count * (iCurrentRound - 1) + iPlayerTurn, false, CGameScoreCard.POINTS_TYPE.INCHES);

        return base.PostShot();
    }

    public override void ResetGame()
    {
        base.ResetGame();
        distanceLine.Hide();
    }

    public override void ShutDownCleanUp()
    {
        base.ShutDownCleanUp();

        // Undoes the constructor's rough field and SetUp's ground condition.
        _golfFieldFairways.ShowRoughGameField(false);

        CGameManager.instance.UiHolder.GameSettings.SetGroundConditionSuperSoft(false, _savedGroundConditionSetting);
    }
}
