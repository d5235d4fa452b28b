/*
 * Drives the lobby, login prompt, leaderboards, single-player menu, campaign menu and settings
 * screens through a Session. Each test checks the text Show returns along with singletons and
 * PlayerPrefs. Accounts, statistics and experience are seeded by posting forms to the game's web
 * database before the UI is used. Tests that pass one Session's DataDir to a new Session check
 * which choices survive a restart.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Fields alternate name and value. An odd count makes fields[i + 1] read past the end of the
    /// array and throw.
    /// </summary>
    static WWW Post(string endpoint, params string[] fields)
    {
        var form = new WWWForm();
        for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
        // The request is returned without being awaited, and no caller reads its result.
        return new WWW("http://www.game-portal.example/database/allgames/" + endpoint, form);
    }

    static void LogIn(Session s, string email)
    {
        // Registers the email as both username and password owner with "pw", then logs in through
        // the form. The 2 s wait covers the login round trip.
        Post("Register.php", "email", email, "username", email, "password", "pw");
        s.Run("type Username " + email, "type Password pw", "click Main/Login", "wait 2");
    }

    [Fact]
    public void LobbyScreensShowTheirPanelAndTheProfile()
    {
        using (var s = new Session())
        {
            // A guest profile shows rank #1 with the Rank1 sprite.
            s.Run("click PlayAsGuest", "load Main");
            string name = AuthenticationSP.instance.MyAccount.username;
            string shown = s.Show();
            Assert.Contains("PlayerName: " + name, shown);
            Assert.Contains("Rank: Rank: #1", shown);
            Assert.Contains("RankSprite: Rank1", shown);
            Assert.Contains("Label: Your weapons", s.Run("click ShowLoadout", "show"));
            // Only one panel is shown at a time: opening How to play hides the weapons panel.
            shown = s.Run("click Menu/HowToPlay", "show");
            Assert.Contains("Label: Move with WASD", shown);
            Assert.DoesNotContain("Your weapons", shown);
            Assert.Contains("Label: Made with Unity.", s.Run("click Menu/Credits", "show"));
            Assert.Contains("Label: Zombies", s.Run("click Menu/TeamZombiesButton", "show"));
            Assert.Contains("QualityLevel", s.Run("click OpenMenuSettings", "show"));
            // A guest gets a login hint instead of the leaderboard.
            Assert.Contains("Label: To see Leader Board you need to login", s.Run("click ShowPlayers", "show"));
        }
    }

    [Fact]
    public void JoiningARegionMakesAGuestAndShowsItInTheMatchList()
    {
        using (var s = new Session())
        {
            // Joining a region without logging in creates a guest, and the guest's name comes from
            // possiblePlayerNames. The match list then shows the Asia lobby.
            string shown = s.Run("load Main", "click OpenChangeRegion", "click JoinRegionAS", "show");
            Assert.Contains("Popup: Connecting to region", shown);
            Assert.True(AuthenticationSP.instance.MyAccount.IsGuest);
            Assert.Contains(AuthenticationSP.instance.MyAccount.username, AuthenticationSP.instance.possiblePlayerNames);
            Assert.Contains("LobbyInfo: > Lobby -> Asia", s.Run("click ShowFind", "show"));
        }
    }

    [Fact]
    public void AnAccountSeesItsCustomNameAndTheLeaderboards()
    {
        using (var s = new Session())
        {
            // Seeds three accounts. The first has 9 kills, 1 win in 3 games and 1500 experience.
            // The second has 20 kills and 10 deaths. The logged-in account has no stats.
            Post("Register.php", "email", "best@b.example", "username", "best@b.example", "password", "pw");
            Post("PostStatistics.php", "email", "best@b.example", "planesDestroyed", "9", "gamesWon", "1", "gamesPlayed", "3");
            Post("IncrementExperiencePoints.php", "email", "best@b.example", "experience", "1500");
            Post("Register.php", "email", "many@b.example", "username", "many@b.example", "password", "pw");
            Post("PostStatistics.php", "email", "many@b.example", "planesDestroyed", "20", "timesDestroyed", "10");
            LogIn(s, "me@b.example");
            PlayerPrefs.SetString("CustomName", "Ace");
            Assert.Contains("PlayerName: Ace", s.Run("load Main", "show"));
            // With an unknown active leaderboard id, neither board's label is shown.
            LobbyInterfaceSP.instance.activeLeaderboardId = "Unknown";
            Assert.DoesNotMatch("Label: (Kills and deaths|Wins and losses)", s.Run("click ShowPlayers", "wait 0.5", "show"));

            string kills = s.Run("click OpenKillDeathLeaderboard", "wait 0.5", "show");
            Assert.Contains("Label: Kills and deaths", kills);
            // The first account is listed above the second even though the second has more kills,
            // and the logged-in account is listed last.
            Assert.True(kills.IndexOf("Playername: best") < kills.IndexOf("Playername: many"));
            Assert.True(kills.IndexOf("Playername: many") < kills.IndexOf("Playername: me"));
            Assert.Contains("Kills: 9", kills);
            string wins = s.Run("click OpenWinLooseLeaderboard", "wait 0.5", "show");
            Assert.Contains("Label: Wins and losses", wins);
            // The first account's row shows 3 played and 1 won. Accounts without game stats show a
            // row of zeros.
            Assert.Contains("GamesPlayed: 3\nRankingSlot(Clone)/GamesWon: 1\n", wins);
            Assert.Contains("GamesPlayed: 0\nRankingSlot(Clone)/GamesWon: 0\n", wins);

            // GetWorst reverses the order and GetTop restores it.
            string worst = s.Run("click GetWorst", "wait 0.5", "show");
            Assert.True(worst.IndexOf("Playername: me") < worst.IndexOf("Playername: best"));
            string top = s.Run("click GetTop", "wait 0.5", "show");
            Assert.True(top.IndexOf("Playername: best") < top.IndexOf("Playername: me"));
            Assert.Contains("Level: 2", top);

            // Asking for an unknown id adds only an error line and leaves the top view as it was.
            AuthenticationSP.instance.GetLeaderboard("Unknown");
            Assert.Equal(top, s.Run("wait 0.5", "show").Replace("Error: The leaderboard ID you specified does not exist.\n", ""));
        }
    }

    [Fact]
    public void GameModesShowTheirOptionsAndAreRememberedAndMapsWrap()
    {
        using (var s = new Session())
        {
            s.Run("load Main", "click ShowCreate");
            // Choosing PropHunt clears the TDM check mark and switches the time options to the
            // PropHunt set.
            string tdm = s.Run("click TDM", "show");
            Assert.Contains("check: Check", tdm);
            Assert.Equal("TDM", ConnectMenuSP.instance.gameMode);
            string prop = s.Run("click PropHunt", "show");
            Assert.Contains("TimePropHunt/Label", prop);
            Assert.False(LobbyInterfaceSP.instance.Create.transform.Find("TDM/check").gameObject.activeSelf);
            Assert.Equal(ConnectMenuSP.instance.propHuntTimeOptions, ConnectMenuSP.instance.timeOptions);

            // With two maps, NextMap goes from SpEmpire to SpDesert and back to SpEmpire, and
            // PreviousMap goes back to SpDesert.
            Assert.Contains("MapName: Map: SpDesert", s.Run("click NextMap", "show"));
            Assert.Contains("MapName: Map: SpEmpire", s.Run("click NextMap", "show"));
            Assert.Contains("MapPreview: SpDesertPreview", s.Run("click PreviousMap", "show"));

            // Reloading the lobby keeps PropHunt selected.
            s.Run("load Main", "click ShowCreate");
            Assert.Equal("PropHunt", ConnectMenuSP.instance.gameMode);
            Assert.True(LobbyInterfaceSP.instance.Create.transform.Find("PropHunt/check").gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheLoginPromptLogsInOrForgetsTheAccount()
    {
        using (var s = new Session())
        {
            // A logged-in account sees no saved-account prompt, even with PromptLogin set.
            LogIn(s, "pr@b.example");
            PlayerPrefs.SetInt("PromptLogin", 1);
            Assert.DoesNotContain("Log in with your saved account?", s.Run("load Main", "show"));
        }
        using (var s = new Session())
        {
            // A guest with a remembered username gets the prompt. Answering No clears the
            // remembered name and PromptLogin, so the prompt stays away.
            PlayerPrefs.SetInt("PromptLogin", 1);
            PlayerPrefs.SetString("RememberedUsername", "pr@b.example");
            Assert.Contains("Label: Log in with your saved account?", s.Run("click PlayAsGuest", "load Main", "show"));
            s.Run("click No");
            Assert.Equal("", PlayerPrefs.GetString("RememberedUsername"));
            Assert.Equal(0, PlayerPrefs.GetInt("PromptLogin"));
            Assert.DoesNotContain("Log in with your saved account?", s.Run("load Main", "show"));
        }
        using (var s = new Session())
        {
            // Answering Yes logs in with the remembered username and password as a registered,
            // non-guest account.
            Post("Register.php", "email", "yes@b.example", "username", "yes@b.example", "password", "pw");
            PlayerPrefs.SetInt("PromptLogin", 1);
            PlayerPrefs.SetString("RememberedUsername", "yes@b.example");
            PlayerPrefs.SetString("RememberedPassword", "pw");
            s.Run("click PlayAsGuest", "load Main", "click Yes", "wait 2");
            Assert.Equal("yes@b.example", AuthenticationSP.instance.MyAccount.username);
            Assert.False(AuthenticationSP.instance.MyAccount.IsGuest);
        }
    }

    [Fact]
    public void LockedEnemiesAndModesShowTheirPopups()
    {
        using (var s = new Session())
        {
            // On a fresh start, Soldiers, the kill mode and the wave mode are locked. Clicking
            // them shows a popup and leaves the enemy and mode unchanged.
            s.Run("load Singleplayer menu");
            Assert.Contains("Popup: To unlock this enemy type", s.Run("click FightAgainstSoldiers", "show"));
            Assert.Equal("Zombies", ConnectMenuSP.instance.enemyType);
            Assert.Contains("Popup: You must complete every map for the find object game mode", s.Run("click KillANumberOfZombies", "show"));
            Assert.Contains("Popup: You must complete every map for the time survival game mode", s.Run("click WaveSystem", "show"));
            Assert.Equal("SpFind Object", ConnectMenuSP.instance.gameMode);
        }
    }

    [Fact]
    public void AnUnlockedChoiceIsSavedAndComesBackWithItsMaps()
    {
        string dir;
        using (var s = new Session())
        {
            dir = s.DataDir;
            // Seeds the unlocks in their stored formats: enemies and modes are separated by ";",
            // and each map name sits between semicolons.
            PlayerPrefs.SetString("UnlockedEnemys", "Humans;");
            PlayerPrefs.SetString("HumansUnlockedGameModes", "SpFind Object;SpTime;");
            PlayerPrefs.SetString("HumansSpTimeUnlockedMaps", ";SpEmpire;;SpDesert;");
            s.Run("load Singleplayer menu", "click FightAgainstSoldiers", "wait 0.1");
            // The chosen enemy and mode are written to LastSpEnemy and LastSpMode, and the next
            // session on the same data folder restores them.
            Assert.Equal("Humans", PlayerPrefs.GetString("LastSpEnemy"));
            Assert.Equal("Humans", ConnectMenuSP.instance.enemyType);
            s.Run("click TimeToSurvive", "wait 0.1");
            Assert.Equal("SpTime", PlayerPrefs.GetString("LastSpMode"));
        }
        using (var s = new Session(dir))
        {
            s.Run("load Singleplayer menu", "wait 0.1");
            Assert.Equal("Humans", ConnectMenuSP.instance.enemyType);
            Assert.Equal("SpTime", ConnectMenuSP.instance.gameMode);
            Assert.Equal("SpTime", PlayerPrefs.GetString("LastSpMode"));
            string maps = s.Run("click ChooseMapSp", "wait 0.1", "show");
            Assert.Contains("SpEmpire: SpEmpire", maps);
            Assert.Contains("SpDesert: SpDesert", maps);
            s.Run("click SpDesert", "click LoadMapSp");
            Assert.StartsWith("SpDesert", s.Show());
        }
    }

    [Fact]
    public void OnlyTheFirstMapIsListedForANewMode()
    {
        using (var s = new Session())
        {
            // A mode with no unlocks lists only SpEmpire, and the list's scroll position starts at
            // 0.82.
            string maps = s.Run("load Singleplayer menu", "click ChooseMapSp", "wait 0.1", "show");
            Assert.Contains("SpEmpire: SpEmpire", maps);
            Assert.DoesNotContain("SpDesert", maps);
            Assert.Equal(0.82f, Object.FindObjectOfType<UnityEngine.UI.ScrollRect>().verticalNormalizedPosition);
        }
    }

    [Fact]
    public void CampaignMissionsShowTheirStateAndALockedOneIgnoresItsClick()
    {
        using (var s = new Session())
        {
            string shown = s.Run("load CampaignMenu", "show");
            Assert.Contains("Mission1/Icon: Unlocked", shown);
            Assert.Contains("Mission2/Icon: Locked", shown);
            // Hovering over a mission shows the white circle, and leaving it hides the circle.
            Assert.Contains("whiteCircle: WhiteCircle", s.Run("enter Mission1", "show"));
            Assert.DoesNotContain("whiteCircle", s.Run("exit Mission1", "show"));
            // Clicking locked mission 2 stays on the campaign menu and sets no current mission.
            Assert.StartsWith("CampaignMenu", s.Run("click Mission2", "wait 0.1", "show"));
            Assert.Null(MissionHandler.m_curMissionID);

            // A state of 2 shows as Completed, and ResetAllMissions locks the mission again.
            PlayerPrefs.SetInt("Mission2State", 2);
            Assert.Contains("Mission2/Icon: Completed", s.Run("load CampaignMenu", "show"));
            s.Run("click ResetAllMissions");
            Assert.Contains("Mission2/Icon: Locked", s.Run("wait 0.1", "show"));

            // Mission 1 sets the current mission to "1" and the next to "2", uses the find-object
            // mode, counts one game played and loads SpEmpire.
            s.Run("click Mission1");
            Assert.Equal("1", MissionHandler.m_curMissionID);
            Assert.Equal("2", MissionHandler.m_nextMissionID);
            Assert.Equal("SpFind Object", ConnectMenuSP.instance.gameMode);
            Assert.Equal(1, PlayerPrefs.GetInt("GamesPlayed"));
            Assert.StartsWith("SpEmpire", s.Show());
        }
    }

    [Fact]
    public void SettingsAreKeptForTheNextStart()
    {
        string dir;
        using (var s = new Session())
        {
            dir = s.DataDir;
            // NextQual moves from the default High to Very High. The restarted session shows a
            // sensitivity of 10, not the 12 that was slid.
            s.Run("load Main", "click OpenMenuSettings", "click NextQual", "slide Sensitivity 12", "click Sensitivity", "click SetStyleZQSD", "slide Volume 0.4");
            Assert.Equal(KeyboardStyleSP.zqsd, SettingsSP.instance.style);
            Assert.Equal(0.4f, AudioManagerSP.volume);
        }
        using (var s = new Session(dir))
        {
            string shown = s.Run("load Main", "click OpenMenuSettings", "show");
            Assert.Contains("QualityLevel: Very High", shown);
            Assert.Contains("Sensitivity: 10", shown);
            Assert.Contains("Volume: 0.4", shown);
            // Four PrevQual steps go from Very High to Very Low. The third session sees Very Low
            // both in the in-match settings and in the lobby settings.
            s.Run("click PrevQual", "click PrevQual", "click PrevQual", "click PrevQual");
        }
        using (var s = new Session(dir))
        {
            Assert.Contains("qualityText: Very Low", s.Run("click PlayAsGuest", "load SpEmpire", "key Tab", "click Settings", "show"));
            Assert.Contains("QualityLevel: Very Low", s.Run("load Main", "click OpenMenuSettings", "show"));
        }
    }
}
