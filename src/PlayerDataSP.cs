/// <summary>
/// One player's row data for the scoreboard; RoomMultiplayerMenuSP.playerData keeps it under the
/// player's name.
/// </summary>
public class PlayerDataSP
{
    public string name;
    public string teamName;
    public int kills;
    public int deaths;
    public int ping;
    public int level;
    public ScorePlayerSlotSP scorePlayerSlot;
}
