/*
 * Builds scoreboard rows the same way ScoreBoardSP does, but with no team split. Every player goes
 * into ScrollContent, in the order AddPlayerSlot is called.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class ScoreboardDMSP : MonoBehaviour {

    public GameObject ScorePlayerSlot;
    public Transform ScrollContent;

    public void AddPlayerSlot(PlayerDataSP pd)
    {
        var go = Object.Instantiate(ScorePlayerSlot, Vector3.zero, Quaternion.identity);
        var sps = go.GetComponent<ScorePlayerSlotSP>();

        go.transform.SetParent(ScrollContent);
        go.transform.SetAsLastSibling();

        sps.Playername.text = pd.name;

        sps.Kills.text = pd.kills.ToString();
        sps.Deaths.text = pd.deaths.ToString();
        sps.Ping.text = pd.ping + "ms";
        sps.RankSprite.sprite = GameResourcesSP.instance.GetRankSpriteByLevel(pd.level);
        // Keeps a reference to the new row on the player data.
        pd.scorePlayerSlot = sps;
    }
}
