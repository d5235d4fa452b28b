/*
 * Serializable record of one player's login data, stats, guest flag and ranking position, filled
 * from PlayerPrefs or from semicolon-separated server strings.
 */
using UnityEngine;

[System.Serializable]
public class AccountSP
{
    public string token;
    public string username;

    public int gamesPlayed;
    public int gamesWon;
    public int gamesLost;

    public int level;
    public float experience;

    public int kills = 0;
    public int deaths;
    public int KillZombieSp;
    public int KillSoldierSp;
    public int TotalDeathSp;

    public bool IsGuest = false;

    public int PositionInRanking;
}
