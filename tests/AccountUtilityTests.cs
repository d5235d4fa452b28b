/*
 * Checks how accounts are built and parsed, with PlayerPrefs as the device's saved state. A guest
 * is made from the saved values and reused on the next call. Server records merge into an account
 * by keeping the larger counts, and ranking records fill their fields by position. The tests that
 * touch PlayerPrefs run inside a Session that is disposed at the end.
 */
using UnityEngine;
using Xunit;

public class AccountUtilityTests
{
    [Fact]
    public void GuestIsBuiltFromPlayerPrefsAndKeptForTheNextCall()
    {
        using (new Session())
        {
            PlayerPrefs.SetInt("OldKills", 7);
            AccountUtilitySP.GenerateGuest();
            AccountSP first = AuthenticationSP.instance.MyAccount;
            Assert.True(first.IsGuest);
            Assert.Contains(first.username, AuthenticationSP.instance.possiblePlayerNames);
            Assert.Equal(1, first.level);
            // The guest takes its kills from the saved OldKills value of 7, while its level starts
            // at 1.
            Assert.Equal(7, first.kills);
            Assert.Equal(0, PlayerPrefs.GetInt("Experience"));
            Assert.True(PlayerPrefs.HasKey("OldGamesWon"));

            AccountUtilitySP.GenerateGuest();
            Assert.Equal(first.username, AuthenticationSP.instance.MyAccount.username);
        }
    }

    [Fact]
    public void AccountDataMergesOnlyLargerValuesAndStopsAtABadField()
    {
        using (new Session())
        {
            PlayerPrefs.SetInt("OldKills", 10);
            PlayerPrefs.SetInt("OldDeaths", 10);
            var account = new AccountSP { kills = 10, deaths = 10, gamesPlayed = 3 };
            // The second field is not a number, yet kills still rises from 10 to 12 and OldKills
            // follows it. Deaths and gamesPlayed keep their larger local values of 10 and 3.
            AccountUtilitySP.ParseAccountData(account, "a@b.example;x;4;5;0;0;12;0;0");
            Assert.False(account.IsGuest);
            Assert.Equal(12, account.kills);
            Assert.Equal(10, account.deaths);
            Assert.Equal(3, account.gamesPlayed);
            Assert.Equal(12, PlayerPrefs.GetInt("OldKills"));

            var partial = new AccountSP();
            // A record of only seven fields still sets kills to 20 and leaves deaths at its
            // default of 0.
            AccountUtilitySP.ParseAccountData(partial, "a@b.example;2;3;9;0;0;20");
            Assert.Equal(20, partial.kills);
            Assert.Equal(0, partial.deaths);
        }
    }

    [Fact]
    public void RankingRecordFillsTheAccountAndAShortOneThrows()
    {
        var account = new AccountSP();
        // The fields are read in order as ranking position, level, username, kills, deaths and
        // games lost. A record with only three fields makes the parse throw.
        AccountUtilitySP.ParseRankingData(account, "3;5;viper;40;12;2");
        Assert.Equal(3, account.PositionInRanking);
        Assert.Equal(5, account.level);
        Assert.Equal("viper", account.username);
        Assert.Equal(40, account.kills);
        Assert.Equal(12, account.deaths);
        Assert.Equal(2, account.gamesLost);
        Assert.ThrowsAny<System.Exception>(() => AccountUtilitySP.ParseRankingData(new AccountSP(), "3;5;viper"));
    }

    [Fact]
    public void EnoughLevelIncludesTheBound()
    {
        // Level 5 passes a bound of 5 and level 4 fails it, so reaching the bound exactly counts
        // as enough.
        Assert.True(AccountUtilitySP.IsEnoughLevel(new AccountSP { level = 5 }, 5));
        Assert.False(AccountUtilitySP.IsEnoughLevel(new AccountSP { level = 4 }, 5));
    }
}
