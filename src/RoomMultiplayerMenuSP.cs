using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Present in every map. It holds the weapon slots the match allows and the live mouse
/// sensitivity; in a room made in the lobby it also keeps the teams, spawns the local player and
/// keeps its scoreboard data.
/// </summary>
public class RoomMultiplayerMenuSP : MonoBehaviour
{
    public static RoomMultiplayerMenuSP instance;
    /// <summary>
    /// The weapon slots "[WEP01]" to "[WEP10]" the match allows that hold one of the player's
    /// weapons; WeaponManager switches only to those.
    /// </summary>
    public static string AllowedHeldWeapons
    {
        get
        {
            string held = string.Empty;
            for (int slot = 1; instance && WeaponManager.i && slot <= WeaponManager.i.allWeapons.Count; slot++)
            {
                string name = "[WEP" + slot.ToString("00") + "]";
                if (instance.allowedWeapons.Contains(name)) held += name;
            }
            return held;
        }
    }
    /// <summary>
    /// The live mouse sensitivity: FPSMouseLook turns by it, WeaponScript halves it while aiming.
    /// </summary>
    public static float sens = 1.5f;

    public string allowedWeapons = "[WEP01][WEP02][WEP03][WEP04][WEP05][WEP06][WEP07][WEP08][WEP09][WEP10]";
    public string gameMode;
    public TeamSP team_1 = new TeamSP { teamName = "Team A" };
    public TeamSP team_2 = new TeamSP { teamName = "Team B" };
    public int team1Count;
    public int team2Count;
    public int _team1Count;
    public int _team2Count;
    public bool isPaused;
    public bool roundEnded;
    public bool gameOver;
    public GameObject buyMenu;
    public GameObject buyGunMenu;
    public GameObject weaponsAvailableGrid;
    public Text objectsRemainingText;
    public int numberOfCollectibleObjectsToSpawn = 5;
    public GameObject playerPrefab;
    public Transform team1Spawn;
    public Transform team2Spawn;
    public GameObject Player;
    public Dictionary<string, PlayerDataSP> playerData = new Dictionary<string, PlayerDataSP>();

    private PlayerDataSP localPlayer;
    private bool playerDown;

    void Awake()
    {
        instance = this;
        // The same rule as SettingSP: a saved 0 counts as nothing saved.
        float saved = PlayerPrefs.GetFloat("sensitivity");
        sens = saved != 0 ? Mathf.Clamp(saved, 0.1f, 10.0f) : 1.5f;
        gameMode = ConnectMenuSP.instance.gameMode;
        // The local player counts in team 2 until it picks a team; joining team 1 moves it over.
        _team2Count++;
    }

    /// <summary>
    /// The scoreboard is awake by now, so its labels show the counts from the room's start.
    /// </summary>
    void Start()
    {
        SyncTeamCountValues();
    }

    /// <summary>
    /// Joining the team would leave it two or more players ahead of the other.
    /// </summary>
    public bool IsDisbalanced(string teamName)
    {
        int joined = teamName == team_1.teamName ? team1Count + 1 : team2Count;
        int other = teamName == team_1.teamName ? team2Count - 1 : team1Count;
        return joined - other > 1;
    }

    /// <summary>
    /// Puts the local player at the team's spawn point, replacing the one it had, and closes the
    /// team picker.
    /// </summary>
    public void SpawnPlayer(string teamName)
    {
        if (Player)
        {
            Destroy(Player);
        }
        Transform spawn = teamName == team_1.teamName ? team1Spawn : team2Spawn;
        Player = Instantiate(playerPrefab, spawn.position, spawn.rotation);
        if (TeamButtonSP.instance)
        {
            TeamButtonSP.instance.CharacterZ = teamName == team_1.teamName ? TeamButtonSP.instance.TeamA : TeamButtonSP.instance.TeamB;
        }
        weaponsAvailableGrid.SetActive(true);
        IngameInterfaceSP.instance.SetScreen(IngameInterfaceSP.IngameScreens.Blank);
    }

    /// <summary>
    /// The chosen team becomes team 1, with its count.
    /// </summary>
    public void SwapTeams(string teamName)
    {
        if (team_2.teamName != teamName)
        {
            return;
        }
        TeamSP team = team_1;
        team_1 = team_2;
        team_2 = team;
        int count = _team1Count;
        _team1Count = _team2Count;
        _team2Count = count;
        SyncTeamCountValues();
    }

    /// <summary>
    /// The scoreboard's team labels show the synced counts.
    /// </summary>
    public void SyncTeamCountValues()
    {
        team1Count = _team1Count;
        team2Count = _team2Count;
        if (IngameInterfaceSP.instance)
        {
            IngameInterfaceSP.instance.UpdatePlayerCount();
        }
    }

    /// <summary>
    /// Sent by JoinTeam with the team's name: the local player's row joins the scoreboard.
    /// </summary>
    void PlayerJoinedTeam(string teamName)
    {
        AccountSP account = AuthenticationSP.instance.MyAccount;
        string playerName = account.username.Split('@')[0];
        if (!playerData.TryGetValue(playerName, out localPlayer))
        {
            localPlayer = new PlayerDataSP { name = playerName };
            playerData[playerName] = localPlayer;
        }
        // Leaving team 1 for team 2 moves the count back, as MenuButtonSP moves it on joining
        // team 1.
        if (localPlayer.teamName == team_1.teamName && teamName == team_2.teamName)
        {
            _team1Count--;
            _team2Count++;
            SyncTeamCountValues();
        }
        localPlayer.teamName = teamName;
        localPlayer.level = account.level;
        IngameInterfaceSP.instance.PlayerJoinedTeam(localPlayer);
    }

    /// <summary>
    /// The local player's kills and deaths follow play, and the room's match ends with the game
    /// manager's.
    /// </summary>
    void Update()
    {
        if (localPlayer != null)
        {
            if (AiSpawnerSP.Instance.kills != localPlayer.kills)
            {
                localPlayer.kills = AiSpawnerSP.Instance.kills;
                IngameInterfaceSP.instance.PlayerKilled(localPlayer);
            }
            SinglePlayerDamageSP damage = Player ? Player.GetComponent<SinglePlayerDamageSP>() : null;
            bool down = damage && damage.health == 0;
            if (down && !playerDown)
            {
                localPlayer.deaths++;
                IngameInterfaceSP.instance.PlayerDied(localPlayer);
            }
            playerDown = down;
        }
        if (!gameOver && SinglePlayerGameManagerSP.Instance.gameOver && !gameMode.Contains("Sp"))
        {
            roundEnded = true;
            gameOver = true;
            IngameInterfaceSP.instance.SetScreen(1);
        }
    }

    /// <summary>
    /// Leaving the room takes the local player's row off the scoreboard.
    /// </summary>
    void OnDisable()
    {
        if (localPlayer != null && IngameInterfaceSP.instance)
        {
            IngameInterfaceSP.instance.PlayerLeft(localPlayer);
        }
    }
}
