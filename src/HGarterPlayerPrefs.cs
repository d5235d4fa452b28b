/*
 * Keeps account and per-game strings, each with a hash, in Unity PlayerPrefs, using fixed account
 * keys and "g_" plus the game id for each game. Setters write the pairs that getters read back as
 * two-element arrays, and game saves also keep an event list joined with commas.
 */
using UnityEngine;

public class HGarterPlayerPrefs
{
    public string[] GetAccountData()
    {
        return new string[] {
            PlayerPrefs.GetString("u_account"),
            PlayerPrefs.GetString("u_account_h")
        };
    }

    public void SetAccountData(string data, string hash)
    {
        PlayerPrefs.SetString("u_account", data);
        PlayerPrefs.SetString("u_account_h", hash);
    }

    public string[] GetGameData(string gameId)
    {
        return new string[] {
            PlayerPrefs.GetString("g_" + gameId + "_d"),
            PlayerPrefs.GetString("g_" + gameId + "_h")
        };
    }

    public void SetGameData(string gameId, string data, string hash, string[] events)
    {
        PlayerPrefs.SetString("g_" + gameId + "_d", data);
        PlayerPrefs.SetString("g_" + gameId + "_h", hash);
        string text = string.Join(",", events);
        PlayerPrefs.SetString("g_" + gameId + "_e", text);
    }

    public string[] GetSaveEvents(string gameId)
    {
        // Events {"a","b"} are stored as "a,b" and split back here; no stored list, or an empty
        // one, gives null.
        string strEvents = PlayerPrefs.GetString("g_" + gameId + "_e");

        if (!string.IsNullOrEmpty(strEvents))
        {
            return strEvents.Split(',');
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Also removes the account keys and flushes to disk at once.
    /// </summary>
    public void Clear(string gameId)
    {
        PlayerPrefs.DeleteKey("g_" + gameId + "_d");
        PlayerPrefs.DeleteKey("g_" + gameId + "_h");
        PlayerPrefs.DeleteKey("g_" + gameId + "_e");
        PlayerPrefs.DeleteKey("u_account");
        PlayerPrefs.DeleteKey("u_account_h");
        PlayerPrefs.Save();
    }
}
