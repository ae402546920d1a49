/*
 * Shared turn-and-round engine for challenge game modes, built on BaseGameBehaviour. The
 * constructor wires up the score card, the leaderboard, the mini scoreboard and the options UI,
 * and SetUp then builds the player list from the chosen options. Each shot passes through
 * PrepareTee, TakeShot, PostShot and SetNextTurn. PrepareTee readies the UI and a new ball, and
 * TakeShot hides that UI once the ball launches. PostShot advances the player or the round and
 * sets game over after the last round, and SetNextTurn keeps the ball and its best-shot marker.
 * Derived modes do the scoring, set lastShotScore, and may call MovePinToDistance, DoPillPreShot
 * and UpdateChallengeScore; RequestExitGame sets the IsNewGame and IsPlayAgain flags that GameOver
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public abstract class ChallengeGameBehaviour : BaseGameBehaviour
{
    private const string RestartChallengeGameButtonName = "REPEAT CHALLENGE";
    private const string NewChallengeGameButtonName = "NEW CHALLENGE";
    
    // Accessible from derived classes.
    protected CGameScoreCard scoreCard;
    protected ChallengeLeaderboard _challengeLeaderboard;
    protected LeaderboardMenuView _leaderboardMenuView;
    protected MiniScoreBoardManager _uiMiniScoreBoard;
    protected UIOptions _challengeOptions;
    protected float lastShotScore;

    // Tracks the best score per player during a round.
    // Holds the score and the ball of each player's best shot.
    protected Dictionary<int, object[]> bestShotsScore = new Dictionary<int, object[]>();

    protected RoundsAndTurnsView _roundsAndTurnsView;

    /// <summary>
    /// Gathers the shared singletons and creates the challenge leaderboard, mini scoreboard and
    /// options UI. IsReadyForGameStart reads _challengeOptions, so that object must exist before
    /// the game starts.
    /// </summary>
    public ChallengeGameBehaviour() : base()
    {
        panelFade.FadeOut();
        
        scoreCard = CGameScoreCard.instance;
        _challengeLeaderboard = ChallengeLeaderboard.Create(false);
        _leaderboardMenuView = CGameManager.instance.UiHolder.ChallengesGameView;
        _leaderboardMenuView.Init(_challengeLeaderboard);
        if (_leaderboardMenuView != null)
        {
            // Hide things until user picks options.
            _leaderboardMenuView.SetAllActive(false);
        }
        _uiMiniScoreBoard = MiniScoreBoardManager.Create();

        _challengeOptions = UIOptions.Create();
        if (_challengeOptions != null)
            _challengeOptions.InitialSetUp();

        CSimulationManager.instance.SetBallTracerHasColor(true);
    }

    public override bool IsSinglePlayer
    {
        get
        {
            return gamePlayersType == GAME_TYPE.SINGLE_PLAYER;
        }
    }

    public override bool IsReadyForGameStart
    {
        get
        {
            // The game can start only once the options UI reports it is ready.
            return _challengeOptions.isReadyForGameStart;
        }
    }
    /// <summary>
    /// Set by the exit panel's buttons in RequestExitGame. GameOver returns true as soon as either
    /// IsPlayAgain or IsNewGame is set.
    /// </summary>
    public override bool IsPlayAgain
    {
        get;
        protected set;
    }

    public override bool IsNewGame
    {
        get;
        protected set;
    }

    public override void SetUp()
    {
        clubPopUpManager.SetClub("UNDEFINED");
        var playersTotal = _challengeOptions.playersPlaying;
        // Multi-player when the options name more than one player; otherwise base.SetUp sets up a
        // single player.
        if (playersTotal > 1)
        {
            gamePlayersType = GAME_TYPE.MULTI_PLAYER;

            if (LoginManager.IsUserLoggedIn)
            {
                var username = LoginManager.UserData.FirstName + " " + LoginManager.UserData.LastName;
                // A logged-in user whose first and last names are both blank joins to a single
                // space, which trims to empty, so the name falls back to Player1.
                if (username.Trim() == string.Empty)
                {
                    username = "Player1";
                }
                AddPlayerToGame(LoginManager.UserData.Id.ToString(), username, _challengeOptions.GetPlayerHandedness(1));
            }
            else
            {
                AddPlayerToGame("ID1234", "Player1", _challengeOptions.GetPlayerHandedness(1));
            }

            // Players are numbered from 1, matching GetPlayerHandedness and the 1-based
            // iPlayerTurn; with 3 players this adds ID_2/Player2 and ID_3/Player3.
            for (var i = 2; i <= playersTotal; ++i)
            {
                AddPlayerToGame("ID_" + i, "Player" + i, _challengeOptions.GetPlayerHandedness(i));
            }

            // In multi-player an activity record is started only for a logged-in user.
            if (LoginManager.IsUserLoggedIn)
            {
                StartActivity();
            }
        }
        else
        {
            // Single player.
            base.SetUp();
        }
        // Runs after gamePlayersType is settled, so the mini scoreboard gets the matching single-
        // or multi-player layout.
        _uiMiniScoreBoard.SetUp(IsSinglePlayer);
    }

    public override bool PrepareTee()
    {
        if (isReplay)
        {
            // Do this first, we do not wish to change any layout etc.
            CleanUpReplay();
        }

        // Created once, on the first tee, with the chosen round count. It stays hidden here, and
        // the derived PrepareTee overrides show it.
        if (_roundsAndTurnsView == null)
        {
            _roundsAndTurnsView = RoundsAndTurnsView.Create(_challengeOptions.GetNumberOfRounds());
            _roundsAndTurnsView.Show(false);
        }

        if (IsSinglePlayer)
        {
            ;
        }
        else // Handle the handed material change by player.
        {
            // iPlayerTurn is 1-based, hence the -1 index. The handedness setting follows the
            // player about to hit.
            gameSettings.UpdateHandnessValue(players[(int)iPlayerTurn - 1].isLHanded);
        }

        if (!_leaderboardMenuView.AreButtonsActive())
        {
            _leaderboardMenuView.SetButtonsActive(true);
        }

        if (_leaderboardMenuView.AreDistancePanelsActive())
        {
            _leaderboardMenuView.SetDistancePanelsActive(false);
        }

        _uiMiniScoreBoard.Display(true);

        // A fresh ball on every tee; derived PrepareTee code uses currentBall after calling this
        // method.
        CreateNewBall();

        // Hide distance UI display. It will be shown when ball lands. 
        numericDisplays.ForceDistanceDisplayZero(true);

        return true;
    }

    /// <summary>
    /// Returns true only once the simulation reports the ball launched, and hides the pre-shot UI
    /// at that point. Derived TakeShot overrides hide their own UI on that same true result.
    /// </summary>
    public override bool TakeShot()
    {
        base.TakeShot();

        // Always check the timer, if it is just starting.....
        if ((int)KTWatchNextUp.CurrentState == (int)CKitchenTimer.COUNTER_STATE.STARTING)
        {
            // Show the NEXT PLAYER text as soon as the player hits the shot. 
            if (_challengeOptions.IsTutorialActive())
            {
                // With the tutorial active, multi-player shows the pop-up without fading and turns
                // the tutorial off at once, while single player only fades the tutorial out.
                if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
                {
                    NextPlayerPopUp.instance.SetPlayer("Round " + iCurrentRound, players[(int)iPlayerTurn - 1].playerName);
                    _challengeOptions.TurnOffTutorial();
                }
                else
                {
                    _challengeOptions.FadeOutTutorial();
                }
            }
            else
            {
                if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
                {
                    NextPlayerPopUp.instance.SetPlayerFade("Round " + iCurrentRound, players[(int)iPlayerTurn - 1].playerName);
                }
            }

            KTWatchNextUp.UpdateDeltaTime();
        }

        // Check whether the Next Player pop-up should turn OFF, after the timer is done.  
        if (KTWatchNextUp.CurrentState == CKitchenTimer.COUNTER_STATE.DONE)
        {
            // The pop-up closes only when isDone is set, but DoOnce runs whenever the state is
            // DONE.
            if (KTWatchNextUp.isDone)
            {
                NextPlayerPopUp.instance.TurnOffPopUp();
            }
            KTWatchNextUp.DoOnce();
        }

        // Ticks the timer on every call; in the STARTING branch it is ticked a second time on the
        // same call.
        KTWatchNextUp.UpdateDeltaTime();


        if (CSimulationManager.instance.ballLaunched)
        {
            _roundsAndTurnsView.Show(false);
            _uiMiniScoreBoard.Display(false);
            uiDialsHUD.SetActive(false);
            uiPillPanel.gameObject.SetActive(false);
            numericDisplays.ForceDistanceDisplayZero(false);
            _leaderboardMenuView.SetAllActive(false);
            return true;
        }
        return false;
    }

    public override bool PostShot()
    {
        panelFade.FadeOut();
        uiPillPanel.gameObject.SetActive(false);
        
        KTWatchNextUp.Reset();

        // Example with 3 players: after player 3 shoots, 3 + 1 > 3, so the round advances and play
        // returns to player 1 unless every round is done. After player 1 or 2 it moves to the next
        // player. After the last round it calls SetGameOver and returns before base.PostShot.
        if (iPlayerTurn + 1 > (uint)players.Count)
        {
            // Next round.
            AdvanceGameRound();
            if (allRoundsComplete)
            {
                SetGameOver();
                return true;
            }
            else if (!isReplay)
            {
                // One player's turn each round.
                ResetPlayerTurns();
            }
        }
        else
        {
            // Goto next player.
            AdvancePlayerTurns();
        }
        base.PostShot();
        return true;
    }

    /// <summary>
    /// An existing ball is moved into the previous balls and its best-shot marker is updated;
    /// otherwise a new ball is created. Then the camera returns to its default behaviour and the
    /// scene resets.
    /// </summary>
    public override bool SetNextTurn()
    {
        // for multiplayer challenge.
        if (currentBall != null)
        {
            AddCurrentBallToPrevBalls();
            ShowBallMarker();
        }
        else
        {
            CreateNewBall();
        }
        golfCameraManager.SetCameraBehavior(DefaultCameraBehavior);
        CSimulationManager.instance.ResetScene();
        return true;
    }

    public override bool GameOver()
    {
        // Returns true once the player picks a new or repeated challenge from the exit panel.
        // Otherwise it shows the end leaderboard, but not while that leaderboard or the exit panel
        // is already up, and returns false.
        if (IsPlayAgain || IsNewGame)
        {
            return true;
        }
        if (!_gameExitPanel.IsActive && ! _challengeLeaderboard.IsActive)
        {
            SlideInAndOutPanel.HideAll();
            _challengeLeaderboard.ShowEndLeaderboard();
        }
        return false;
    }

    public override void RequestExitGame()
    {
        // The first button starts a new challenge, the second repeats it, and EXIT asks for
        // shutdown; each button hides the panel first.
        _gameExitPanel.Show(NewChallengeGameButtonName,
                            RestartChallengeGameButtonName,
                            "EXIT",
                            () =>
        {
            _gameExitPanel.Hide();
            IsNewGame = true;
        },
        () =>
        {
            _gameExitPanel.Hide();
            IsPlayAgain = true;
        }, () =>
        {
            _gameExitPanel.Hide();
            ShutDownRequest();
        });
    }

    public override void ResetGame()
    {
        // Clears the rounds view, the leaderboards and the best-shot cache, and resets rounds and
        // turns, so the repeated challenge starts at round 1 with player 1.
        _roundsAndTurnsView.Reset();
        _roundsAndTurnsView.Show(false);
        _challengeLeaderboard.DisplayScreen(false);
        _challengeLeaderboard.DisableEndGameLeaderboard();
        CGameScoreCard.instance.ResetLeaderboard();
        _challengeLeaderboard.ResetUI();
        ResetGameRound();
        ResetPlayerTurns();
        bestShotsScore.Clear();
        // The repeated run is stored as an activity of its own.
        if (activity != null)
        {
            FinishActivity();
            StartActivity();
        }

        // The club is saved before base.ResetGame and set again afterwards, so the repeated game
        // keeps the club that was in use.
        string currentClubName = CurrentClubName;
        base.ResetGame();
        clubPopUpManager.SetClub(currentClubName);
    }

    public override void ShutDownCleanUp()
    {
        // Each object is null-checked; the rounds view exists only after the first PrepareTee.
        if (scoreCard != null)
        {
            scoreCard.Destroy();
        }
        if(_challengeLeaderboard != null)
        {
            _challengeLeaderboard.Destroy();
        }
        if (_roundsAndTurnsView != null)
        {
            _roundsAndTurnsView.Destroy();
        }
        base.ShutDownCleanUp();
    }

    protected override void ShowBallMarker()
    {
        // Best-shot markers are kept only in multi-player.
        if (gamePlayersType == GAME_TYPE.MULTI_PLAYER)
        {
            // We dont do this for single player game.
            int key = (int)prevPlayerTurn;
            // Keyed by prevPlayerTurn, which ResetPlayerTurns or AdvancePlayerTurns set to the
            // player who just shot. Entry [0] holds the boxed float score and entry [1] the CBall,
            // hence the casts.
            if (bestShotsScore.ContainsKey(key))
            {
                float distance = (float)bestShotsScore[key][0];
                // Lower is better except in LongDrive. In closest-to-pin a stored 5.0 is replaced
                // by a new 3.2, since 3.2 < 5.0; in LongDrive a stored 250 is replaced by 270. On
                // a tie the earlier ball keeps its marker.
                bool updateBestShot =
                    CGameManager.instance.currentGameType != CGameManager.GAME_RULES_TYPE.LongDrive
                    ? lastShotScore < distance : lastShotScore > distance;

                if (updateBestShot)
                {
                    // Turn the previous one off.
                    CBall previousBall = (CBall)bestShotsScore[key][1];
                    // Only one marker per player stays visible: the replaced ball's marker is
                    // hidden before the new ball gets its own.
                    previousBall.HideMarker();
                    //and update our cache.
                    bestShotsScore[key] = new object[] { lastShotScore, currentBall };

                    currentBall.SetupMarker(key);
                    currentBall.ShowMarker();
                }
            }
            else
            {
                // Never done this before, so just do it.
                bestShotsScore[key] = new object[] { lastShotScore, currentBall };
                currentBall.SetupMarker(key);
                currentBall.ShowMarker();
            }
        }
    }

    //Move bind distance to pin
    protected void MovePinToDistance(float distanceYards)
    {
        // set pin position

        // get the direction from the target to the pin
        Vector3 LookVector = pin.transform.position - tee.transform.position;
        // normalize the vector
        LookVector.Normalize();
        // scale the look vector to the desired distance, considering the desired unit
        LookVector *= distanceYards * 0.9144f;
        // Update the pin's position
        pin.transform.position = tee.transform.position + LookVector;
        // clamp the y
        pin.transform.position = new Vector3(pin.transform.position.x, 0, pin.transform.position.z);
    }

    /// <summary>
    /// World units are treated as metres, the inverse of MovePinToDistance's 0.9144. A pin 137.16
    /// units from the tee gives 137.16 × 1.09361 ≈ 150 yards before unit conversion and rounding.
    /// </summary>
    protected void DoPillPreShot(bool isDistanceToPin)
    {
        // Convert the tee to pin distance to yards, then to the current units.
        int yardsToBackOfPin = Mathf.RoundToInt(
            UnitsConverter.Instance.GetDistance(
                (pin.transform.position - tee.transform.position).magnitude * 1.09361f));

        // dsiplay pill panel
        uiPillPanel.Display(true, yardsToBackOfPin);
    }

    //This function is decides the actual progress of the game
    protected void AdvanceGameRound()
    {
        // Replays never move the round counter.
        if (isReplay)
            return;

        // With totalRoundsToPlay 5, moving on from round 5 makes the counter 6. It is clamped back
        // to 5 and allRoundsComplete is set, which PostShot turns into game over.
        iCurrentRound++;

        // Clamp to max total rounds to play.
        if (iCurrentRound > totalRoundsToPlay)
        {
            iCurrentRound = totalRoundsToPlay;
            allRoundsComplete = true;
        }
    }

    protected void ResetGameRound()
    {
        // Used by ResetGame to restart the game at round 1.
        iCurrentRound = 1;
        allRoundsComplete = false;
    }

    protected void ResetPlayerTurns()
    {
        // prevPlayerTurn keeps the player who just shot, so ShowBallMarker can use that player as
        // its key.
        prevPlayerTurn = iPlayerTurn;
        iPlayerTurn = 1;
    }

    //This function is decides the actual progress of the game
    protected void AdvancePlayerTurns()
    {
        // Replays leave both turn counters unchanged.
        if (isReplay)
            return;

        prevPlayerTurn = iPlayerTurn;
        iPlayerTurn++;
        // Wraps back to player 1 after the last player; with 2 players, turn 2 becomes turn 1.
        if (iPlayerTurn > players.Count)
        {
            iPlayerTurn = 1;
        }
    }

    // Stores the score of the most recent shot. 
    protected void UpdateChallengeScore(float score)
    {
        // Scores are saved only for a logged-in single player with an open activity; in every
        // other case nothing is written.
        if (activity == null || !LoginManager.IsUserLoggedIn || !IsSinglePlayer)
        {
            return;
        }

        // The score goes onto the database shot record of the most recent flight, looked up by
        // that flight's shot id.
        Data.Shot shot = Data.DataEntry.GetInstance<Data.Shot>(CFlightDataStorage.instance.GetMostRecentFlight().esnShotId);
        shot.Score = score;
        DatabaseManager.InsertOrUpdate(shot);
    }
}
