/*
 * Plays the Long Drive, Closest to Pin and Bullseye challenges through the host's command strings,
 * then checks the in-game pill, the round and turn lines, and the ChallengeResults view. A test
 * opens a game's options, sets dropdowns by index or by quoted option text, and starts. It then
 * hits shots with fixed waits so each assertion finds the next round, popup or results screen.
 * Results are read as lists of line texts in screen order, and ranking rows are matched by their
 * rank number to check the highlight. The tests cover scoring, turn order across players, ranking
 * by best shot, stored results for a logged-in player, and the exit popup with history replay.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeTests : TestHost
{
    /// <summary>
    /// This is the path prefix of lines in the results view.
    /// </summary>
    const string Results = "ChallengeResults(Clone)/";

    /// <summary>Starts a challenge with these options set (dropdown indices) and confirmed.</summary>
    void Play(CGameManager.GAME_RULES_TYPE game, params string[] options)
    {
        StartGame(game);
        // Each option is a dropdown name followed by an index or a quoted option text.
        Run(options.Select(o => "set " + o).ToArray());
        Run("click _startButton", "wait 1");
    }

    /// <summary>The player waits, hits, and watches the shot to its end.</summary>
    void Shot(string values)
    {
        // The single-shot tests rely on the 10 s after the hit reaching the next round or the
        // results.
        Run("wait 4", "shot " + values, "wait 10");
    }

    string[] Lines(string pathEnd)
    {
        // Keeps the text after the first ": " of every line whose path ends with pathEnd, in
        // screen order.
        return Screen().Where(l => l.Split(": ")[0].EndsWith(pathEnd)).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
    }

    bool Highlighted(int rank)
    {
        // Single throws unless exactly one active row shows this rank. The result is the highlight
        // object's own active flag.
        return Object.FindObjectsOfType<RankItemView>().Single(r => r.transform.Find("_rankTxt").GetComponent<UnityEngine.UI.Text>().text == rank.ToString()
            && r.gameObject.activeInHierarchy).transform.Find("_bestScoreHighlightGo").gameObject.activeSelf;
    }

    [Fact]
    public void LongDriveScoresCarryPlusRollInsideTheFairwayAndOutsideIsOutOfBounds()
    {
        // Rounds index 1 gives 2 rounds.
        Play(CGameManager.GAME_RULES_TYPE.LongDrive, "_roundsDropdown 1", "_difficultyDropdown \"HARD - 50 YD\"");
        Assert.Equal("ROUND 1 OF 2", ScreenLine("_roundTxt"));

        // The expected 272 equals 251 + 21, with carry and roll each rounded, where the raw sum
        // 271.2 would round to 271. At 50 YD an offline of 20 scores.
        Run("wait 4", "shot carry=250.6 roll=20.6 offline=20", "wait 4");
        Assert.Equal("TOTAL DISTANCE", ScreenLine("PillPanel/_headerTxt"));
        Assert.Equal("272 YD", ScreenLine("PillPanel/_valueTxt"));
        // Four plus six seconds after the hit, round 2 begins.
        Run("wait 6");
        Assert.Equal("ROUND 2 OF 2", ScreenLine("_roundTxt"));
        Assert.Equal("1: 272 YD   2: -", ScreenLine("_scoresTxt"));

        // At the same setting, an offline of -30 is out of bounds.
        Shot("carry=260 roll=20 offline=-30");
        Assert.Equal("FINAL RESULTS", ScreenLine(Results + "_mainHeaderSPTxt"));
        Assert.Equal(new[] { "SHOT 1", "SHOT 2" }, Lines("_shotNumberTxt"));
        Assert.Equal(new[] { "272", "OB" }, Lines("_shotScoreTxt"));
    }

    [Fact]
    public void ClosestToPinMovesThePinAndMeasuresEachShotWithTheLineAndThePill()
    {
        Play(CGameManager.GAME_RULES_TYPE.ClosestToPin, "_roundsDropdown 0", "_yardsToPinDropdown \"125 YD\"");
        // The pin sits 125 yd downrange in metres, at 0.9144 m per yard.
        Assert.Equal(125f * 0.9144f, CGameManager.instance.pin.transform.position.z, 3);
        Assert.Equal("DISTANCE TO PIN", ScreenLine("PillPanel/_headerTxt"));
        Assert.Equal("125 YD", ScreenLine("PillPanel/_valueTxt"));

        Run("wait 4", "shot carry=120.49 roll=0 offline=0", "wait 4");
        // 125 - 120.49 = 4.51 yd, which is 13.53 ft, shown as 13' 6".
        Assert.Equal("13' 6\"", ScreenLine("PillPanel/_valueTxt"));
        var line = GameObject.FindGameObjectWithTag("DistanceLine");
        Assert.True(line.activeSelf);
        // The distance line ends about 4.51 yd, in metres, from the pin.
        Assert.Equal(4.51f * 0.9144f, Vector3.Distance(line.transform.position, CGameManager.instance.pin.transform.position), 1);

        Run("wait 6");
        Assert.False(line.activeSelf);
        Assert.Equal("FINAL RESULTS - 125 YD", ScreenLine(Results + "_mainHeaderSPTxt"));
        Assert.Equal("13' 6\"", ScreenLine(Results + "_shotItemMaster(Clone)/_shotScoreTxt"));
    }

    [Fact]
    public void TargetPracticeScoresEachShotByItsRingAndTotalsThePoints()
    {
        // Rounds index 2 gives 3 shots.
        Play(CGameManager.GAME_RULES_TYPE.Bullseye, "_roundsDropdown 2", "_yardsToPinDropdown \"75 YD\"");
        Assert.Equal("DISTANCE TO TARGET", ScreenLine("PillPanel/_headerTxt"));

        // Three yards short and 3 offline scores 50.
        Run("wait 4", "shot carry=72 roll=0 offline=3", "wait 4");
        Assert.Equal("POINTS", ScreenLine("PillPanel/_headerTxt"));
        Assert.Equal("50 PTS", ScreenLine("PillPanel/_valueTxt"));
        Run("wait 6");
        // 60 scores 30 and 40 scores 0, for a total of 80.
        Shot("carry=60 roll=0 offline=0");
        Shot("carry=40 roll=0 offline=0");

        Assert.Equal(new[] { "SHOT 1", "SHOT 2", "SHOT 3", "TOTAL" }, Lines("_shotNumberTxt"));
        Assert.Equal(new[] { "50", "30", "0", "80" }, Lines("_shotScoreTxt"));
    }

    [Fact]
    public void SeveralPlayersTakeTurnsRoundByRoundAndTheEndLeaderboardNamesTheWinner()
    {
        // Players index 1 and rounds index 1 give 2 players over 2 rounds.
        Play(CGameManager.GAME_RULES_TYPE.Bullseye, "_playersDropdown 1", "_roundsDropdown 1", "_yardsToPinDropdown \"75 YD\"");
        var turns = new System.Collections.Generic.List<string>();
        foreach (var shot in new[] { "carry=75", "carry=62", "carry=40", "carry=62" })
        {
            // Before each shot, records the popup's round and name together with the turn panel's
            // name and round.
            turns.Add(ScreenLine("NextPlayerPopUp(Clone)/_roundTxt") + " " + ScreenLine("NextPlayerPopUp(Clone)/_playerNameTxt")
                + " / " + ScreenLine("RoundsAndTurns(Clone)/_playerNameTxt") + " " + ScreenLine("_roundTxt"));
            // Each player hits at once: the popup goes away by itself.
            Run("shot " + shot + " roll=0 offline=0", "wait 7");
        }
        Run("wait 4");

        Assert.Equal(new[]
        {
            "ROUND 1 NEXT UP: PLAYER1 / PLAYER1 ROUND 1 OF 2", "ROUND 1 NEXT UP: PLAYER2 / PLAYER2 ROUND 1 OF 2",
            "ROUND 2 NEXT UP: PLAYER1 / PLAYER1 ROUND 2 OF 2", "ROUND 2 NEXT UP: PLAYER2 / PLAYER2 ROUND 2 OF 2"
        }, turns);
        // Player 1 hit the bullseye and then missed (50 + 0), player 2 scored twice (30 + 30): the total wins.
        Assert.Equal("WINNER PLAYER2", ScreenLine("_winnerPlayerTxt"));
        Assert.Null(ScreenLine("NextPlayerPopUp(Clone)/_playerNameTxt"));
        // Skip(1) drops the header row.
        Assert.Equal(new[] { "Player2", "Player1" }, Lines(Results + "_rankItemMaster(Clone)/_playerNameTxt").Skip(1));
        Assert.Equal(new[] { "60 PTS", "50 PTS" }, Lines(Results + "_rankItemMaster(Clone)/_pinDistanceTxt").Skip(1));
    }

    [Fact]
    public void AReplayByTheRoundsLastPlayerKeepsHisTurn()
    {
        Play(CGameManager.GAME_RULES_TYPE.Bullseye, "_playersDropdown 1", "_roundsDropdown 1", "_yardsToPinDropdown \"75 YD\"");
        // After three turns, PLAYER2 is up for round 2, the round's last turn; the replay must not
        // move it on.
        foreach (var carry in new[] { 75, 62, 40 }) Run("shot carry=" + carry + " roll=0 offline=0", "wait 7");
        Run("call NumericDisplays NumericDisplays.ReplayShot", "wait 7");
        Assert.Equal("PLAYER2 ROUND 2 OF 2", ScreenLine("RoundsAndTurns(Clone)/_playerNameTxt") + " " + ScreenLine("_roundTxt"));
    }

    [Theory]
    [InlineData(CGameManager.GAME_RULES_TYPE.LongDrive, "_difficultyDropdown 0", "PLAYER2", "250 YD|223 YD|OB")]
    [InlineData(CGameManager.GAME_RULES_TYPE.ClosestToPin, "_yardsToPinDropdown \"225 YD\"", "PLAYER1", "6' 0\"|80' 9\"|195' 0\"")]
    public void PlayersRankByTheirBestShotLongestOrClosest(CGameManager.GAME_RULES_TYPE game, string option, string winner, string ranking)
    {
        // Players index 2 gives 3 players. In Closest to Pin at 225, P1 is 2 yd off, which is 6'
        // 0". P2 is the square root of 25² + 10², about 26.93 yd or 80' 9". P3 is the square root
        // of 25² + 60², 65 yd or 195' 0". In Long Drive, P3's offline of 60 is OB.
        Play(game, "_playersDropdown 2", "_roundsDropdown 1", option);
        Shot("carry=223 roll=0 offline=0");
        Shot("carry=250 roll=0 offline=-10");
        Shot("carry=200 roll=0 offline=60");
        // The second round's shots are everyone's worst; player 3's first ball keeps his marker.
        foreach (var player in new[] { 1, 2, 3 }) Shot("carry=100 roll=0 offline=60");

        Assert.Equal("WINNER " + winner, ScreenLine("_winnerPlayerTxt"));
        Assert.Equal(ranking.Split('|'), Lines(Results + "_rankItemMaster(Clone)/_pinDistanceTxt").Skip(1));
    }

    [Fact]
    public void OnePlayerSeesThisRunAmongHisBestStoredResults()
    {
        // A logged-in player's runs are stored, so each run's results list the earlier ones too.
        LogIn();
        foreach (var carry in new[] { 121, 123, 122 })
        {
            Play(CGameManager.GAME_RULES_TYPE.ClosestToPin, "_roundsDropdown 0", "_yardsToPinDropdown \"125 YD\"");
            Shot("carry=" + carry + " roll=0 offline=0");
        }

        Assert.Equal(new[] { "RANK", "1", "2", "3", "4", "5", "6", "7", "8" }, Lines(Results + "_rankItemMaster(Clone)/_rankTxt"));
        // Carries of 121, 123 and 122 at 125 are 4, 2 and 3 yd off, that is 12', 6' and 9', sorted
        // closest first.
        Assert.Equal(new[] { "PIN DISTANCE", "6' 0\"", "9' 0\"", "12' 0\"" }, Lines(Results + "_rankItemMaster(Clone)/_pinDistanceTxt"));
        Assert.Equal(new[] { "DISTANCE", "125 YD", "125 YD", "125 YD" }, Lines(Results + "_rankItemMaster(Clone)/_distanceTxt"));
        // The run just played, at 9' 0", ranks second and is the one highlighted.
        Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(Highlighted));
    }

    [Fact]
    public void ExitPopupRepeatsStartsANewChallengeOrExitsAndAStoredRunShowsAgain()
    {
        LogIn();
        Play(CGameManager.GAME_RULES_TYPE.Bullseye, "_roundsDropdown 0", "_yardsToPinDropdown \"75 YD\"");
        Shot("carry=75 roll=0 offline=0");
        Run("click " + Results + "_closeBtn");
        Assert.Equal(new[] { "NEW CHALLENGE", "REPEAT CHALLENGE", "EXIT" }, Lines("Child1"));

        // Repeat clears the results and returns to round 1.
        Run("click _repeatGameButton", "wait 1");
        Assert.Null(ScreenLine(Results + "_mainHeaderSPTxt"));
        Assert.Equal("1: -", ScreenLine("_scoresTxt"));
        Shot("carry=62 roll=0 offline=0");
        // Both stored runs are ranked: 50 and 30.
        Assert.Equal(new[] { "50 PTS", "30 PTS" }, Lines(Results + "_rankItemMaster(Clone)/_pinDistanceTxt").Skip(1));

        // New challenge reopens the same game's options with no results shown.
        Run("click " + Results + "_closeBtn", "click _newGameButton", "wait 1");
        Assert.Equal("TARGET PRACTICE", ScreenLine("ChallengeOptions(Clone)/_headerTxt"));
        Assert.Null(ScreenLine(Results + "_mainHeaderSPTxt"));
        Run("call GameManager CGameManager.RequestExitGame GameExitPanel", "click _exitButton", "wait 1");
        Assert.Equal(LoadLvls.MainMenuLevelName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // The history lists the latest run first; the first run's target practice icon shows it again.
        Run("call History SessionHistoryView.OnOpenView", "click _challengesToggle", "click _historyItems1/TP");
        Assert.Equal("FINAL RESULTS - 75 YD", ScreenLine(Results + "_mainHeaderSPTxt"));
        Assert.Equal(new[] { "SHOT 1", "TOTAL" }, Lines("_shotNumberTxt"));
        Assert.Equal(new[] { "50", "50" }, Lines("_shotScoreTxt"));
        Assert.Equal(new[] { "50 PTS", "30 PTS" }, Lines(Results + "_rankItemMaster(Clone)/_pinDistanceTxt").Skip(1));
        // Reopening the first run highlights its own 50.
        Assert.Equal(new[] { true, false }, new[] { 1, 2 }.Select(Highlighted));
        Run("click " + Results + "_closeBtn");
        Assert.Null(GameObject.Find("ChallengeResults(Clone)"));
    }
}
