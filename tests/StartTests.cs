/*
 * Drives the program's start-up through the test host and checks four things. The splash screen
 * shows the version and a loading percentage until the main menu loads and the cache database file
 * exists. The main menu builds its panels under the tagged canvas. Menu popups show in order and
 * hide on their own. The upgrade window shows a header and a delay. Every test after the first
 * reaches the menu through StartToMainMenu and reads the screen with ScreenLine, which gives null
 * when no line ends with the path.
 */
using System.IO;
using System.Linq;
using Security;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : TestHost
{
    [Fact]
    public void SplashShowsVersionOpensDatabaseRunsBarAndLoadsMainMenu()
    {
        Program.Start();
        Assert.Equal("VERSION " + Application.version, ScreenLine("_version"));
        var percent = Host.Find("_loadingPercent").GetComponent<UnityEngine.UI.Text>();
        var percents = new System.Collections.Generic.List<string>();
        // The loop ends when the splash scene is left, or after 5 seconds of game time, so a stuck
        // load fails the assertion below instead of hanging.
        while (SceneManager.GetActiveScene().name == LoadLvls.SplashLevelName && Time.time < 5f)
        {
            Host.Frame();
            // Each new percentage text is kept in order of first appearance. The first entry is
            // the label's text after one frame, so the bar's 0% is expected as the second entry.
            if (!percents.Contains(percent.text)) percents.Add(percent.text);
        }
        Assert.Equal(LoadLvls.MainMenuLevelName, SceneManager.GetActiveScene().name);
        // "P0" formats with the current culture, so the expected text matches however that culture
        // writes a percentage.
        Assert.Equal(0f.ToString("P0"), percents[1]);
        Assert.Equal(1f.ToString("P0"), percents.Last());
        Assert.True(File.Exists(Path.Combine(DataPath, "cache.sqlite")));
    }

    [Fact]
    public void MainMenuBuildsPanelsUnderMainCanvasAndKeepsBatteryHidden()
    {
        StartToMainMenu();
        var canvas = GameObject.FindGameObjectWithTag("MainCanvas").transform;
        var panels = canvas.Cast<Transform>().Select(t => t.name).ToList();
        Assert.Contains("UpgradeRequiredWindow(Clone) Level:1", panels);
        Assert.Contains("EvaluationPeriodWindow(Clone) Level:1", panels);
        Assert.Contains("BatteryPanel(Clone) Level:1", panels);
        Assert.Contains("MenuPopup(Clone) Level:1", panels);
        Assert.DoesNotContain(panels, n => n.StartsWith("DebugPanel"));
        // The battery panel and upgrade window exist under the canvas but start inactive.
        Assert.False(canvas.Find("BatteryPanel(Clone) Level:1").gameObject.activeSelf);
        Assert.False(canvas.Find("UpgradeRequiredWindow(Clone) Level:1").gameObject.activeSelf);
    }

    [Fact]
    public void MenuPopupsShowOneAtATimeInOrderWithOkAndAutoHide()
    {
        StartToMainMenu();
        var popups = MonoSingleton<UIData>.Singleton.MenuPopupData;
        popups.Show("FIRST", "one");
        // Going by the assertions below, this popup shows no OK button and is gone after a
        // one-second wait, while the first one waits for OK.
        popups.Show("SECOND", "two", 1f, true);
        Run("wait 0.1");
        Assert.Equal("FIRST", ScreenLine("HeaderLabel"));
        Assert.Equal("OK", ScreenLine("Grid/_buttonPrefab(Clone)/Text"));
        Run("click Grid/_buttonPrefab(Clone)/Text");
        Assert.Equal("SECOND", ScreenLine("HeaderLabel"));
        // Null means no screen line ends with that path.
        Assert.Null(ScreenLine("Grid/_buttonPrefab(Clone)/Text"));
        Run("wait 1");
        Assert.Null(ScreenLine("HeaderLabel"));
        Assert.Null(ScreenLine("ContentLabel"));
    }

    [Fact]
    public void UpgradeWindowNamesWhatIsMissingAndHidesAfterItsDelay()
    {
        StartToMainMenu();
        var window = MonoSingleton<UIData>.Singleton.UpgradeRequiredWindowData;
        var caller = GameObject.Find("Menu");
        window.Show(caller);
        Assert.Equal("UPGRADE REQUIRED", ScreenLine("Header"));
        // The default show is still up at 2.9 s and gone by 3.1 s, so its delay lies between the
        // two.
        Run("wait 2.9");
        Assert.Equal("UPGRADE REQUIRED", ScreenLine("Header"));
        Run("wait 0.2");
        Assert.Null(ScreenLine("Header"));
        // Once disconnected, the same window names the missing hardware instead of an upgrade.
        SecurityWrapperService.Instance.Disconnect();
        window.Show(caller, null, null, 1f);
        Assert.Equal("HARDWARE REQUIRED", ScreenLine("Header"));
        Assert.Equal("Please Connect Your DalviRel Unit", ScreenLine("WarningText"));
    }
}
