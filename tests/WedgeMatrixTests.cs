/*
 * Plays the wedge matrix game mode through its setup, shot and results screens by sending commands
 * to the program and reading its screen text. Apply confirms the setup and Shot fires a simulated
 * shot. PlayAll plays a whole session: three shots for each of four swings of four clubs, with
 * carries scaled from FullCarries so the expected distances can be worked out by hand. The tests
 * cover setup defaults and reset, how shots advance and which are kept, the results table sorted
 * by carry or by total, the exit popup, and the PDF export.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class WedgeMatrixTests : TestHost
{
    /// <summary>Full-swing carries of LW, SW, GW and PW; a shorter swing carries its share of it.</summary>
    static readonly float[] FullCarries = { 60, 70, 80, 90 };

    /// <summary>The scene loads after the menu, the way LoadLvls loads it once its check passes.</summary>
    void Load()
    {
        // The mode is chosen before the scene loads, and a one-second wait lets the scene start.
        CGameSelectManager.GameSelected = CGameManager.GAME_RULES_TYPE.WedgeMatrix;
        SceneManager.LoadScene(LoadLvls.GameLevelName);
        Run("wait 1");
    }

    void Apply()
    {
        // Confirms the setup, proceeds past the "next up" screen, then waits half a second before
        // any shot.
        Run("call WedgeMatrixSetupView(Clone) WedgeMatrixSetupView.OnApplyButtonClicked", "wait 1", "click _proceedButton", "wait 0.5");
    }

    /// <summary>A shot (yards), watched until the next ball waits on the tee.</summary>
    void Shot(float carry, float roll = 2)
    {
        // Invariant formatting keeps a dot as the decimal sign whatever the culture, e.g.
        // carry=22.5. The 5.5-second wait lets the shot finish and the next ball reach the tee.
        Run(FormattableString.Invariant($"shot carry={carry} roll={roll} maxHeight=10 travelTime=1"), "wait 5.5");
    }

    /// <summary>Plays 3 shots at every swing of every club, going on from each popup; SW rolls far.</summary>
    void PlayAll()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.WedgeMatrix);
        // Option 0 of this popup is 3 shots per swing, which the saved setup later shows as "3".
        Run("set _shotsPerPointPopup 0");
        Apply();
        for (int club = 0; club < 4; club++)
            for (int swing = 0; swing < 4; swing++)
            {
                // Carry is the full carry times (swing+1)/4 plus k. For LW at the quarter swing
                // that gives 15, 16 and 17; for SW at full, 70, 71 and 72. SW rolls 20 yards and
                // the others roll 2.
                for (int k = 0; k < 3; k++) Shot(FullCarries[club] * (swing + 1) / 4 + k, club == 1 ? 20 : 2);
                // After the last swing of the last club no "next up" screen follows, so nothing is
                // clicked and the results come up instead.
                if (club < 3 || swing < 3) Run("wait 1", "click _proceedButton", "wait 0.5");
            }
        Run("wait 1");
    }

    static WedgeMatrixGameType Game => (WedgeMatrixGameType)CGameManager.instance.CurrentGame;

    /// <summary>
    /// Gives the values of all screen lines whose path contains "/Club" plus the row number, in
    /// screen order.
    /// </summary>
    string[] Row(int row) => Screen().Where(l => l.Contains("/Club" + row)).Select(l => l.Split(": ")[1]).ToArray();

    [Fact]
    public void SetupShowsTheDefaultsResetsThemAndStartsOnApply()
    {
        StartGame(CGameManager.GAME_RULES_TYPE.WedgeMatrix);
        Assert.Equal(new[] { "LW", "SW", "GW", "PW" }, Enumerable.Range(0, 4).Select(i => ScreenLine("_clubsPopups" + i + "/_clubName")));
        Assert.Equal("5", ScreenLine("_shotsPerPointPopup"));
        Assert.Equal("5", ScreenLine("_bestShotsSelectedPopup"));
        // The distance slider starts at its value of 1.
        Assert.Equal(1f, Host.Find("WedgeMatrixSetupView(Clone)/_distanceSlider").GetComponent<Slider>().value);

        Run("set _shotsPerPointPopup 1", "call _clubsPopups0 ClubSelectionDropdown.OnClubSelected 9I", "set WedgeMatrixSetupView(Clone)/_distanceSlider 0");
        // With 4 shots per swing (option 1), only 3 or 4 best shots can be chosen, so the earlier
        // choice of 5 drops to 4.
        Assert.Equal(new[] { "3", "4" }, Host.Find("_bestShotsSelectedPopup").GetComponent<Dropdown>().options.Select(o => o.text));
        Assert.Equal("4", ScreenLine("_bestShotsSelectedPopup"));
        Run("call WedgeMatrixSetupView(Clone) WedgeMatrixSetupView.OnResetButtonClicked");
        Assert.Equal("LW", ScreenLine("_clubsPopups0/_clubName"));
        Assert.Equal("5", ScreenLine("_shotsPerPointPopup"));
        Assert.Equal("5", ScreenLine("_bestShotsSelectedPopup"));
        Assert.Equal(1f, Host.Find("WedgeMatrixSetupView(Clone)/_distanceSlider").GetComponent<Slider>().value);

        Run("call WedgeMatrixSetupView(Clone) WedgeMatrixSetupView.OnApplyButtonClicked", "wait 1");
        Assert.Equal("NEXT UP: CLUB 1 - SWING 1", ScreenLine("_clubHeader"));
        Assert.Equal("LW", ScreenLine("_clubNameLabel"));
        Run("click _proceedButton");
        Assert.Equal("CLUB 1 OF 4: LW", ScreenLine("_pointInfoLine"));
        Assert.Equal("SWING 1 OF 4:", ScreenLine("_swinginfoLine"));
        Assert.Equal("SHOT 1 OF 5", ScreenLine("_shotNumberLine"));
        Assert.Equal("CLUB 1 OF 4", ScreenLine("WedgeMatrixHudView/_pointNumberLabel"));
        Assert.Equal("PITCH", ScreenLine("_currentSwingLabel"));
    }

    [Fact]
    public void PlayStepsThroughSwingsKeepsTheBestShotsAndStoresEachShotsSwing()
    {
        StartToMainMenu();
        LogIn();
        Load();
        // 4 shots per swing, of which option 0 keeps the best 3.
        Run("set _shotsPerPointPopup 1", "set _bestShotsSelectedPopup 0");
        Apply();
        Shot(15);
        Assert.Equal("SHOT 2 OF 4", ScreenLine("_shotNumberLine"));
        // With 15 already played, 30 is the farthest of these quarter-swing carries, so it is the
        // one dropped.
        foreach (var carry in new float[] { 16, 30, 17 }) Shot(carry);
        Run("wait 1");
        Assert.Equal("NEXT UP: CLUB 1 - SWING 2", ScreenLine("_clubHeader"));
        Assert.Equal("1/2", ScreenLine("_swingTypeHeader"));
        Run("click _proceedButton", "wait 0.5");
        Assert.Equal("SWING 2 OF 4:", ScreenLine("_swinginfoLine"));
        Assert.Equal("SHOT 1 OF 4", ScreenLine("_shotNumberLine"));
        Assert.Equal("1/2 SWING", ScreenLine("_currentSwingLabel"));
        Shot(31);

        // The farthest shot of the quarter swing is gone, from the game and from storage.
        Assert.Equal(new[] { 15f, 16f, 17f }, Game.GameData.Points[0].GetShots(SwingTypes.OneQuarter).Select(s => s.carry));
        // swingLength holds the swing's index: 0 for the quarter swing and 1 for the half swing.
        var stored = DatabaseManager.GetHistoryShotsAsFlightData(SessionAndActivityManager.Instance.CurrentActivity.Id).ToList();
        Assert.Equal(new[] { 15f, 16f, 17f, 31f }, stored.Select(s => s.carry));
        Assert.Equal(new[] { 0, 0, 0, 1 }, stored.Select(s => s.swingLength));
    }

    [Fact]
    public void ResultsSortClubsByFullSwingInCarryOrTotalAndTheExitPopupStartsANewGameFromTheSavedSetup()
    {
        PlayAll();
        Assert.Equal(new[] { "LW", "SW", "GW", "PW" }, Enumerable.Range(0, 4).Select(i => ScreenLine("_clubs" + i)));
        // The LW row per swing: 15, 16 and 17 give 16; 30, 31 and 32 give 31; then 46 and 61.
        Assert.Equal(new[] { "16", "31", "46", "61" }, Row(0));
        Assert.Equal(new[] { "20", "40", "60", "80" }, Enumerable.Range(0, 4).Select(i => ScreenLine("_axises" + i)));
        Assert.Equal(0.61f, Host.Find("WedgeMatrixResultsView(Clone)/FullSwingSlider").GetComponent<Slider>().value, 3);

        // In total SW (70 carry, 20 roll) goes past GW (80, 2).
        Run("click _totalToggle");
        Assert.Equal(new[] { "LW", "GW", "SW", "PW" }, Enumerable.Range(0, 4).Select(i => ScreenLine("_clubs" + i)));
        // In total, SW's row comes third. Its full swing, with carries of 70, 71 and 72 plus 20
        // roll, gives 91.
        Assert.Equal(new[] { "38", "56", "73", "91" }, Row(2));
        Run("click _carryToggle");
        // Back to carry, SW returns to second place after LW.
        Assert.Equal("SW", ScreenLine("_clubs1"));

        Run("call WedgeMatrixResultsView(Clone) WedgeMatrixResultsView.OnCloseButtonClicked");
        Assert.Equal("NEW WEDGE MATRIX", ScreenLine("_newGameButton/Child1"));
        Run("click _newGameButton");
        Assert.Null(ScreenLine("_clubs0"));
        // The new game starts from the saved setup of 3 shots and 3 best shots.
        Assert.Equal("3", ScreenLine("_shotsPerPointPopup"));
        Assert.Equal("3", ScreenLine("_bestShotsSelectedPopup"));
        // Before the new setup is applied there is nothing to repeat: the setup stays.
        Run("call GameManager CGameManager.RequestExitGame GameExitPanel", "click _repeatGameButton", "wait 1");
        Assert.Equal("3", ScreenLine("_shotsPerPointPopup"));
        // Exiting from the same popup returns to the main menu.
        Run("call GameManager CGameManager.RequestExitGame GameExitPanel", "click _exitButton", "wait 1");
        Assert.Equal(LoadLvls.MainMenuLevelName, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PdfExportWritesTheClubsDistancesPerSwingThenTheShots()
    {
        PlayAll();
        Run("click _exportButton", "wait 3");
        // Single also checks that exactly one export file was written.
        var pdf = Directory.GetFiles(Path.Combine(DataPath, "Export"), "Export_WM_*.pdf").Single();
        var reader = new iTextSharp.text.pdf.PdfReader(pdf);
        Assert.Equal(4, reader.NumberOfPages);
        // The overview's fields, flattened into the file in the template's order.
        var texts = new StringBuilder();
        // Every indirect object that is a stream is decoded, and its text drawn with Tj is
        // collected, each piece followed by a space. Latin1 maps each byte to one character, so no
        // byte is lost.
        for (int i = 1; i < reader.XrefSize; i++)
            if (reader.GetPdfObject(i) is iTextSharp.text.pdf.PrStream stream)
                foreach (Match m in Regex.Matches(Encoding.Latin1.GetString(iTextSharp.text.pdf.PdfReader.GetStreamBytes(stream)), @"\(([^)]*)\)\s*Tj"))
                    texts.Append(m.Groups[1].Value).Append(' ');
        // Rows are swings and columns are clubs; for example, PITCH gives LW 16 from carries of
        // 15, 16 and 17, and GW 21 from 20, 21 and 22.
        Assert.Contains(" YD LW SW GW PW PITCH 16 18 21 23 1/2 31 36 41 46 3/4 46 53 61 68 FULL 61 71 81 91 10 20 30 40 50 60 70 80 90 100 110 120 PAGE: 1 OF 3 ", texts.ToString());
    }
}
