using System;
using System.Globalization;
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
        UnityEngine.Random.InitState(7);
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

    /// <summary>Writes Saves.data in the data folder, as the game keeps its saved games.</summary>
    public void WriteSaves(params XmlSaveDataSP[] saves)
    {
        using (FileStream file = File.Create(Path.Combine(DataDir, "Saves.data")))
        {
            new System.Xml.Serialization.XmlSerializer(typeof(SaveContainer)).Serialize(file, new SaveContainer { XmlSaveDatas = saves });
        }
    }

    public void Dispose()
    {
        PlayerPrefs.Save();
        Console.SetOut(console);
        server?.Dispose();
    }
}

/// <summary>A match as the menus start it, and the player's part in it.</summary>
public static class Play
{
    public static Session Match(string mode, string enemy = "Zombies", int toKill = 2, int matchTime = 5)
    {
        var s = new Session();
        s.Run("click PlayAsGuest");
        ConnectMenuSP menu = ConnectMenuSP.instance;
        menu.gameMode = mode;
        menu.enemyType = enemy;
        menu.zombiesToKill = toKill;
        menu.maxAi = 2;
        menu.MatchTime = matchTime;
        s.Run("load SpEmpire");
        return s;
    }

    public static void Until(Session s, Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.5f)
        {
            s.Run("wait 0.5");
        }
        Assert.True(done());
    }

    public static bool Over() { return SinglePlayerGameManagerSP.Instance.gameOver; }

    /// <summary>
    /// Turns the player with the mouse toward the nearest enemy, and lets auto fire do the rest.
    /// </summary>
    public static void Fight(Session s, Func<bool> done, float seconds)
    {
        for (float t = 0; t < seconds && !done(); t += 0.25f)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            AISP target = null;
            foreach (AISP ai in UnityEngine.Object.FindObjectsOfType<AISP>())
            {
                if (ai.health > 0 && (!target || Vector3.Distance(ai.transform.position, player.transform.position) < Vector3.Distance(target.transform.position, player.transform.position)))
                    target = ai;
            }
            if (target)
            {
                Vector3 to = target.transform.position - player.transform.position;
                float yaw = (float)Math.Atan2(to.x, to.z) * Mathf.Rad2Deg - player.transform.eulerAngles.y;
                yaw = (yaw + 540) % 360 - 180;
                float pitch = (Camera.main.transform.localEulerAngles.x + 540) % 360 - 180;
                s.Run("axis \"Mouse X\" " + (yaw / RoomMultiplayerMenuSP.sens).ToString(CultureInfo.InvariantCulture), "axis \"Mouse X\" 0",
                    "axis \"Mouse Y\" " + (pitch / RoomMultiplayerMenuSP.sens).ToString(CultureInfo.InvariantCulture), "axis \"Mouse Y\" 0");
            }
            s.Run("wait 0.25");
        }
        Assert.True(done());
    }

}
