/*
 * Fills one leaderboard row from its account, skipping any text the row leaves unassigned.
 * LeaderboardSp sets account, calls Feed, then overwrites Kills and Deaths with single-player
 * counts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row; Feed writes its account into whichever texts the row has.
/// </summary>
public class RankingPlayerSpotSP : MonoBehaviour
{
    /// <summary>
    /// Must be set before Feed, which reads it with no null check.
    /// </summary>
    public AccountSP account;
    public Text Position;
    public Text Playername;
    public Text Level;
    public Text Kills;
    public Text Deaths;
    public Text GamesPlayed;
    public Text GamesWon;

    public void Feed()
    {
        // A position of 3 shows as #3.
        Set(Position, "#" + account.PositionInRanking);
        Set(Playername, account.username);
        Set(Level, account.level.ToString());
        Set(Kills, account.kills.ToString());
        Set(Deaths, account.deaths.ToString());
        Set(GamesPlayed, account.gamesPlayed.ToString());
        Set(GamesWon, account.gamesWon.ToString());
    }

    void Set(Text text, string value)
    {
        if (text)
        {
            text.text = value;
        }
    }
}
