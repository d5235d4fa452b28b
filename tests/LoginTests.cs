/*
 * Exercises the login menu end to end: guest play, registration, login, recovery, the leaderboard,
 * score submission, saved games, log out and exit. Register fills the three registration fields,
 * submits them and waits 2 seconds for the server's answer. Post seeds the game-portal server
 * directly with name and value pairs, so a case can set up accounts and statistics before the menu
 * reads them. Setting WWW_HOST to an unreachable local port makes the following requests fail,
 * which is how the error paths are reached.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LoginTests
{
    static void Register(Session s, string email, string password, string confirm)
    {
        s.Run("click ShowRegister", "type RegisterUsername " + email, "type RegisterPassword " + password,
            "type RegisterPasswordConfirm " + confirm, "click Register/Register", "wait 2");
    }

    static WWW Post(string endpoint, params string[] fields)
    {
        var form = new WWWForm();
        // The fields must come in name and value pairs; an odd count reads past the end of the
        // array.
        for (int i = 0; i < fields.Length; i += 2) form.AddField(fields[i], fields[i + 1]);
        return new WWW("http://www.game-portal.example/database/allgames/" + endpoint, form);
    }

    [Fact]
    public void GuestKeepsItsNameOnTheNextStart()
    {
        string dir;
        string name;
        using (var s = new Session())
        {
            dir = s.DataDir;
            Assert.Contains("Window/Username: ", s.Run("click PlayAsGuest", "show"));
            name = AuthenticationSP.instance.MyAccount.username;
            Assert.Contains("Level: Level: 1", s.Show());
        }
        // The second session reuses the first one's data directory, so the guest name saved there
        // comes back.
        using (var s = new Session(dir))
        {
            Assert.Contains("Window/Username: " + name, s.Run("click PlayAsGuest", "show"));
        }
    }

    [Fact]
    public void RegisterChecksEachFieldThenLogsIn()
    {
        using (var s = new Session())
        {
            // The checks run in a fixed order: email format, password, confirmation, then whether
            // the two passwords match. Each failure shows its own message.
            Register(s, "not-an-email", "pw", "pw");
            Assert.Contains("Feedback: Invalid email.", s.Show());
            Register(s, "a@b.example", "", "pw");
            Assert.Contains("Feedback: Invalid Password.", s.Show());
            Register(s, "a@b.example", "pw", "");
            Assert.Contains("Feedback: Invalid Password Confirmation.", s.Show());
            Register(s, "a@b.example", "pw", "px");
            Assert.Contains("Feedback: Passwords doesn't match!", s.Show());
            Register(s, "a@b.example", "pw", "pw");
            // On success the shown username is the part of the email before the @. The full email
            // is stored as the last logged-in name.
            Assert.Contains("\nUsername: a\n", s.Show());
            Assert.False(AuthenticationSP.instance.MyAccount.IsGuest);
            Assert.Equal("a@b.example", PlayerPrefs.GetString("LastLoggedInName"));

            Register(s, "a@b.example", "pw", "pw");
            Assert.Contains("Feedback: That account already exists.", s.Show());
        }
    }

    [Fact]
    public void RegisterShowsAServerError()
    {
        using (var s = new Session())
        {
            Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:9");
            Register(s, "a@b.example", "pw", "pw");
            Assert.Contains("Feedback: Error:", s.Show());
        }
    }

    [Fact]
    public void LoginChecksItsFieldsAndMergesTheServersProgress()
    {
        using (var s = new Session())
        {
            Post("Register.php", "email", "p@b.example", "username", "p@b.example", "password", "pw");
            Post("PostStatistics.php", "email", "p@b.example", "gamesPlayed", "9", "gamesWon", "4", "timesDestroyed", "6", "planesDestroyed", "30");
            Post("IncrementExperiencePoints.php", "email", "p@b.example", "experience", "3500");
            Post("SetSpStats.php", "email", "p@b.example", "KillSoldier", "11", "TotalDeath", "2");

            // The login checks the username first, then the password, and a wrong password gives
            // Incorrect Credentials.
            Assert.Contains("Feedback: Invalid Username.", s.Run("click Main/Login", "show"));
            Assert.Contains("Feedback: Invalid Password", s.Run("type Username p@b.example", "click Main/Login", "show"));
            Assert.Contains("Feedback: Incorrect Credentials", s.Run("type Password nope", "click Main/Login", "show"));

            string shown = s.Run("type Password pw", "click Main/Login", "wait 2", "show");
            AccountSP account = AuthenticationSP.instance.MyAccount;
            // The server's planesDestroyed and timesDestroyed come back as kills and deaths. The
            // 3500 experience points come back as level 3 with 500 left over.
            Assert.Equal(30, account.kills);
            Assert.Equal(6, account.deaths);
            Assert.Equal(9, account.gamesPlayed);
            Assert.Equal(4, account.gamesWon);
            Assert.Equal(11, account.KillSoldierSp);
            Assert.Equal(3, account.level);
            Assert.Equal(500, account.experience);
            Assert.Contains("Window/Username: p", shown);
            Assert.Contains("Experience: Experience: 500", shown);
        }
        using (var s = new Session())
        {
            Post("Register.php", "email", "q@b.example", "username", "q@b.example", "password", "pw");
            s.Run("type Username q@b.example", "type Password pw", "click Main/Login");
            // The host becomes unreachable only after the login click, and the login name is still
            // stored. Opening the leaderboard with the server unreachable copies the account's 5
            // kills into the Kills pref.
            Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:9");
            s.Run("wait 2");
            Assert.Equal("q@b.example", PlayerPrefs.GetString("LastLoggedInName"));
            AuthenticationSP.instance.MyAccount.kills = 5;
            s.Run("click LeaderboardSp", "wait 1");
            Assert.Equal(5, PlayerPrefs.GetInt("Kills"));
        }
    }

    [Fact]
    public void RegisteringWithProgressOnTheDeviceAsksToKeepIt()
    {
        using (var s = new Session())
        {
            // Progress already saved on the device makes registration ask whether to keep it.
            // KeepStats carries level 3 and 12 kills into the account, while ResetStats starts
            // again at level 1.
            PlayerPrefs.SetInt("Level", 3);
            PlayerPrefs.SetInt("Kills", 12);
            Register(s, "k@b.example", "pw", "pw");
            Assert.Contains("Question: Keep the progress", s.Show());
            s.Run("click KeepStats", "wait 2");
            Assert.Equal(3, AuthenticationSP.instance.MyAccount.level);
            Assert.Equal(12, AuthenticationSP.instance.MyAccount.kills);
            Assert.Contains("\nUsername: k\n", s.Show());
        }
        using (var s = new Session())
        {
            PlayerPrefs.SetInt("Level", 3);
            Register(s, "r@b.example", "pw", "pw");
            s.Run("click ResetStats", "wait 2");
            Assert.Equal(1, AuthenticationSP.instance.MyAccount.level);
        }
    }

    [Fact]
    public void RecoverShowsTheMailSentOrTheConnectionError()
    {
        using (var s = new Session())
        {
            Post("Register.php", "email", "a@b.example", "username", "a@b.example", "password", "pw");
            // Recovery reports that the mail was sent for a known account, and shows Error once
            // the host is unreachable.
            string shown = s.Run("click Main/Recover", "type RecoverUsername a@b.example", "click DoRecover", "wait 0.1", "show");
            Assert.Contains("Feedback: We have sent you a recovery email", shown);
            Environment.SetEnvironmentVariable("WWW_HOST", "http://127.0.0.1:9");
            Assert.Contains("Feedback: Error:", s.Run("click DoRecover", "wait 0.1", "show"));
        }
    }

    [Fact]
    public void LeaderboardLeadsThroughTheLoginAndScoresAreSubmitted()
    {
        using (var s = new Session())
        {
            Post("Register.php", "email", "top@b.example", "username", "top@b.example", "password", "pw");
            Post("SetSpStats.php", "email", "top@b.example", "KillSoldier", "50", "TotalDeath", "1");
            Post("Register.php", "email", "me@b.example", "username", "me@b.example", "password", "pw");
            AuthenticationSP.instance.MyAccount.KillSoldierSp = 7;

            // A guest opening the leaderboard is sent to the login first. After logging in, rows
            // are listed by kills, so 50 comes before the player's own 7.
            Assert.Contains("Feedback: Login , Create New Account", s.Run("click LeaderboardSp", "show"));
            string rows = s.Run("type Username me@b.example", "type Password pw", "click Main/Login", "wait 2", "show");
            Assert.True(rows.IndexOf("Playername: top") < rows.IndexOf("Playername: me"));
            Assert.Contains("Kills: 50", rows);
            Assert.Contains("Kills: 7", rows);
        }
        using (var s = new Session())
        {
            Post("Register.php", "email", "top@b.example", "username", "top@b.example", "password", "pw");
            Post("SetSpStats.php", "email", "top@b.example", "KillSoldier", "50", "TotalDeath", "1");
            Register(s, "a@b.example", "pw", "pw");
            string rows = s.Run("click LeaderboardSp", "wait 1", "show");
            Assert.Contains("Playername: top", rows);
            Assert.True(rows.IndexOf("Playername: top") < rows.IndexOf("Playername: a\n"));
            Post("Register.php", "email", "late@b.example", "username", "late@b.example", "password", "pw");
            // Each click on the leaderboard fetches it again, so an account registered in between
            // appears.
            Assert.Contains("Playername: late", s.Run("click LeaderboardSp", "wait 1", "show"));
        }
        using (var s = new Session())
        {
            Post("Register.php", "email", "sub@b.example", "username", "sub@b.example", "password", "pw");
            AuthenticationSP.instance.MyAccount.KillSoldierSp = 5;
            AuthenticationSP.instance.MyAccount.TotalDeathSp = 2;
            // SubmitScores also leads through the login, then shows the profile with no error. The
            // server record read back afterwards holds the 5 kills and 2 deaths.
            string shown = s.Run("click SubmitScores", "type Username sub@b.example", "type Password pw", "click Main/Login", "wait 2", "show");
            Assert.Contains("Title: Your single-player profile", shown);
            Assert.DoesNotContain("Feedback:", shown);
            Assert.Contains("sub@b.example;0;5;2;0", Post("SetSpStats.php", "email", "sub@b.example").text);
        }
    }

    [Fact]
    public void SavesAreListedNewestFirstAndARowLoadsItsLevel()
    {
        using (var s = new Session())
        {
            // The second save written counts as the newer one, so its SpWave row is listed first.
            // Clicking the first row loads SpDesert in the SpWave mode.
            s.WriteSaves(new XmlSaveDataSP { levelName = "SpEmpire", spGameMode = "SpTime", enemyType = "Humans", loadout = new[] { 1 }, pos = new float[] { 0, 0, 0 }, waves = "{\"xsw\":[]}", missions = "{\"m_missions\":[]}" },
                new XmlSaveDataSP { levelName = "SpDesert", spGameMode = "SpWave", enemyType = "Zombies", loadout = new[] { 1 }, pos = new float[] { 0, 0, 0 }, waves = "{\"xsw\":[]}", missions = "{\"m_missions\":[]}" });
            string shown = s.Run("click LoadGame", "wait 0.1", "show");
            Assert.True(shown.IndexOf("mod: SpWave") < shown.IndexOf("mod: SpTime"));
            Assert.Contains("enemy: Against zombies", shown);
            s.Run("click SaveSlot(Clone)", "wait 0.1");
            Assert.Equal("SpWave", ConnectMenuSP.instance.gameMode);
            Assert.StartsWith("SpDesert", s.Show());
        }
    }

    [Fact]
    public void AnUnreadableSaveFileListsNothing()
    {
        using (var s = new Session())
        {
            // A save file that is not XML gives an empty list, with no rows.
            File.WriteAllText(Path.Combine(s.DataDir, "Saves.data"), "not xml");
            Assert.DoesNotContain("SaveSlot", s.Run("click LoadGame", "wait 0.1", "show"));
        }
    }

    [Fact]
    public void LogOutOpensAFreshLoginAndExitEndsThePlayer()
    {
        using (var s = new Session())
        {
            // Logging out clears the account's username and hides the window that showed it. Exit
            // then sets the host's quit flag.
            s.Run("click PlayAsGuest", "click LogOut", "wait 0.1");
            Assert.True(string.IsNullOrEmpty(AuthenticationSP.instance.MyAccount.username));
            Assert.DoesNotContain("Window/Username", s.Show());
            s.Run("click Exit");
            Assert.True(EngineHost.quitRequested);
        }
    }
}
