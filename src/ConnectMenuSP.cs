using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The session's settings bag: the match the menus chose (mode, enemy, limits, loadout) and the
/// lobby's room settings. Created in LOGIN and kept through scene loads.
/// </summary>
public class ConnectMenuSP : MonoBehaviour
{
    public static ConnectMenuSP instance;
    public static bool chooseserve;

    public string gameMode = "SpFind Object";
    public string enemyType = "Zombies";
    public int maxAi = 5;
    public int zombiesToKill = 10;
    /// <summary>
    /// Minutes.
    /// </summary>
    public int MatchTime = 5;
    public int objectsToFind = 3;
    public List<WeaponSP> Loadout = new List<WeaponSP>();

    /// <summary>
    /// Restart sets these before it reloads the map; the restarted match reads and clears them.
    /// </summary>
    public bool isRoomRestarting;
    public Dictionary<string, string> lastSpMatchDetail = new Dictionary<string, string>();

    public List<MapSP> allMaps = new List<MapSP>();
    public int selectedMap;
    public string newRoomName = "New Room";
    public string regionConnected = string.Empty;
    public bool promptLoginOnce;
    /// <summary>
    /// Round times in minutes: the list in use, the usual one, and PropHunt's own.
    /// </summary>
    public int[] timeOptions;
    public int[] _timeOptions = { 5, 10, 15, 20 };
    public int[] propHuntTimeOptions = { 3, 5, 8 };

    void Awake()
    {
        instance = this;
        timeOptions = _timeOptions;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Opens the selected map; the chosen lobby mode is already in gameMode.
    /// </summary>
    public void CreateRoom()
    {
        Application.LoadLevel(allMaps[selectedMap].mapName);
    }
}
