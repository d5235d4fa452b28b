/*
 * Runs single-player sign-up, sign-in, password recovery, progress upload and leaderboard fetching
 * as a singleton that survives scene loads and is reached through instance. Each public entry
 * point starts a coroutine that posts a WWWForm, waits for the reply, then updates MyAccount,
 * PlayerPrefs and the login or lobby interfaces. Progress lives in two places: PlayerPrefs keys,
 * read in Awake and written by PushProgress and _PushProgress, and server totals fetched during
 * login, which are merged mostly by keeping the larger value. Experience is stored per level and
 * rebuilt from a cumulative total by subtracting baseExp times each level in turn. The
 * isGoingSpStats, isGoingSpLeaderboard and isSubmittingScore flags must be set before a login
 * finishes, because its last step reads them to choose what to show next.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;
public class AuthenticationSP : MonoBehaviour
{
    public List<string> possiblePlayerNames;
    /// <summary>
    /// _Login reads this after the keep-or-reset panel closes following a fresh registration. When
    /// true, the locally stored level, experience, kills and deaths are copied into the account and
    /// pushed.
    /// </summary>
    [HideInInspector]
    public bool keepStats = false;

    /// <summary>
    /// Awake sets this to the most recently awakened instance. Other classes, and this class's own
    /// methods, reach the account through it.
    /// </summary>
    public static AuthenticationSP instance;

    /// <summary>
    /// Base address for the position, best and worst ranking requests. The endpoint file name is
    /// appended directly, so the value must end with a slash.
    /// </summary>
    public string NameServer = "http://auth.game-backend.example/api/";
    /// <summary>
    /// _Register sets this just before it starts _Login, and _Login clears it near its end. While
    /// it is true, login skips the experience merge and may offer the keep-or-reset choice.
    /// </summary>
    bool justRegistered = false;
    public AccountSP MyAccount;

    /// <summary>
    /// These three flags are read once, at the end of a successful _Login, to pick the follow-up
    /// screen. _Login clears isGoingSpStats and isSubmittingScore, and ShowSpLeaderboard clears
    /// isGoingSpLeaderboard.
    /// </summary>
    public bool isGoingSpStats;

    public bool isGoingSpLeaderboard;

    /// <summary>
    /// While this is set, _Login also leaves out the "Gathering User Data" feedback text.
    /// </summary>
    public bool isSubmittingScore;

    void Awake()
    {
        // The last Awake wins. DontDestroyOnLoad keeps this object, and with it MyAccount, across
        // scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);

        // PlayerPrefs.GetInt returns 0 for keys never written, so a first run starts all six
        // counters at zero. Any exception thrown while copying is swallowed, and the fields after
        // the failing line keep their previous values.
        try
        {
            MyAccount.KillZombieSp = PlayerPrefs.GetInt("KillZombie");
            MyAccount.KillSoldierSp = PlayerPrefs.GetInt("KillSoldier");
            MyAccount.TotalDeathSp = PlayerPrefs.GetInt("Deaths");
            MyAccount.gamesLost = PlayerPrefs.GetInt("GamesLost");
            MyAccount.gamesWon = PlayerPrefs.GetInt("GamesWon");
            MyAccount.gamesPlayed = PlayerPrefs.GetInt("GamesPlayed");
        }
        catch
        {

        }
    }


    void Start()
    {


    }

    /// <summary>
    /// These wrappers return at once. Each coroutine runs on this MonoBehaviour and reports through
    /// LoginInterfaceSP.instance.Feedback or the lobby, so callers get no result.
    /// </summary>
    public void Register(string username, string password, string confirmPassword)
    {
        StartCoroutine(_Register(username, password, confirmPassword));
    }
    public void Login(string username, string password)
    {
        StartCoroutine(_Login(username, password));
    }
    public void Recover(string username)
    {
        StartCoroutine(_Recover(username));
    }

    /// <summary>
    /// Signed-in accounts upload through _PushProgress. Guests keep their progress only in
    /// PlayerPrefs.
    /// </summary>
    public void PushProgress()
    {
        if (!MyAccount.IsGuest)
        {
            StartCoroutine(_PushProgress());
        }
        else
        {
            PlayerPrefs.SetInt("Level", MyAccount.level);
            PlayerPrefs.SetInt("Experience", (int)MyAccount.experience);
            PlayerPrefs.SetInt("Kills", MyAccount.kills);
            PlayerPrefs.SetInt("Deaths", MyAccount.deaths);

            // The Old* keys are set equal to the current counters, in the same way _PushProgress
            // records the values it sends.
            PlayerPrefs.SetInt("OldKills", MyAccount.kills);
            PlayerPrefs.SetInt("OldDeaths", MyAccount.deaths);
            PlayerPrefs.SetInt("OldGamesPlayed", MyAccount.gamesPlayed);
            PlayerPrefs.SetInt("OldGamesWon", MyAccount.gamesWon);
            PlayerPrefs.SetInt("OldGamesLost", MyAccount.gamesLost);
            PlayerPrefs.SetInt("GamesLost", MyAccount.gamesLost);
            PlayerPrefs.SetInt("GamesWon", MyAccount.gamesWon);
            PlayerPrefs.SetInt("GamesPlayed", MyAccount.gamesPlayed);
        }
    }

    /// <summary>
    /// Posts the player's single-player stats, then shows the single-player leaderboard.
    /// </summary>
    public IEnumerator ShowSpLeaderboard()
    {
        LoginInterfaceSP.instance.profileSingleplayerPanel.SetActive(false);

        // Posts the account email with KillSoldierSp and TotalDeathSp. The reply is only logged,
        // and a failed request still goes on to the leaderboard.
        WWWForm form5 = new WWWForm();
        form5.AddField("email", AuthenticationSP.instance.MyAccount.username);
        form5.AddField("KillSoldier", AuthenticationSP.instance.MyAccount.KillSoldierSp);
        form5.AddField("TotalDeath", AuthenticationSP.instance.MyAccount.TotalDeathSp);

        WWW www5 = new WWW("http://www.game-portal.example/database/allgames/SetSpStats.php", form5);
        yield return www5;
        Debug.Log(www5.text);

        // GetLeaderboard starts its own coroutine without waiting for it. The flag below is
        // therefore cleared as soon as the fetch begins, not when the board is shown.
        GetLeaderboard("Sp");
        isGoingSpLeaderboard = false;
    }

    public void GetLeaderboard(string type)
    {
        StartCoroutine(_GetLeaderboard(type));
    }
    /// <summary>
    /// Waits for a full _PushProgress run before requesting the board named by type, then parses
    /// the reply with one of four layouts. An unknown type, a request error or the not-found reply
    /// feeds nothing.
    /// </summary>
    IEnumerator _GetLeaderboard(string type)
    {

        yield return StartCoroutine(_PushProgress());
        WWWForm form = new WWWForm();
        form.AddField("leaderboardID", type);
        WWW www = new WWW("http://www.game-portal.example/database/allgames/GetLeaderboard.php", form);
        yield return www;
        Debug.Log(www.text);
        if (string.IsNullOrEmpty(www.error) && www.text != "Error: The leaderboard ID you specified does not exist.")
        {
            List<AccountSP> result = new List<AccountSP>();
            // The loop stops at Length - 1, so the piece after the last space is never read. For a
            // reply ending in a space, that piece is empty.
            string[] entries = www.text.Split(" ".ToCharArray());

            if (type == "KDR")
            {
                for (int i = 0; i < (entries.Length - 1); i++)
                {
                    // Only entries with exactly five ';'-separated fields are used. Field 0 is an
                    // email, cut at its first '@' for display.
                    if (entries[i].Split(";".ToCharArray()).Length == 5)
                    {
                        AccountSP _account = new AccountSP();

                        _account.username = entries[i].Split(";".ToCharArray())[0].Split("@".ToCharArray())[0];
                        // int.Parse throws on a non-numeric field, which ends this coroutine
                        // before anything is fed.
                        _account.kills = int.Parse(entries[i].Split(";".ToCharArray())[1]);
                        _account.deaths = int.Parse(entries[i].Split(";".ToCharArray())[2]);
                        // Field 3 minus one baseExp is split into a level and an in-level
                        // remainder. Starting at level 0, the first pass subtracts nothing and
                        // reaches level 1. With baseExp 100 and field 3 at 450: 350, then 250 at
                        // level 2, then 50 at level 3, and 300 > 50 stops, giving level 3 with 50
                        // left. A negative start leaves level 0.
                        _account.experience = int.Parse(entries[i].Split(";".ToCharArray())[3]) - GameResourcesSP.instance.baseExp;
                        _account.level = 0;
                        while ((GameResourcesSP.instance.baseExp * _account.level) <= _account.experience)
                        {
                            _account.experience -= GameResourcesSP.instance.baseExp * _account.level;
                            _account.level++;
                        }
                        // The rank is the entry's index in the split reply plus one, so a skipped
                        // malformed entry still uses up a position.
                        _account.PositionInRanking = i + 1;
                        result.Add(_account);
                    }
                }
                LobbyInterfaceSP.instance.FeedRanking(result.ToArray());
            }
            else if (type == "WLR")
            {
                for (int i = 0; i < (entries.Length - 1); i++)
                {
                    if (entries[i].Split(";".ToCharArray()).Length == 5)
                    {
                        AccountSP _account = new AccountSP();

                        _account.username = entries[i].Split(";".ToCharArray())[0].Split("@".ToCharArray())[0];
                        // WLR fields are 1 for games played, 2 for games won and 3 for experience.
                        // Experience is taken whole, without the baseExp offset used for KDR.
                        _account.gamesPlayed = int.Parse(entries[i].Split(";".ToCharArray())[1]);
                        _account.gamesWon = int.Parse(entries[i].Split(";".ToCharArray())[2]);
                        _account.experience = int.Parse(entries[i].Split(";".ToCharArray())[3]);
                        _account.level = 0;
                        while ((GameResourcesSP.instance.baseExp * _account.level) <= _account.experience)
                        {
                            _account.experience -= GameResourcesSP.instance.baseExp * _account.level;
                            _account.level++;
                        }
                        _account.PositionInRanking = i + 1;
                        result.Add(_account);
                    }
                }
                LobbyInterfaceSP.instance.FeedRanking(result.ToArray());
            }
            else if (type == "Sp")
            {
                for (int i = 0; i < (entries.Length - 1); i++)
                {
                    if (entries[i].Split(";".ToCharArray()).Length == 5)
                    {
                        AccountSP _account = new AccountSP();

                        _account.username = entries[i].Split(";".ToCharArray())[0].Split("@".ToCharArray())[0];
                        // Sp boards read only fields 2 and 3, as soldier kills and total deaths.
                        // Experience is not read from the entry, so the level loop runs on the new
                        // AccountSP's starting experience.
                        _account.KillSoldierSp = int.Parse(entries[i].Split(";".ToCharArray())[2]);
                        _account.TotalDeathSp = int.Parse(entries[i].Split(";".ToCharArray())[3]);
                        _account.level = 0;
                        while ((GameResourcesSP.instance.baseExp * _account.level) <= _account.experience)
                        {
                            _account.experience -= GameResourcesSP.instance.baseExp * _account.level;
                            _account.level++;
                        }
                        _account.PositionInRanking = i + 1;
                        result.Add(_account);
                    }
                }
                LeaderboardSp.instance.Feed(result.ToArray());
            } else if (type == "Sp1")
            {
                // Sp1 entries are parsed exactly as Sp entries and fed to the same LeaderboardSp.
                for (int i = 0; i < (entries.Length - 1); i++)
                {
                    if (entries[i].Split(";".ToCharArray()).Length == 5)
                    {
                        AccountSP _account = new AccountSP();

                        _account.username = entries[i].Split(";".ToCharArray())[0].Split("@".ToCharArray())[0];
                        _account.KillSoldierSp = int.Parse(entries[i].Split(";".ToCharArray())[2]);
                        _account.TotalDeathSp = int.Parse(entries[i].Split(";".ToCharArray())[3]);
                        _account.level = 0;
                        while ((GameResourcesSP.instance.baseExp * _account.level) <= _account.experience)
                        {
                            _account.experience -= GameResourcesSP.instance.baseExp * _account.level;
                            _account.level++;
                        }
                        _account.PositionInRanking = i + 1;
                        result.Add(_account);
                    }
                }
                LeaderboardSp.instance.Feed(result.ToArray());
            }
            else if (type == "Sp2")
            {
                // Sp2 entries are parsed exactly as Sp entries and fed to the same LeaderboardSp.
                for (int i = 0; i < (entries.Length - 1); i++)
                {
                    if (entries[i].Split(";".ToCharArray()).Length == 5)
                    {
                        AccountSP _account = new AccountSP();

                        _account.username = entries[i].Split(";".ToCharArray())[0].Split("@".ToCharArray())[0];
                        _account.KillSoldierSp = int.Parse(entries[i].Split(";".ToCharArray())[2]);
                        _account.TotalDeathSp = int.Parse(entries[i].Split(";".ToCharArray())[3]);
                        _account.level = 0;
                        while ((GameResourcesSP.instance.baseExp * _account.level) <= _account.experience)
                        {
                            _account.experience -= GameResourcesSP.instance.baseExp * _account.level;
                            _account.level++;
                        }
                        _account.PositionInRanking = i + 1;
                        result.Add(_account);
                    }
                }
                LeaderboardSp.instance.Feed(result.ToArray());
            }
        }
    }
    public void GetBestPlayers()
    {
        StartCoroutine(_GetBestPlayers());
    }
    public void GetWorstPlayers()
    {
        StartCoroutine(_GetWorstPlayers());
    }

    public static bool IsValidEmail(string email)
    {
        string express = "^[^@\\s]+@[^@\\s]+\\.[^@\\s]+$";
        return Regex.IsMatch(email, express);
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: email, password, confirmation, then
    /// equality. The email is sent in both the email and username fields.
    /// </summary>
    IEnumerator _Register(string username, string password, string confirmPassword)
    {

        if (string.IsNullOrEmpty(username) || !IsValidEmail(username))
        {
            LoginInterfaceSP.instance.Feedback.color = Color.red;
            LoginInterfaceSP.instance.Feedback.text = "Invalid email.\nPlease enter a valid email.";
            yield break;
        }

        if (string.IsNullOrEmpty(password))
        {
            LoginInterfaceSP.instance.Feedback.color = Color.red;
            LoginInterfaceSP.instance.Feedback.text = "Invalid Password.";
            yield break;
        }

        if (string.IsNullOrEmpty(confirmPassword))
        {
            LoginInterfaceSP.instance.Feedback.color = Color.red;
            LoginInterfaceSP.instance.Feedback.text = "Invalid Password Confirmation.";
            yield break;
        }

        if(password == confirmPassword)
        {
            WWWForm form = new WWWForm();
            form.AddField("email", username);
            form.AddField("username", username);
            form.AddField("password", password);

            WWW www = new WWW("https://www.game-portal.example/database/allgames/Register.php", form);
            yield return www;
            Debug.Log(www.text);
            if (!string.IsNullOrEmpty(www.error))
            {
                LoginInterfaceSP.instance.Feedback.color = Color.red;
                LoginInterfaceSP.instance.Feedback.text = "Error:\n" + www.error;
                yield break;
            }

            string result = www.text;

            // Any reply containing "Success" counts as created. Every other non-error reply is
            // reported as an existing account.
            if (result.Contains("Success"))
            {
                LoginInterfaceSP.instance.Feedback.color = Color.cyan;
                LoginInterfaceSP.instance.Feedback.text = "Account created!\nLogging in automatically...";
                // After a one-second wait, justRegistered is set before _Login starts. _Login is
                // started without waiting, so this coroutine ends while login runs.
                yield return new WaitForSeconds(1);
                justRegistered = true;

                StartCoroutine(_Login(username, password));
            }
            else
            {
                LoginInterfaceSP.instance.Feedback.color = Color.red;
                LoginInterfaceSP.instance.Feedback.text = "That account already exists.";
            }
        }
        else
        {
            LoginInterfaceSP.instance.Feedback.color = Color.red;
            LoginInterfaceSP.instance.Feedback.text = "Passwords doesn't match!";
        }
    }

    /// <summary>
    /// Signs in, then merges server and local progress, stores credentials and routes to the next
    /// screen. A request error stops it and shows the error. A reply without both validity phrases
    /// shows "Incorrect Credentials".
    /// </summary>
    IEnumerator _Login(string username, string password)
    {
        LoginInterfaceSP.instance.Feedback.color = Color.white;
        LoginInterfaceSP.instance.Feedback.text = "Authenticating...";

        if (string.IsNullOrEmpty(username))
        {
            LoginInterfaceSP.instance.Feedback.color = Color.red;
            LoginInterfaceSP.instance.Feedback.text = "Invalid Username.";
        }
        else if (string.IsNullOrEmpty(password))
        {
            LoginInterfaceSP.instance.Feedback.color = Color.red;
            LoginInterfaceSP.instance.Feedback.text = "Invalid Password";
        }
        else
        {
            // Signing in as a different user than last time resets eight local progress keys
            // before the request: Level becomes 1 and the rest 0. GamesLost, GamesWon and
            // GamesPlayed are left as they are. This runs only when an earlier login saved a
            // "username" key.
            if (PlayerPrefs.HasKey("username") && PlayerPrefs.GetString("LastLoggedInName") != username)
            {
                PlayerPrefs.SetInt("Level", 1);
                PlayerPrefs.SetInt("Experience", 0);
                PlayerPrefs.SetInt("Kills", 0);
                PlayerPrefs.SetInt("Deaths", 0);
                PlayerPrefs.SetInt("OldKills", 0);
                PlayerPrefs.SetInt("OldDeaths", 0);
                PlayerPrefs.SetInt("OldGamesPlayed", 0);
                PlayerPrefs.SetInt("OldGamesWon", 0);
            }

            WWWForm form = new WWWForm();
            form.AddField("email", username);
            form.AddField("password", password);

            WWW www = new WWW("https://www.game-portal.example/database/allgames/Login.php", form);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                LoginInterfaceSP.instance.Feedback.color = Color.red;
                LoginInterfaceSP.instance.Feedback.text = "Error:\n" + www.error;
                yield break;
            }

            string result = www.text;

            if (result.Contains("Username is valid;Password is valid;"))
            {
                LoginInterfaceSP.instance.Feedback.color = Color.white;
                LoginInterfaceSP.instance.Feedback.text = "Success!";

                // After success, a second reset also replaces MyAccount with a new AccountSP. It
                // runs only when the previous name is non-empty and differs both from the
                // remembered name and from this one.
                if (PlayerPrefs.GetString("RememberedUsername") != username && PlayerPrefs.HasKey("LastLoggedInName") && !string.IsNullOrEmpty(PlayerPrefs.GetString("LastLoggedInName")) && PlayerPrefs.GetString("LastLoggedInName") != username)
                {
                    MyAccount = new AccountSP();
                    PlayerPrefs.SetInt("Level", 1);
                    PlayerPrefs.SetInt("Experience", 0);
                    PlayerPrefs.SetInt("Kills", 0);
                    PlayerPrefs.SetInt("Deaths", 0);
                    PlayerPrefs.SetInt("OldKills", 0);
                    PlayerPrefs.SetInt("OldDeaths", 0);
                    PlayerPrefs.SetInt("OldGamesPlayed", 0);
                    PlayerPrefs.SetInt("OldGamesWon", 0);
                }

                yield return new WaitForSeconds(.2f);
                if (!isSubmittingScore)
                {
                    LoginInterfaceSP.instance.Feedback.text = "Gathering User Data";
                }
                MyAccount.username = username;
                // Posts all-zero counters for this email and hands the reply text, with MyAccount,
                // to AccountUtilitySP.ParseAccountData before the merges below.
                WWWForm form1 = new WWWForm();
                form1.AddField("email", username);
                form1.AddField("gamesPlayed", 0);
                form1.AddField("gamesWon", 0);
                form1.AddField("timesDestroyed", 0);
                form1.AddField("shotsFired", 0);
                form1.AddField("bombsDropped", 0);
                form1.AddField("planesDestroyed", 0);
                form1.AddField("carriersDestroyed", 0);
                form1.AddField("bombsHit", 0);

                WWW www1 = new WWW("http://www.game-portal.example/database/allgames/PostStatistics.php", form1);
                yield return www1;

                AccountUtilitySP.ParseAccountData(MyAccount, www1.text);
                PlayerPrefs.SetString("username", MyAccount.username);
                // GuestName keeps the part of the email before the first '@'.
                PlayerPrefs.SetString("GuestName", username.Split("@".ToCharArray())[0]); 
                PlayerPrefs.SetString("password", password);

                WWWForm form3 = new WWWForm();
                form3.AddField("email", MyAccount.username);
                WWW www3 = new WWW("http://www.game-portal.example/database/allgames/GetExp.php", form3);

                yield return www3;
                // The server experience is field 1 of the ';'-separated reply.
                string[] dt = www3.text.Split(';');
                // An error or a short reply reads as no experience on the server, so the local
                // progress stands.
                int exp;
                int.TryParse(dt.Length > 1 ? dt[1] : null, out exp);
                // Local progress is flattened to a cumulative total and compared with the server
                // total, and the larger one is split back into a level and a remainder starting at
                // level 1. With baseExp 100, level 3 and 50 experience, the local total is 100 +
                // 200 + 50 = 350. If the server holds 400: 400 becomes 300 at level 2, then 100 at
                // level 3, and 300 > 100 stops, giving level 3 with 100.
                if (!justRegistered)
                {
                    float curExp = 0;
                    for (int i = 1; i < MyAccount.level; i++)
                    {
                        curExp += (GameResourcesSP.instance.baseExp * i);
                    }
                    curExp = curExp + AuthenticationSP.instance.MyAccount.experience;

                    int level = 1;
                    float remainingExp = 0;
                    if (exp > curExp)
                    {
                        remainingExp = exp;
                        while ((GameResourcesSP.instance.baseExp * level) <= remainingExp)
                        {
                            remainingExp -= GameResourcesSP.instance.baseExp * level;
                            level++;
                        }

                        MyAccount.level = level;
                        MyAccount.experience = remainingExp;
                    }
                    else
                    {
                        // A tie keeps the local total. It is re-split the same way, so a local 350
                        // comes back as level 3 with 50.
                        remainingExp = curExp;
                        while ((GameResourcesSP.instance.baseExp * level) <= remainingExp)
                        {
                            remainingExp -= GameResourcesSP.instance.baseExp * level;
                            level++;
                        }

                        MyAccount.level = level;
                        MyAccount.experience = remainingExp;
                    }
                }
                else
                {
                    // A new registration starts at level 1 without any merge.
                    MyAccount.level = 1;
                }

                // Posts only the email. Fields 2, 3 and 4 of the reply are read as soldier kills,
                // deaths and games lost.
                WWWForm form2 = new WWWForm();
                form2.AddField("email", MyAccount.username);

                WWW www2 = new WWW("http://www.game-portal.example/database/allgames/SetSpStats.php", form2);
                yield return www2;
                string[] dta = www2.text.Split(';');
                // An error or a short reply reads as zeros, so nothing is merged.
                int killsoldiers, deaths, gameslost;
                int.TryParse(dta.Length > 4 ? dta[2] : null, out killsoldiers);
                int.TryParse(dta.Length > 4 ? dta[3] : null, out deaths);
                int.TryParse(dta.Length > 4 ? dta[4] : null, out gameslost);

                // Each server count replaces the account field only when it is larger than the
                // PlayerPrefs value under the key Awake reads for that field. Each int.Parse
                // repeats a TryParse that already succeeded on the same text.
                if (killsoldiers > PlayerPrefs.GetInt("KillSoldier"))
                {
                    MyAccount.KillSoldierSp = int.Parse(dta[2]);
                }
                if (deaths > PlayerPrefs.GetInt("Deaths"))
                {
                    MyAccount.TotalDeathSp = int.Parse(dta[3]);
                }
                if (gameslost > PlayerPrefs.GetInt("GamesLost"))
                {
                    MyAccount.gamesLost = int.Parse(dta[4]);
                }

                yield return new WaitForSeconds(.2f);
                if (justRegistered)
                {
                    // All four keys read 0 only when nothing was stored. Both resets earlier in
                    // this method write Level as 1, so after either one this test fails and the
                    // panel branch runs.
                    if (PlayerPrefs.GetInt("Level") == 0 && PlayerPrefs.GetInt("Experience") == 0 && PlayerPrefs.GetInt("Kills") == 0 && PlayerPrefs.GetInt("Deaths") == 0)
                    {
                        MyAccount.level = 1;
                        PlayerPrefs.SetInt("Level", MyAccount.level);
                        
                    }                 
                    else
                    {
                        LoginInterfaceSP.instance.SetScreen(3);
                        LoginInterfaceSP.instance.Feedback.text = string.Empty;

                        // Waits frame by frame while keepOrResetStatsPanel is active in the
                        // hierarchy. If the panel is not active after SetScreen(3), the loop exits
                        // at once.
                        while (LoginInterfaceSP.instance.keepOrResetStatsPanel.activeInHierarchy)
                        {
                            yield return new WaitForEndOfFrame();
                        }

                        // keepStats is read only after the panel closes, so it must be set before
                        // the panel is hidden. OldExp holds the in-level remainder written by the
                        // last _PushProgress.
                        if (keepStats)
                        {
                            MyAccount.level = PlayerPrefs.GetInt("Level");
                            MyAccount.experience = PlayerPrefs.GetInt("OldExp");
                            MyAccount.kills = PlayerPrefs.GetInt("Kills");
                            MyAccount.deaths = PlayerPrefs.GetInt("Deaths");
                            PushProgress();
                        }
                    }

                    justRegistered = false;
                }

                // These names are saved only on success. They drive the user-switch resets at the
                // next login.
                PlayerPrefs.SetString("RememberedUsername", username);
                PlayerPrefs.SetString("LastLoggedInName", username);
                PlayerPrefs.SetString("RememberedPassword", password);

                // Routes by scene and flags in order. On the LOGIN scene with no flag set, it
                // shows the welcome window. Otherwise the first set flag wins, and with no flag
                // set outside that scene, it goes to the lobby.
                if (Application.loadedLevelName == "LOGIN" && !isGoingSpStats && !isGoingSpLeaderboard && !isSubmittingScore)
                {
                    WelcomeWindowBehaviourSP.instance.SetUserInfo(MyAccount.username.Split("@".ToCharArray())[0], MyAccount.experience, MyAccount.level);
                }
                else if (isGoingSpStats)
                {
                    LoginInterfaceSP.instance.profileSingleplayerPanel.SetActive(true);
                    isGoingSpStats = false;
                }
                else if (isGoingSpLeaderboard)
                {
                    // Waits for ShowSpLeaderboard, which hides the profile panel, uploads SP stats
                    // and clears isGoingSpLeaderboard.
                    yield return StartCoroutine(ShowSpLeaderboard());
                }
                else if (isSubmittingScore)
                {

                    // The merged SP counters are posted. The reply is not checked before the login
                    // UI is hidden and the profile panel shown.
                    WWWForm form7 = new WWWForm();
                    form7.AddField("email", AuthenticationSP.instance.MyAccount.username);
                    form7.AddField("KillSoldier", AuthenticationSP.instance.MyAccount.KillSoldierSp);
                    form7.AddField("TotalDeath", AuthenticationSP.instance.MyAccount.TotalDeathSp);

                    WWW www7 = new WWW("http://www.game-portal.example/database/allgames/SetSpStats.php", form7);
                    yield return www7;

                    LoginInterfaceSP.instance.gameObject.SetActive(false);
                    LoginInterfaceSP.instance.profileSingleplayerPanel.SetActive(true);
                    isSubmittingScore = false;
                }
                else
                {
                    // PromptLogin is set to 1 after the first pass through this branch. When it is
                    // 1, the login UI is hidden and the Find screen is picked. The guest check
                    // then calls SetScreen once more with BestPlayersGuest or BestPlayers.
                    if (PlayerPrefs.GetInt("PromptLogin") == 1)
                    {
                        LoginInterfaceSP.instance.gameObject.SetActive(false);
                        LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.Find);

                    }
                    else
                    {
                        LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.BestPlayers);
                    }
                    PlayerPrefs.SetInt("PromptLogin", 1);
                    if(AuthenticationSP.instance.MyAccount.IsGuest)
                    {
                        LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.BestPlayersGuest);
                    }
                    else
                    {
                        LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.BestPlayers);
                    }
                }
               
            }
            else
            {
                LoginInterfaceSP.instance.Feedback.color = Color.red;
                LoginInterfaceSP.instance.Feedback.text = "Incorrect Credentials";
            }
        }
    }

    /// <summary>
    /// Reports success for any reply without a request error. The reply text is not inspected.
    /// </summary>
    IEnumerator _Recover(string username)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", username);

        WWW www = new WWW("http://www.game-portal.example/database/allgames/Recover.php", form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            LoginInterfaceSP.instance.Feedback.color = Color.red;
            LoginInterfaceSP.instance.Feedback.text = "Error:\n" + www.error;
        }
        else
        {
            LoginInterfaceSP.instance.Feedback.color = Color.green;
            LoginInterfaceSP.instance.Feedback.text = "We have sent you a recovery email please check your inbox/spam folders.";
        }
    }
    /// <summary>
    /// Uploads in three requests: an all-zero counter post whose reply goes to ParseAccountData, a
    /// post of the account's counters, and the cumulative experience. The last two are started
    /// together and both awaited. Local keys are written only after both finish.
    /// </summary>
    IEnumerator _PushProgress()
    {
        WWWForm form = new WWWForm();
        form.AddField("email", MyAccount.username);
        form.AddField("gamesPlayed", 0);
        form.AddField("gamesWon", 0);
        form.AddField("timesDestroyed", 0);
        form.AddField("shotsFired", 0);
        form.AddField("bombsDropped", 0);
        form.AddField("planesDestroyed", 0);
        form.AddField("carriersDestroyed", 0);
        form.AddField("bombsHit", 0);

        WWW www = new WWW("http://www.game-portal.example/database/allgames/PostStatistics.php", form);
        yield return www;

        // The counters sent below are read after this call, so they carry whatever it left in
        // MyAccount.
        AccountUtilitySP.ParseAccountData(MyAccount, www.text);

        WWWForm form2 = new WWWForm();
        form2.AddField("email", MyAccount.username);
        form2.AddField("gamesPlayed", MyAccount.gamesPlayed);
        // Each Old* key records the value just placed in the form, that is, what was sent rather
        // than what the server accepted.
        PlayerPrefs.SetInt("OldGamesPlayed", MyAccount.gamesPlayed);
        form2.AddField("gamesWon", MyAccount.gamesWon);
        PlayerPrefs.SetInt("OldGamesWon", MyAccount.gamesWon);
        // Deaths are sent as timesDestroyed and kills as planesDestroyed. The other counters are
        // sent as 0.
        form2.AddField("timesDestroyed", MyAccount.deaths);
        PlayerPrefs.SetInt("OldDeaths", MyAccount.deaths);
        form2.AddField("shotsFired", 0);
        form2.AddField("bombsDropped", 0);
        form2.AddField("planesDestroyed", MyAccount.kills);
        PlayerPrefs.SetInt("OldKills", MyAccount.kills);
        form2.AddField("carriersDestroyed", 0);
        form2.AddField("bombsHit", 0);
        WWW www2= new WWW("http://www.game-portal.example/database/allgames/PostStatistics.php", form2);


        WWWForm form3 = new WWWForm();
        form3.AddField("email", MyAccount.username);
        // Cumulative experience adds baseExp times each completed level, plus the current
        // remainder. Level 3 with 50 experience and baseExp 100 sends 350. At level 1 only the
        // remainder is sent.
        float curExp = 0;
        for (int i = 1; i < MyAccount.level; i++)
        {
            curExp += (GameResourcesSP.instance.baseExp * i);
        }

        curExp = curExp + AuthenticationSP.instance.MyAccount.experience;
        form3.AddField("experience", curExp.ToString());
        // OldExp keeps only the in-level remainder, truncated to an int. _Login reads it back as
        // experience when stats are kept after registering.
        PlayerPrefs.SetInt("OldExp", (int)AuthenticationSP.instance.MyAccount.experience);
        WWW www3 = new WWW("http://www.game-portal.example/database/allgames/IncrementExperiencePoints.php", form3);

        // www2 was started earlier without waiting, so awaiting www3 and then www2 lets both
        // requests run at the same time.
        yield return www3;
        yield return www2;

        PlayerPrefs.SetInt("Level", MyAccount.level);
        PlayerPrefs.SetInt("Experience", (int)MyAccount.experience);
        PlayerPrefs.SetInt("Kills", MyAccount.kills);
        PlayerPrefs.SetInt("Deaths", MyAccount.deaths);
    }
    /// <summary>
    /// Guests are skipped. A request error leaves PositionInRanking unchanged. A non-numeric reply
    /// makes int.Parse throw, which ends the coroutine.
    /// </summary>
    public IEnumerator _GetPositionInRanking()
    {

        if (!MyAccount.IsGuest)
        {
            WWWForm form = new WWWForm();
            form.AddField("username", MyAccount.username);
            WWW www = new WWW(NameServer + "getposition.php", form);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
                yield break;

            MyAccount.PositionInRanking = int.Parse(www.text);
        }
    }

    /// <summary>
    /// The reply is '|'-separated, and the piece after the last '|' is skipped. Each other piece
    /// goes to AccountUtilitySP.ParseRankingData, and the list is fed to the lobby ranking. A
    /// request error feeds nothing.
    /// </summary>
    public IEnumerator _GetBestPlayers()
    {
        WWW www = new WWW(NameServer + "getbest.php");
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
            yield break;

        string[] result = www.text.Split("|".ToCharArray());
        List<AccountSP> _toFeed = new List<AccountSP>();
        for (int i = 0; i < result.Length - 1; i++)
        {
            AccountSP _account = new AccountSP();
            AccountUtilitySP.ParseRankingData(_account, result[i]);
            _toFeed.Add(_account);
        }
        LobbyInterfaceSP.instance.FeedRanking(_toFeed.ToArray());
    }
    /// <summary>
    /// Parses exactly as _GetBestPlayers does, but against the worst-players endpoint.
    /// </summary>
    public IEnumerator _GetWorstPlayers()
    {
        WWW www = new WWW(NameServer + "getworst.php");
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
            yield break;

        string[] result = www.text.Split("|".ToCharArray());
        List<AccountSP> _toFeed = new List<AccountSP>();
        for (int i = 0; i < result.Length - 1; i++)
        {
            AccountSP _account = new AccountSP();
            AccountUtilitySP.ParseRankingData(_account, result[i]);
            _toFeed.Add(_account);
        }
        LobbyInterfaceSP.instance.FeedRanking(_toFeed.ToArray());
    }
}
