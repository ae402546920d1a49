using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the player does, in a data folder of its own, and drives it by the
/// player's commands.
/// </summary>
public abstract class TestHost : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "games-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter Output = new StringWriter();

    protected TestHost()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs")) + ":" + Environment.GetEnvironmentVariable("PATH"));
        MonoSingletonUtility.ClearSingletons();
        Host.Reset();
    }

    /// <summary>Starts the program and runs until the main menu is up.</summary>
    protected void StartToMainMenu()
    {
        Program.Start();
        Run("wait 3");
        Assert.Equal(LoadLvls.MainMenuLevelName, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    protected void Run(params string[] commands)
    {
        foreach (var c in commands)
        {
            var before = Output.ToString().Length;
            Assert.True(Program.Execute(c, Output));
            Assert.Equal("", Output.ToString().Substring(before));
        }
    }

    protected string[] Screen() { return Host.ScreenText().ToArray(); }

    protected string ScreenLine(string pathEnd)
    {
        return Screen().Where(l => l.Split(": ")[0].EndsWith(pathEnd)).Select(l => l.Substring(l.IndexOf(": ") + 2)).FirstOrDefault();
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
