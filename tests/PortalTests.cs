/*
 * Exercises the player end to end. The first test starts the built Player.dll as its own dotnet
 * process and drives it through standard input. The other tests use Session, which runs the same
 * commands in this process against a fresh data folder and returns only what those commands
 * printed. Portal events are checked through the printed callback and data-manager lines, and the
 * store's state is also read back through HGarterPlayerPrefs. The map-list test reuses one data
 * folder across two sessions to check that a scroll position outlives the session.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class PortalTests
{
    [Fact]
    public void TheStartedPlayerShowsLoginTakesTypingAndOpensLinks()
    {
        // Both streams are redirected so the test can type commands and read the screen, and .NET
        // allows that only with UseShellExecute off.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false
        };
        // A unique temporary data folder keeps saved state from earlier runs out, and removing
        // WWW_HOST stops the child from inheriting it.
        start.Environment["PLAYER_DATA_DIR"] = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        start.Environment.Remove("WWW_HOST");
        using (Process player = Process.Start(start))
        {
            player.StandardInput.Write("show\ntype Username a@b.example\nshow\nclick OpenPaco\nclick OpenMoreGames\nquit\n");
            // Closing input before ReadToEnd means the child never waits for more typing, and
            // reading before WaitForExit keeps a full output pipe from blocking the child.
            player.StandardInput.Close();
            string output = player.StandardOutput.ReadToEnd();
            player.WaitForExit();
            // StartsWith makes LOGIN, with every field empty, the very first thing printed. The
            // second show must then carry the typed username.
            Assert.StartsWith("LOGIN\nFeedback: \nUsername: \nPassword: \n", output);
            Assert.Contains("LOGIN\nFeedback: \nUsername: a@b.example\n", output);
            Assert.Contains("Browser opens: https://www.pacogames.com/developers/example-developer\n", output);
            Assert.Contains("Browser opens: http://www.games-portal.example/links/more-games.php?more\n", output);
        }
    }

    [Fact]
    public void PortalEventsReachTheCallbacksAndItsDataManager()
    {
        using (var s = new Session())
        {
            // All seven events run in one call, so the assertions can match both the callback
            // lines and the data-manager lines in the combined text.
            string said = s.Run("portal init Ace", "portal shop", "portal sync", "portal currency 12.5", "portal badge First Second", "portal ad watched", "portal settings");
            Assert.Contains("UserNick: Ace", said);
            Assert.Contains("Portal opens window: exchange", said);
            Assert.Contains("new currency value: 12.5", said);
            Assert.Contains("Badge received | First\nBadge received | Second", said);
            Assert.Contains("rewarded-ad| watched", said);
            Assert.Contains("GARTER CALLBACK - open settings", said);
            Assert.Contains("Portal data initialized for Ace", said);
            Assert.Contains("Portal data posted, game reinitialized", said);
            Assert.Contains("Portal currency: 12.5", said);
        }
    }

    [Fact]
    public void ThePortalStoreKeepsEventsAndHasNoneAfterClearing()
    {
        using (var s = new Session())
        {
            // Equal is exact, so "portal save" must print nothing and only the "portal data" line
            // is returned.
            Assert.Equal("Portal data: data h2 events: e1,e2\n", s.Run("portal save g1 data h2 e1 e2", "portal data g1"));
            Assert.Equal("Portal account: acc h1\n", s.Run("portal account acc h1", "portal account"));
            Assert.Equal("Portal data:   events: none\n", s.Run("portal clear g1", "portal data g1"));
            // After clearing g1, a fresh prefs reader is expected to find no events and an empty
            // account pair, even though the account was set just before.
            Assert.Null(new HGarterPlayerPrefs().GetSaveEvents("g1"));
            Assert.Equal(new[] { "", "" }, new HGarterPlayerPrefs().GetAccountData());
        }
    }

    [Fact]
    public void LosingTheConnectionOpensTheServerDialog()
    {
        using (var s = new Session())
        {
            // The flag is set first so the test can see the disconnect reset it while the server
            // dialog replaces the name entry.
            ConnectMenuSP.chooseserve = true;
            string shown = s.Run("load Main", "disconnect", "show");
            Assert.Contains("Label: Connection lost. Choose a server.", shown);
            Assert.DoesNotContain("PlayerName", shown);
            Assert.False(ConnectMenuSP.chooseserve);
        }
    }

    [Fact]
    public void ThePauseTouchButtonActsOnPress()
    {
        using (var s = Play.Match("SpTime", matchTime: 10))
        {
            Assert.Contains("Paused: Paused", s.Run("click PauseButton", "show"));
            Assert.Equal(0, Time.timeScale);
        }
    }

    [Fact]
    public void TheMapListKeepsItsScrollPosition()
    {
        // The folder is kept so the second Session opens the same saved state. Session's Dispose
        // saves PlayerPrefs first.
        string dir;
        using (var s = new Session())
        {
            dir = s.DataDir;
            s.Run("load Singleplayer menu", "click ChooseMapSp");
            UnityEngine.Object.FindObjectOfType<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition = 0.3f;
            s.Run("click Back");
        }
        using (var s = new Session(dir))
        {
            // The position is read only after a 0.1 wait, not straight after the click.
            s.Run("load Singleplayer menu", "click ChooseMapSp", "wait 0.1");
            Assert.Equal(0.3f, UnityEngine.Object.FindObjectOfType<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition);
        }
    }
}
