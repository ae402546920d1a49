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
        Host.Reset();
        MonoSingletonUtility.ClearSingletons();
        LoginManager.LogOut();
    }

    /// <summary>Loads the game scene for a game mode, the way LoadLvls does once its device check passes.</summary>
    protected void StartGame(CGameManager.GAME_RULES_TYPE game)
    {
        StartToMainMenu();
        CGameSelectManager.GameSelected = game;
        UnityEngine.SceneManagement.SceneManager.LoadScene(LoadLvls.GameLevelName);
        Run("wait 1");
    }

    /// <summary>Creates an account with the web service and logs in with it, as the login screen does.</summary>
    protected void LogIn(string email = "golfer@example.com", string password = "secret1")
    {
        var args = new System.Collections.Generic.Dictionary<string, string>
        {
            { "email", email }, { "password", password }, { "firstname", "Pat" }, { "lastname", "Golfer" }
        };
        WebService.CallWebService(ServerRequest.RegisterUser, args, null);
        LoginManager.AuthenticateUser(email, password, false, null, null);
        Run("wait 0.1");
        Assert.True(LoginManager.IsUserLoggedIn);
    }

    /// <summary>Runs the program as its own process (a fresh start) with these commands on its input; gives what it printed.</summary>
    protected string RunProgram(params string[] commands)
    {
        var start = new System.Diagnostics.ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        start.Environment["PERSISTENT_DATA_PATH"] = DataPath;
        using (var process = System.Diagnostics.Process.Start(start))
        {
            process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            process.StandardInput.Close();
            process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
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
        var thrown = Host.Exceptions.ToList();
        Host.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
        Assert.Empty(thrown.Select(e => e.ToString()));
    }
}
