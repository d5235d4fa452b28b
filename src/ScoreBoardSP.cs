/*
 * Adds one scoreboard row for a player and fills in its name, kills, deaths, ping and rank sprite.
 * The row goes under Team A when the player's team name matches
 * RoomMultiplayerMenuSP.instance.team_1, and under Team B otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ScoreBoardSP : MonoBehaviour
{
    public Text TeamAName;
    public Text TeamBName;

    public GameObject ScorePlayerSlot;
    public Transform TeamAContent;
    public Transform TeamBContent;

    public void AddPlayerSlot(PlayerDataSP pd)
    {
        var go = Object.Instantiate(ScorePlayerSlot, Vector3.zero, Quaternion.identity);
        var sps = go.GetComponent<ScorePlayerSlotSP>();

        if (pd.teamName == RoomMultiplayerMenuSP.instance.team_1.teamName)
        {
            go.transform.SetParent(TeamAContent);
        }
        else
        {
            go.transform.SetParent(TeamBContent);
        }
        go.transform.SetAsLastSibling();

        sps.Playername.text = pd.name;

        sps.Kills.text = pd.kills.ToString();
        sps.Deaths.text = pd.deaths.ToString();
        // A ping of 45 shows as "45ms".
        sps.Ping.text = pd.ping + "ms";
        sps.RankSprite.sprite = GameResourcesSP.instance.GetRankSpriteByLevel(pd.level);
        // Keeps a reference to the new row on the player data.
        pd.scorePlayerSlot = sps;
    }
}
