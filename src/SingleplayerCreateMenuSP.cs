using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The single-player menu: which enemies, modes and maps are unlocked (the ';'-separated lists in
/// PlayerPrefs), the chosen enemy and mode in ConnectMenuSP, and the map to load.
/// </summary>
public class SingleplayerCreateMenuSP : MonoBehaviour
{
    public enum SingleplayerCreateMenuScreens
    {
        Main,
        Maps
    }

    public static SingleplayerCreateMenuSP Instance;
    /// <summary>
    /// Every mode's first map, unlocked from the start.
    /// </summary>
    public string firstMap = "SpEmpire";
    public List<string> unlockedEnemys = new List<string>();
    public List<string> unlockedGameModes = new List<string>();
    public List<string> unlockedMaps = new List<string>();
    public string selectedMap;
    public GameObject mainScreen;
    public GameObject mapsScreen;
    /// <summary>
    /// A map row: a Text with the map's name and a Button that selects it.
    /// </summary>
    public GameObject mapSlot;
    public Transform mapsContent;

    void Awake()
    {
        Instance = this;
        if (!ConnectMenuSP.instance.gameMode.StartsWith("Sp"))
        {
            ConnectMenuSP.instance.gameMode = "SpFind Object";
        }
        // The last enemy comes back before its last mode is checked against its lists.
        if (PlayerPrefs.HasKey("LastSpEnemy"))
        {
            ConnectMenuSP.instance.enemyType = PlayerPrefs.GetString("LastSpEnemy");
        }
        Refresh();
        // The last mode comes back: its button replays its click in Start, as the enemy buttons
        // do for the last enemy.
        string lastMode = PlayerPrefs.GetString("LastSpMode");
        foreach (MenuButtonSP button in FindObjectsOfType<MenuButtonSP>())
        {
            if (button.kind == "Game mode" && ModeOf(button.action) == lastMode && unlockedGameModes.Contains(lastMode))
            {
                button.SetSelectedOnStart = true;
            }
        }
    }

    static string ModeOf(ButtonActionSP action)
    {
        switch (action)
        {
            case ButtonActionSP.FindObject:
                return "SpFind Object";
            case ButtonActionSP.KillANumberOfZombies:
                return "SpKill a number of zombies";
            case ButtonActionSP.TimeToSurvive:
                return "SpTime";
            case ButtonActionSP.WaveSystem:
                return "SpWave";
        }
        return null;
    }

    public void SetEnemy(string enemyType)
    {
        ConnectMenuSP.instance.enemyType = enemyType;
        Refresh();
        if (!unlockedGameModes.Contains(ConnectMenuSP.instance.gameMode))
        {
            SetGameMode("SpFind Object");
        }
    }

    public void SetGameMode(string gameMode)
    {
        ConnectMenuSP.instance.gameMode = gameMode;
        Refresh();
    }

    void Refresh()
    {
        string enemy = ConnectMenuSP.instance.enemyType;
        unlockedEnemys = Unlocked("Zombies", PlayerPrefs.GetString("UnlockedEnemys"));
        unlockedGameModes = Unlocked("SpFind Object", PlayerPrefs.GetString(enemy + "UnlockedGameModes"));
        unlockedMaps = Unlocked(firstMap, PlayerPrefs.GetString(enemy + ConnectMenuSP.instance.gameMode + "UnlockedMaps"));
        if (!unlockedMaps.Contains(selectedMap))
        {
            selectedMap = unlockedMaps[0];
        }
    }

    /// <summary>
    /// The first entry is always unlocked; the stored list adds the others once each.
    /// </summary>
    static List<string> Unlocked(string first, string stored)
    {
        List<string> result = new List<string> { first };
        foreach (string entry in stored.Split(';'))
        {
            if (entry.Length > 0 && !result.Contains(entry))
            {
                result.Add(entry);
            }
        }
        return result;
    }

    public void SetScreen(SingleplayerCreateMenuScreens screen)
    {
        mainScreen.SetActive(screen == SingleplayerCreateMenuScreens.Main);
        mapsScreen.SetActive(screen == SingleplayerCreateMenuScreens.Maps);
        if (screen != SingleplayerCreateMenuScreens.Maps)
        {
            return;
        }
        foreach (Transform child in mapsContent)
        {
            Destroy(child.gameObject);
        }
        foreach (string map in unlockedMaps)
        {
            GameObject slot = Instantiate(mapSlot, mapsContent);
            slot.name = map;
            slot.GetComponentInChildren<Text>().text = map;
            slot.GetComponent<Button>().onClick.AddListener(() => selectedMap = map);
        }
    }
}
