/*
 * Tests room play in single-player mode. Room logs in as a guest, creates a room of the given mode
 * and returns its Session, which the caller must dispose. Menu and Me then read state straight
 * from RoomMultiplayerMenuSP.instance and from the local player's entry, keyed by account
 * username. Each using block is a fresh session, so one test can check several rooms one after
 * another. Every step is a typed command, with Tab opening the in-game menu that the later clicks
 * act on.
 */
using PlayerHost;
using UnityEngine;
using Xunit;

public class RoomTests
{
    static Session Room(string mode)
    {
        var s = new Session();
        // The final 0.1 wait lets the new room run before callers read Menu().
        s.Run("click PlayAsGuest", "load Main", "click ShowCreate", "click " + mode, "click CreateRoom", "wait 0.1");
        return s;
    }

    static RoomMultiplayerMenuSP Menu() { return RoomMultiplayerMenuSP.instance; }

    /// <summary>
    /// This is the entry keyed by the logged-in account's username, so it is valid only once the
    /// room has registered the local player.
    /// </summary>
    static PlayerDataSP Me() { return Menu().playerData[AuthenticationSP.instance.MyAccount.username]; }

    [Fact]
    public void JoiningATeamSpawnsThePlayerAndAddsItsRow()
    {
        using (var s = Room("TDM"))
        {
            Assert.Equal("TDM", Menu().gameMode);
            // Tab opens the in-game menu, and Join opens the team picker that the later
            // CharactersA and CharactersB clicks act on.
            Assert.Contains("TeamAbuton/Label: Team A", s.Run("key Tab", "click Join", "show"));
            string shown = s.Run("click CharactersA/JoinTeam", "key Tab", "show");
            Assert.True(Menu().Player);
            // The scoreboard row must move under the Team A list, not stay in a shared one.
            Assert.Equal("TeamAContent", Me().scorePlayerSlot.transform.parent.name);
            Assert.Equal("Team A", Me().teamName);
            Assert.Contains("Playername: " + AuthenticationSP.instance.MyAccount.username, shown);
            Assert.Contains("TeamAName: Team A: 1", shown);
            Assert.Contains("TeamBName: Team B: 0", shown);
            Assert.Equal("TeamAbuton", TeamButtonSP.instance.CharacterZ.name);
        }
        using (var s = Room("TDM"))
        {
            string shown = s.Run("key Tab", "show");
            // Counts are matched with the trailing newline so that, for example, "1" cannot also
            // match "10" or "11".
            Assert.Contains("TeamAName: Team A: 0\n", shown);
            Assert.Contains("TeamBName: Team B: 1\n", shown);
            // The player joins A, reopens the picker, switches to B and joins again. The counts
            // that follow show a switch moving the player between teams rather than adding them
            // twice.
            s.Run("click Join", "click CharactersA/JoinTeam", "key Tab", "click Join", "click Character/TeamBbuton", "click CharactersB/JoinTeam");
            Assert.Equal("Team B", Me().teamName);
            shown = s.Run("key Tab", "show");
            Assert.Contains("TeamAName: Team A: 0\n", shown);
            Assert.Contains("TeamBName: Team B: 1\n", shown);
            shown = s.Run("click Join", "click Character/TeamAbuton", "click CharactersA/JoinTeam", "key Tab", "show");
            Assert.Equal("Team A", Me().teamName);
            Assert.Contains("TeamAName: Team A: 1\n", shown);
            Assert.Contains("TeamBName: Team B: 0\n", shown);
        }
        // In DM the picker still offers team buttons. Joining through CharactersZ is expected to
        // put the row in the shared ScrollContent list, while teamName keeps the last team button
        // clicked before Zombies.
        using (var s = Room("DM"))
        {
            s.Run("key Tab", "click Join", "click Character/TeamBbuton");
            Assert.Contains("TeamBbuton/Label: Team B", s.Show());
            Assert.Contains("TeamZombies/Label: Zombies", s.Run("click Character/TeamZombiesButton", "show"));
            s.Run("click CharactersZ/JoinTeam");
            Assert.Equal("ScrollContent", Me().scorePlayerSlot.transform.parent.name);
            Assert.Equal("Team B", Me().teamName);
        }
    }

    [Fact]
    public void TheSameTeamOnlyClosesThePickerAndAnUnbalancedJoinIsRefused()
    {
        using (var s = Room("TDM"))
        {
            s.Run("key Tab", "click Join", "click CharactersA/JoinTeam");
            GameObject player = Menu().Player;
            // Rejoining the team the player is already on must keep the same Player object and
            // count and only close the picker.
            s.Run("key Tab", "click Join", "click CharactersA/JoinTeam", "wait 0.1");
            Assert.Same(player, Menu().Player);
            Assert.Equal(1, Menu().team1Count);
            Assert.DoesNotContain("TeamAbuton/Label", s.Show());
        }
        using (var s = Room("TDM"))
        {
            // The raw count is forced to 2 and then synced into the public values. That makes Team
            // A the heavier side, so joining it is refused and no Player is spawned.
            Menu()._team1Count = 2;
            Menu().SyncTeamCountValues();
            s.Run("key Tab", "click Join", "click CharactersA/JoinTeam");
            Assert.False(Menu().Player);
            Assert.True(Menu().IsDisbalanced("Team A"));
            Assert.False(Menu().IsDisbalanced("Team B"));
        }
    }

    [Fact]
    public void TheRowFollowsKillsAndDeathsAndGoesWhenThePlayerLeaves()
    {
        using (var s = Room("TDM"))
        {
            s.Run("key Tab", "click Join", "click CharactersA/JoinTeam", "wait 0.1");
            // FindObjectOfType takes the first AI found, and a 200-point hit is expected to kill
            // it. That earns +$100 and brings the total to the asserted $1100.
            AISP zombie = Object.FindObjectOfType<AISP>();
            Bullet.Hit(zombie, 200, false);
            string shown = s.Run("wait 0.1", "key Tab", "show");
            Assert.Contains("Kills: 1", shown);
            Assert.Contains("Ingame/upgradePointsText: $ 1100", shown);
            Assert.Contains("expForKillText: +$100", shown);

            IngameInterfaceSP.instance.ShowCrosshair(Ui.Sprite("Cross"));
            Assert.Contains("VehicleCrosshair: Cross", s.Run("show"));
            IngameInterfaceSP.instance.HideCrosshair();
            Assert.DoesNotContain("VehicleCrosshair", s.Run("show"));

            // The menu is captured before disconnecting, so the emptiness check reads the room
            // that held the player's row after the 1.5-second wait.
            var room = Menu();
            s.Run("click IngameDisconnect", "wait 1.5");
            Assert.Empty(room.playerData);
        }
    }

    [Fact]
    public void TabShowsTheScoreboardUnlessABuyMenuOrTheWinScreenIsOpen()
    {
        using (var s = Room("TDM"))
        {
            s.Run("key Tab", "click Join", "click CharactersA/JoinTeam", "wait 0.1");
            Assert.Contains("TeamAName", s.Run("key Tab", "show"));
            // Opening the scoreboard pauses the game and hides the weapon grid. A second Tab is
            // expected to undo both.
            Assert.True(Menu().isPaused);
            Assert.False(Menu().weaponsAvailableGrid.activeSelf);
            Assert.DoesNotContain("TeamAName", s.Run("key Tab", "show"));
            Assert.False(Menu().isPaused);
            Assert.True(Menu().weaponsAvailableGrid.activeSelf);

            // With a buy menu already open, Tab must show neither the scoreboard nor the buy
            // menu's title.
            Menu().buyGunMenu.SetActive(true);
            string shown = s.Run("key Tab", "show");
            Assert.DoesNotContain("Buy guns", shown);
            Assert.DoesNotContain("TeamAName", shown);
        }
    }

    [Fact]
    public void MenuButtonsSwitchTheScreens()
    {
        using (var s = Room("TDM"))
        {
            s.Run("key Tab", "click IngameSettings");
            Assert.Contains("QualityLevel:", s.Show());
            Assert.DoesNotContain("TeamAName", s.Show());
            s.Run("key Tab", "click MyWeapons");
            Assert.Contains("Label: Your weapons", s.Show());
            // The first Tab leaves MyWeapons and the second reopens the menu so Resume can be
            // clicked. After that no labels remain and the weapon grid returns.
            s.Run("key Tab", "key Tab", "click IngameResume");
            Assert.DoesNotContain("Label", s.Show());
            Assert.True(Menu().weaponsAvailableGrid.activeSelf);
        }
    }

    [Fact]
    public void TheEndOfTheMatchShowsTheWinScreenAndKeepsIt()
    {
        using (var s = Room("TDM"))
        {
            s.Run("key Tab", "click Join", "click CharactersA/JoinTeam", "wait 0.1");
            // A 200-point hit kills the only player and is expected to end both the round and the
            // match, counting one death.
            Menu().Player.GetComponent<SinglePlayerDamageSP>().DoDamage(200);
            string shown = s.Run("wait 0.1", "show");
            Assert.True(Menu().roundEnded);
            Assert.True(Menu().gameOver);
            Assert.Contains("WinText: The match is over", shown);
            Assert.Equal("1", Me().scorePlayerSlot.Deaths.text);
            // The win screen must survive a switch to Blank and a later Tab.
            IngameInterfaceSP.instance.SetScreen(IngameInterfaceSP.IngameScreens.Blank);
            Assert.Contains("WinText", s.Run("key Tab", "show"));
        }
    }

    [Fact]
    public void FindObjectRoomsShowWhatToFind()
    {
        using (var s = Room("FindObject"))
        {
            // A FindObject room is expected to show the goal line after joining, with no hint
            // line.
            string shown = s.Run("key Tab", "click Join", "click CharactersA/JoinTeam", "show");
            Assert.Contains("Goal: Find 5 Objects Hidded In Map To Complete Mission.", shown);
            Assert.DoesNotContain("Hint", shown);
        }
    }
}
