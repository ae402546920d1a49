using System;
using UnityEngine;

namespace AppLogClient
{
}

/// <summary>
/// The application's log. Entries go to the engine log, which may be written from any thread, so
/// worker callbacks can log too.
/// </summary>
public static class AppLog
{
    /// <summary>
    /// sendToServer marks entries meant for the remote log as well; no remote log client is part
    /// of this build, so every entry goes to the local log only.
    /// </summary>
    public static void Log(string message, bool sendToServer = false)
    {
        Debug.Log(message);
    }

    public static void LogError(string message, bool sendToServer = false)
    {
        Debug.LogError(message);
    }

    public static void LogException(Exception exception, bool sendToServer = false)
    {
        Debug.LogException(exception);
    }
}
