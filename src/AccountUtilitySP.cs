/*
 * Builds and updates AccountSP objects. GenerateGuest rebuilds a guest from PlayerPrefs, seeding
 * each missing key with a default, and installs the result as AuthenticationSP.instance.MyAccount.
 * ParseAccountData merges a semicolon-separated server record into an account, taking a server
 * counter only when it exceeds the stored "Old" value, then writes the account's counters back
 * under those keys. GenerateGuest reads the same keys, so both share one PlayerPrefs store.
 * ParseRankingData fills an account from one ranking row, and IsEnoughLevel is a level check.
 */
using UnityEngine;

public static class AccountUtilitySP
{
    public static void GenerateGuest()
    {
        AccountSP guestAccount = new AccountSP();
        guestAccount.IsGuest = true;

        string guestName;
        // The name is picked once and saved, so a guest keeps the same name across sessions.
        if (PlayerPrefs.HasKey("GuestName"))
        {
            guestName = PlayerPrefs.GetString("GuestName");
        }
        else
        {
            // The integer overload of Random.Range excludes its upper bound, giving an index from
            // 0 to Count-1; an empty name list would make this indexing throw.
            guestName = AuthenticationSP.instance.possiblePlayerNames[
                Random.Range(0, AuthenticationSP.instance.possiblePlayerNames.Count)];

            PlayerPrefs.SetString("GuestName", guestName);
        }

        guestAccount.username = guestName;

        if (PlayerPrefs.HasKey("Level"))
        {
            guestAccount.level = PlayerPrefs.GetInt("Level");
        }
        else
        {
            // On first run the level key is seeded with 1 and the account is set to match.
            PlayerPrefs.SetInt("Level", 1);
            guestAccount.level = 1;
        }

        if (PlayerPrefs.HasKey("Experience"))
        {
            // Experience is stored as an int and widened into the float field; a missing key
            // leaves the field at 0, matching the seeded value.
            guestAccount.experience = PlayerPrefs.GetInt("Experience");
        }
        else
        {
            PlayerPrefs.SetInt("Experience", 0);
        }

        // These "Old" keys hold the counters last written by ParseAccountData; a missing key is
        // seeded with 0 while the field keeps its default 0.
        if(PlayerPrefs.HasKey("OldKills"))
            guestAccount.kills = PlayerPrefs.GetInt("OldKills");
        else
            PlayerPrefs.SetInt("OldKills", 0);

        if (PlayerPrefs.HasKey("OldDeaths"))
            guestAccount.deaths = PlayerPrefs.GetInt("OldDeaths");
        else
            PlayerPrefs.SetInt("OldDeaths", 0);

        if (PlayerPrefs.HasKey("OldGamesPlayed"))
            guestAccount.gamesPlayed = PlayerPrefs.GetInt("OldGamesPlayed");
        else
            PlayerPrefs.SetInt("OldGamesPlayed", 0);

        if (PlayerPrefs.HasKey("OldGamesWon"))
            guestAccount.gamesWon = PlayerPrefs.GetInt("OldGamesWon");
        else
            PlayerPrefs.SetInt("OldGamesWon", 0);



        // Unlike the counters above, these two keys are not updated by ParseAccountData.
        if (PlayerPrefs.HasKey("KillSoldier"))
            guestAccount.KillSoldierSp = PlayerPrefs.GetInt("KillSoldier");
        else
            PlayerPrefs.SetInt("KillSoldier", 0);

        if (PlayerPrefs.HasKey("GamesLost"))
            guestAccount.gamesLost = PlayerPrefs.GetInt("GamesLost");
        else
            PlayerPrefs.SetInt("GamesLost", 0);

        // Replaces the current account; fields not loaded here, such as token, keep their
        // defaults.
        AuthenticationSP.instance.MyAccount = guestAccount;
    }

    public static void ParseAccountData(AccountSP account, string data)
    {
        account.IsGuest = false;
        // By index, field 1 is games played, 2 games won, 3 deaths and 6 kills.
        string[] splittedData = data.Split(';');

        // A short or non-numeric record throws inside the try and the catch swallows it, keeping
        // counters updated before the failure. Example: stored OldKills 5 and field 6 "8" set
        // kills to 8; field 6 "3" leaves kills as it was.
        try
        {
            if (int.Parse(splittedData[6]) > PlayerPrefs.GetInt("OldKills"))
                account.kills = int.Parse(splittedData[6]);
            if (int.Parse(splittedData[3]) > PlayerPrefs.GetInt("OldDeaths"))
                account.deaths = int.Parse(splittedData[3]);
            if (int.Parse(splittedData[1]) > PlayerPrefs.GetInt("OldGamesPlayed"))
                account.gamesPlayed = int.Parse(splittedData[1]);
            if (int.Parse(splittedData[2]) > PlayerPrefs.GetInt("OldGamesWon"))
                account.gamesWon = int.Parse(splittedData[2]);
        }
        catch
        {
            
        }

        // Runs even after a parse failure, so the stored baselines always follow the account's
        // current counters.
        PlayerPrefs.SetInt("OldKills", account.kills);
        PlayerPrefs.SetInt("OldDeaths", account.deaths);
        PlayerPrefs.SetInt("OldGamesPlayed", account.gamesPlayed);
        PlayerPrefs.SetInt("OldGamesWon", account.gamesWon);
    }

    public static void ParseRankingData(AccountSP account, string data)
    {
        string[] splittedData = data.Split(';');

        // Row order is position, level, username, kills, deaths, games lost; unlike
        // ParseAccountData, a short or bad row throws to the caller.
        account.PositionInRanking = int.Parse(splittedData[0]);
        account.level = int.Parse(splittedData[1]);
        account.username = splittedData[2];
        account.kills = int.Parse(splittedData[3]);
        account.deaths = int.Parse(splittedData[4]);
        account.gamesLost = int.Parse(splittedData[5]);
    }

    public static bool IsEnoughLevel(AccountSP account, int requiredLevel)
    {
        // Inclusive check: level 5 passes a requirement of 5.
        if (account.level >= requiredLevel)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
