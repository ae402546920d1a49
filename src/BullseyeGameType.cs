using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Target practice: the target is placed at the chosen yards from the tee, each shot scores points
/// by the ring its ball rests in, and the total of the points scores.
/// </summary>
public class BullseyeGameType : ChallengeGameBehaviour
{
    /// <summary>
    /// Outer radius in yards of each target ring, from the centre out, and the points it scores; a
    /// ball outside the last ring scores 0.
    /// </summary>
    private static readonly float[] RingRadiusYards = { 5f, 10f, 15f, 20f, 25f };
    private static readonly int[] RingPoints = { 50, 40, 30, 20, 10 };

    private GrassManager.GrassType _savedGroundConditionSetting;

    public BullseyeGameType(float watchBallTimeSeconds, float winnerScreenTimeSeconds)
    {
        ktWatchBall.OverideTimerToWaitValue(watchBallTimeSeconds);
        ktWatchWinnerScreen.OverideTimerToWaitValue(winnerScreenTimeSeconds);

        // The target rings around the pin are the target.
        PinManager pinTargetRings = pin.GetComponent<PinManager>();
        if (pinTargetRings != null)
        {
            pinTargetRings.targetRings.SetActive(true);
            pinTargetRings.yardMarkers.SetActive(false);
            pinTargetRings.pinAndFlag.SetActive(true);
            pinTargetRings.theGreen.SetActive(false);
            pinTargetRings.SetToggleToPin();
        }

        // Makes the challenge options show again after a challenge reset.
        _challengeOptions.gameObject.SetActive(true);
    }

    public override void SetUp()
    {
        base.SetUp();

        totalRoundsToPlay = (uint)_challengeOptions.GetNumberOfRounds();
        float yardsToTarget = _challengeOptions.GetYardsToPin();
        // The target must be moved before the scorecard records the yards to it.
        MovePinToDistance(yardsToTarget);
        scoreCard.SetUp(totalRoundsToPlay, players, CGameScoreCard.POINTS_TYPE.POINTS, yardsToTarget);

        _challengeLeaderboard.SetUp((uint)_challengeOptions.playersPlaying,
                                    true,
                                    totalRoundsToPlay,
                                    CGameScoreCard.instance.DistanceToPin,
                                    false,
                                    CGameManager.GAME_RULES_TYPE.None);
        uiPillPanel.Setup(CGameManager.GAME_RULES_TYPE.Bullseye);

        // The ball is scored where it rests, so the ground is made super soft and it stops where it
        // lands; the player's setting is put back in ShutDownCleanUp.
        _savedGroundConditionSetting = GrassManager.instance.CurrentGrassType;
        CGameManager.instance.UiHolder.GameSettings.SetGroundConditionSuperSoft(true, GrassManager.GrassType.GRASS_TYPE_GREEN);

        // Hide distance UI display.
        uiDialsHUD.SetActive(false);
    }

    protected override void StartActivity()
    {
        base.StartActivity();
        if (activity != null)
        {
            activity.DistanceToTarget = _challengeOptions.GetYardsToPin();
            activity.IsDirty = true;
            DatabaseManager.InsertOrUpdate(activity);
        }
    }

    public override bool PrepareTee()
    {
        base.PrepareTee();

        tracerManager.ChangeTracerDisplay(TracerManager.TRACER_AMOUNT.NONE);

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
                float totalScore = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i + 1));

                // A negative score marks an empty leaderboard place, so the row is left blank.
                if (totalScore < 0)
                {
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, string.Empty);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, string.Empty);
                }
                else
                {
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, name);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, CGameScoreCard.GetFormattedScoreWithUnits(totalScore, CGameScoreCard.POINTS_TYPE.POINTS));
                }
            }
        }
        else
        {
            for (int i = 0; i < 3; ++i) // Only upto 3 scores.
            {
                string date = scoreCard.GetDateAtLeaderboardPlace((uint)(i + 1));
                // This text marks a leaderboard place with no stored entry.
                if (date == "InvalidEntry")
                {
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, string.Empty);
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, string.Empty);
                }
                else
                {
                    _uiMiniScoreBoard.UpdateDataRow(i, 1, date);
                    float totalScore = scoreCard.GetPlayerScoreAtLeaderboardPlace((uint)(i + 1));
                    _uiMiniScoreBoard.UpdateDataRow(i, 2, CGameScoreCard.GetFormattedScoreWithUnits(totalScore, CGameScoreCard.POINTS_TYPE.POINTS));
                }
            }
        }

        if (!_roundsAndTurnsView.IsActive())
        {
            _roundsAndTurnsView.Show(true);

            IList<float> scores = scoreCard.GetTrackSheetScores(players[(int)iPlayerTurn - 1].playerName);
            _roundsAndTurnsView.SetRoundsAndScores(players[(int)iPlayerTurn - 1].playerName,
                                                    scores,
                                                    (int)totalRoundsToPlay,
                                                    CGameScoreCard.POINTS_TYPE.POINTS,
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
        if (base.WatchShot())
        {
            float distance = CSimulationManager.instance.CalculateDistanceYards(pin.transform.position, currentBall.transform.position);
            int points = GetPoints(distance);

            // The best-ball marker follows the ball nearest the target, as in closest to the pin, so
            // the marker gets the distance and not the points.
            lastShotScore = distance;

            // The scorecard is indexed from 0, while rounds and turns count from 1.
            scoreCard.AddTrackSheetScore(iCurrentRound - 1, iPlayerTurn - 1, points);
            UpdateChallengeScore(points);
            return true;
        }

        if (CSimulationManager.instance.isSimulationComplete)
        {
            uiPillPanel.Display(false, GetPoints(CSimulationManager.instance.CalculateDistanceYards(pin.transform.position, currentBall.transform.position)));
            uiDialsHUD.SetActive(true);
        }

        return false;
    }

    /// <summary>
    /// The points of the ring a ball at this distance in yards from the target rests in.
    /// </summary>
    private static int GetPoints(float distanceYards)
    {
        for (int i = 0; i < RingRadiusYards.Length; i++)
        {
            if (distanceYards <= RingRadiusYards[i])
            {
                return RingPoints[i];
            }
        }
        return 0;
    }

    protected override bool ProcessWatchShot_IsSimulationComplete()
    {
        _leaderboardMenuView.SetDistancePanelsActive(true);
        panelFade.FadeIn();

        //Allow timer to expire
        ktWatchBall.UpdateDeltaTime();

        // The result stays on screen until the watch-ball timer runs out.
        if (ktWatchBall.isDone)
        {
            ktWatchBall.Reset();
            return true;
        }

        return false;
    }

    protected override void ProcessWatchShot_BallIsMidFlight()
    {
        golfCameraManager.SetBehaviorStaticCutBehindBall(false, currentBall.GetTrajectory().GetRestingPosition());
    }

    public override bool PostShot()
    {
        // Running shot number; true ranks the highest total first.
        _challengeLeaderboard.PopulateLeaderboard((uint)players.Count * (iCurrentRound - 1) + iPlayerTurn, true, CGameScoreCard.POINTS_TYPE.POINTS);

        return base.PostShot();
    }

    public override void ShutDownCleanUp()
    {
        base.ShutDownCleanUp();

        // Puts back the ground setting that was saved in SetUp.
        CGameManager.instance.UiHolder.GameSettings.SetGroundConditionSuperSoft(false, _savedGroundConditionSetting);
    }
}
