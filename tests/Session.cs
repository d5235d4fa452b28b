using System;
using System.IO;
using PlayerHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The player as the README starts it, in this process: a fresh data folder and server stand-in,
/// LOGIN open, commands run as typed, and what the player printed.
/// </summary>
public sealed class Session : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    readonly Backend.Server server;
    public readonly string DataDir;

    public Session(string dataDir = null)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("WWW_HOST", null);
        EngineHost.Reset();
        MissionHandler.m_curMissionID = null;
        MissionHandler.m_nextMissionID = null;
        MissionHandler.m_missions.Clear();
        Console.SetOut(output);
        server = Host.Start();
    }

    /// <summary>Runs the commands, one a line, and returns what they printed.</summary>
    public string Run(params string[] commands)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string command in commands)
        {
            Host.Run(command);
        }
        return output.ToString().Substring(start);
    }

    public string Show()
    {
        return Run("show");
    }

    public void Dispose()
    {
        PlayerPrefs.Save();
        Console.SetOut(console);
        server?.Dispose();
    }
}
