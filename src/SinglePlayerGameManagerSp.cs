/*
 * Runs one single-player match scene, reached by other scripts through the static Instance set in
 * Awake. Start builds the player's loadout from the enemy type or a resumed save, then configures
 * AiSpawnerSP with the chosen mode's parameters. Update keeps one collectible object in play
 * during "SpFind Object" matches and handles the Tab key for the in-game menu. EndGame runs a
 * coroutine once per match: it records the win or loss, writes unlocked maps, modes, enemy types
 * and best times to PlayerPrefs, and fills the win screen. The upgradePoints property keeps money,
 * its HUD text and the reward popup in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ControlFreak2;
using Newtonsoft.Json.Linq;
using Photon.Realtime;
using Leet;
using DalvoMex.Utilities.Unity;
using CnControls;

/// <summary>
/// Manages the game.
/// </summary>
public class SinglePlayerGameManagerSP : MonoBehaviour
{
    /// <summary>
    /// The static instance of this object.
    /// </summary>
    public static SinglePlayerGameManagerSP Instance;

    /// <summary>
    /// Shown on a win that unlocks something, or on a win with no next mission, in place of the win
    /// screen.
    /// </summary>
    public GameObject unlockedMessage;

    /// <summary>
    /// Set from MissionHandler's next mission ID during a mission. Outside a mission, a non-empty
    /// value is appended to the current mode's unlocked-map list on a win. An empty value instead
    /// unlocks the next mode or enemy type and ends the session ten seconds after the win.
    /// </summary>
    public string nextMap;
    /// <summary>
    /// The name of the first map to unlock with unclocking the next gamemode.
    /// </summary>
    public string firstMapName = "SpEmpire";
    /// <summary>
    /// Whether or not the game was won.
    /// </summary>
    public bool wonGame = false;

    /// <summary>
    /// The countdown to health regen.
    /// </summary>
    public GameObject healthRegenCountdown;
    /// <summary>
    /// The prefab to instantiate when displaying floating damage text.
    /// </summary>
    public GameObject floatingDamageTextPrefab,
    /// <summary>
    /// The main canvas object.
    /// </summary>
                    canvas;
    /// <summary>
    /// The camera assigned for rooms.
    /// </summary>
    public Camera roomCam;
    /// <summary>
    /// The audo listener assigned for rooms.
    /// </summary>
    public AudioListener roomAL;
    /// <summary>
    /// The object containing everything in the settings menu.
    /// </summary>
    public GameObject settingsMenu,
    /// <summary>
    /// The object containing everything in the buy menu.
    /// </summary>
                    buyMenu,
    /// <summary>
    /// The object containing everything in the gun buy menu.
    /// </summary>
                    buyGunMenu,
    /// <summary>
    /// The object containing all of the weapons grid.
    /// </summary>
                    weaponsAvailableGrid;
    /// <summary>
    /// The interaction text.
    /// </summary>
    public Text interactionText,
    /// <summary>
    /// The hp text.
    /// </summary>
                hpText,
    /// <summary>
    /// The grenade count text.
    /// </summary>
                grenadeCountText,
    /// <summary>
    /// The ammo count text.
    /// </summary>
                ammoText;

    /// <summary>
    /// The number of kills in a row.
    /// </summary>
    public int killstreak = 0;
    /// <summary>
    /// The time last kill was. Used for killstreaks.
    /// </summary>
    public double timeLastKill = 0;
    /// <summary>
    /// Whether or not the last kill was a headshot.
    /// </summary>
    [HideInInspector]
    public bool headshot = false;

    /// <summary>
    /// The sound played when winning.
    /// </summary>
    public AudioClip winSound,
    /// <summary>
    /// The sound played when losing.
    /// </summary>
                    looseSound;

    /// <summary>
    /// Text showing the experience for a kill.
    /// </summary>
    public Text killingSpreeText,
    /// <summary>
    /// The exp for kill text
    /// </summary>
                expForKillText,
    /// <summary>
    /// The upgrade points
    /// </summary>
                upgradePointsText;

    /// <summary>
    /// Backing value for upgradePoints. Start overwrites it from a resumed save before the HUD is
    /// first drawn.
    /// </summary>
    public int _upgradePoints = 1000;
    /// <summary>
    /// The amount of upgade points the player has.
    /// </summary>
    public int upgradePoints
    {
        get
        {
            return _upgradePoints;
        }
        set
        {
            // Only a gain shows the popup, so spending money or assigning the same value just
            // refreshes the text. Example: 1000 raised to 1150 shows "+$150".
            if (value > _upgradePoints)
            {
                // The headshot flag is used for a single gain and then cleared, so only the next
                // reward gets the tag.
                if (headshot)
                {
                    expForKillText.text = "+$" + (value - _upgradePoints) + "<color=red> HEADSHOT !!!</color>";
                    headshot = false;
                }
                else
                {
                    expForKillText.text = "+$" + (value - _upgradePoints);
                }
                expForKillText.gameObject.SetActive(true);
                // Uses the realtime wait helper below, so the popup hides after two unscaled
                // seconds even while Time.timeScale is 0.
                StartCoroutine(WaitForSecondsRealtime(2, () =>
                {
                    HideExpForKillPopup();
                }));
            }
            // The text is written before the backing field, but both read the incoming value, so
            // the order does not change the output.
            upgradePointsText.text = "$ " + value;
            _upgradePoints = value;
        }
    }
    /// <summary>
    /// The object containing the win screen.
    /// </summary>
    public GameObject winScreen,
    /// <summary>
    /// The object containing the time text.
    /// </summary>
                    timeText;

    /// <summary>
    /// Collectibles currently in the scene. A new one is spawned only while this list is empty.
    /// </summary>
    public List<GameObject> activeCollectibleObjects;
    public GameObject[] collectibleObjects;
    /// <summary>
    /// Total objects the player must find. It is the denominator of the "Object#: x/y" HUD text.
    /// </summary>
    public int numberOfCollectibleObjectsToSpawn;
    public Transform[] collectibleObjectsSpawnPoints;
    /// <summary>
    /// Count shown as found in the HUD. A resumed save starts it at total minus remaining.
    /// </summary>
    public int collectibleObjectSspnawed;
    /// <summary>
    /// Set once the end-game sequence has run. It blocks a second end-game pass and the Tab menu.
    /// </summary>
    public bool gameOver = false;

    public Image VehicleCrosshair;
    public Image ReloadingSprite;

    /// <summary>
    /// Setting Instance in Awake lets other scripts use it from their own Start, which Unity runs
    /// after every Awake in the scene.
    /// </summary>
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        // A running mission supplies the next map, replacing the inspector value.
        if (!string.IsNullOrEmpty(MissionHandler.m_curMissionID))
        {
            nextMap = MissionHandler.m_nextMissionID;
        }
        // The "ImZombie" enemy type gives the player only weapon index 10. Every other type gets
        // every weapon flagged AddOnStart.
        if (ConnectMenuSP.instance.enemyType == "ImZombie")
        {
            ConnectMenuSP.instance.Loadout.Clear();
            ConnectMenuSP.instance.Loadout.Add(GameResourcesSP.instance.GameWeapons[10]);
        }
        else
        {
            ConnectMenuSP.instance.Loadout.Clear();
            foreach (WeaponSP wep in GameResourcesSP.instance.GameWeapons)
            {
                if (wep.AddOnStart)
                {
                    ConnectMenuSP.instance.Loadout.Add(wep);
                }
            }
        }
        // A resumed save brings its own loadout. The player then holds exactly the loadout.
        if (SaveSP.Instance)
        {
            ConnectMenuSP.instance.Loadout = new List<WeaponSP>(SaveSP.Instance.loadout);
        }
        // Must run after the save override above, so the held weapons match the final loadout.
        WeaponManager.i.HoldLoadout(ConnectMenuSP.instance.Loadout);

        if (SaveSP.Instance)
        {
            // Writing the backing field directly, then assigning through the property on the next
            // line, makes old equal new. That refreshes the HUD without a reward popup.
            _upgradePoints = SaveSP.Instance.upgradePoints;
        }
        GameResourcesSP.instance.CursorLocked = true;
        upgradePoints = _upgradePoints;

        switch (ConnectMenuSP.instance.gameMode)
        {
            case "SpFind Object":
                {
                    AiSpawnerSP.Instance.SetGameMode("SpFind Object", new Dictionary<string, string>() {
                    { "MaxAi", ConnectMenuSP.instance.maxAi.ToString() },
                    { "EnemyType", ConnectMenuSP.instance.enemyType } });

                    if (SaveSP.Instance)
                    {
                        // With a save, found = total - remaining. Example: total 5 and remaining 2
                        // give "Object#: 3/5".
                        numberOfCollectibleObjectsToSpawn = SaveSP.Instance.numberOfCollectibleObjectsToSpawn;
                        AiSpawnerSP.Instance.findObjectModeUI.SetActive(true);
                        AiSpawnerSP.Instance.findObjectModeUI.transform.GetChild(1).GetComponent<Text>().text = "Find " + SaveSP.Instance.remainingObjects + " Objects Hidded In Map To Complete Mission.";
                        AiSpawnerSP.Instance.objectsRemainingText.text = "Object#: " + (numberOfCollectibleObjectsToSpawn - SaveSP.Instance.remainingObjects) + "/" + numberOfCollectibleObjectsToSpawn;
                        collectibleObjectSspnawed = numberOfCollectibleObjectsToSpawn - SaveSP.Instance.remainingObjects;
                    }
                    else
                    {
                        // A fresh match takes its target count from the connect menu and starts
                        // the HUD at 0.
                        numberOfCollectibleObjectsToSpawn = ConnectMenuSP.instance.objectsToFind;
                        AiSpawnerSP.Instance.findObjectModeUI.SetActive(true);
                        AiSpawnerSP.Instance.findObjectModeUI.transform.GetChild(1).GetComponent<Text>().text = "Find " + numberOfCollectibleObjectsToSpawn + " Objects Hidded In Map To Complete Mission.";
                        AiSpawnerSP.Instance.objectsRemainingText.text = "Object#: 0/" + numberOfCollectibleObjectsToSpawn;
                    }
                }
                break;
            case "SpKill a number of zombies":
                {
                    AiSpawnerSP.Instance.SetGameMode("SpKill a number of zombies", new Dictionary<string, string>() {
                    { "MaxAi", ConnectMenuSP.instance.maxAi.ToString() },
                    { "EnemyType", ConnectMenuSP.instance.enemyType },
                    { "AiToKill", ConnectMenuSP.instance.zombiesToKill.ToString() }});
                }
                break;
            case "SpTime":
                {
                    // Match time is passed in seconds. Example: a MatchTime of 5 is sent as "300".
                    AiSpawnerSP.Instance.SetGameMode("SpTime", new Dictionary<string, string>()
                    {
                        { "MaxAi", ConnectMenuSP.instance.maxAi.ToString() },
                        { "EnemyType", ConnectMenuSP.instance.enemyType },
                        { "Match time", (ConnectMenuSP.instance.MatchTime *60).ToString() }
                    });
                }
                break;
            case "SpWave":
                {
                    AiSpawnerSP.Instance.SetGameMode("SpWave", new Dictionary<string, string>() {
                    { "MaxAi", ConnectMenuSP.instance.maxAi.ToString() },
                    { "EnemyType", ConnectMenuSP.instance.enemyType } });
                }
                break;
        }
    }

    /// <summary>
    /// Ends the game and shows the win screen.
    /// </summary>
    /// <param name="Won">Whether or not the game was won.</param>
    /// <returns>IEnumerator</returns>
    IEnumerator IeEndGame(bool Won)
    {
        // These two steps run before the gameOver check, so they happen on every call, including
        // repeats.
        wonGame = Won;

        weaponsAvailableGrid.SetActive(false);

        // Only the first call records results. Later calls stop at the yield break below.
        if (!gameOver)
        {
            if (Won)
            {
                AudioSP.instance.PlaySound(winSound, 1, transform.position);
                AuthenticationSP.instance.MyAccount.gamesWon++;
                PlayerPrefs.SetInt("GamesWon", AuthenticationSP.instance.MyAccount.gamesWon);

                // Outside a mission, a win either extends the current mode's map list or, when no
                // next map is set, unlocks the next mode or enemy type.
                if (string.IsNullOrEmpty(MissionHandler.m_curMissionID)) //if not mission is playing
                {
                    if (!string.IsNullOrEmpty(nextMap))
                    {
                        // Maps are stored per enemy type and mode under the key enemyType +
                        // gameMode + "UnlockedMaps" as a ';'-separated string. The new name is
                        // appended wrapped in separators.
                        PlayerPrefs.SetString(ConnectMenuSP.instance.enemyType + ConnectMenuSP.instance.gameMode + "UnlockedMaps", PlayerPrefs.GetString(ConnectMenuSP.instance.enemyType + ConnectMenuSP.instance.gameMode + "UnlockedMaps") + ";" + nextMap + ";");
                    }
                    else
                    {
                        // The mode chain is "SpFind Object" then "SpKill a number of zombies" then
                        // "SpTime" then "SpWave". Each case picks the next mode only if it is not
                        // already in this enemy type's ';'-split list.
                        string unlockedGameMode = string.Empty;
                        switch (ConnectMenuSP.instance.gameMode)
                        {
                            case "SpFind Object":
                                if (!new List<string>(PlayerPrefs.GetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes").Split(";".ToCharArray())).Contains("SpKill a number of zombies"))
                                {
                                    unlockedGameMode = "SpKill a number of zombies";
                                    unlockedMessage.gameObject.SetActive(true);
                                }
                                break;
                            case "SpKill a number of zombies":
                                if (!new List<string>(PlayerPrefs.GetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes").Split(";".ToCharArray())).Contains("SpTime"))
                                {
                                    unlockedGameMode = "SpTime";
                                    unlockedMessage.gameObject.SetActive(true);
                                }
                                break;
                            case "SpTime":
                                if (!new List<string>(PlayerPrefs.GetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes").Split(";".ToCharArray())).Contains("SpWave"))
                                {
                                    unlockedGameMode = "SpWave";
                                    unlockedMessage.gameObject.SetActive(true);
                                }
                                break;
                            // Finishing the wave mode unlocks the next enemy type instead:
                            // "Zombies" leads to "Humans", and "Humans" leads to "ImZombie". The
                            // new type is appended with a trailing ';' to the "UnlockedEnemys"
                            // list.
                            case "SpWave":
                                switch (ConnectMenuSP.instance.enemyType)
                                {
                                    case "Zombies":
                                        if (!new List<string>(PlayerPrefs.GetString("UnlockedEnemys").Split(";".ToCharArray())).Contains("Humans"))
                                        {
                                            PlayerPrefs.SetString("UnlockedEnemys", PlayerPrefs.GetString("UnlockedEnemys") + "Humans;");
                                            unlockedMessage.gameObject.SetActive(true);
                                        }
                                        break;
                                    case "Humans":
                                        if (!new List<string>(PlayerPrefs.GetString("UnlockedEnemys").Split(";".ToCharArray())).Contains("ImZombie"))
                                        {
                                            PlayerPrefs.SetString("UnlockedEnemys", PlayerPrefs.GetString("UnlockedEnemys") + "ImZombie;");
                                            unlockedMessage.gameObject.SetActive(true);
                                        }
                                        break;
                                    // The last enemy type has nothing further to unlock, but still
                                    // shows the message.
                                    case "ImZombie":
                                        unlockedMessage.gameObject.SetActive(true);
                                        break;
                                }
                                break;
                        }

                        // The list is checked again before writing, then the new mode is appended.
                        // Its map list starts fresh as ";" + firstMapName + ";" under the enemy
                        // type + mode key.
                        if (!string.IsNullOrEmpty(unlockedGameMode))
                        {
                            if (!new List<string>(PlayerPrefs.GetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes").Split(";".ToCharArray())).Contains(unlockedGameMode))
                            {
                                Debug.Log("Enemy type: " + ConnectMenuSP.instance.enemyType);
                                Debug.Log("Next mod: " + unlockedGameMode);
                                Debug.Log("String to set: " + PlayerPrefs.GetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes") + unlockedGameMode + ";");

                                PlayerPrefs.SetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes", PlayerPrefs.GetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes") + unlockedGameMode + ";");
                                PlayerPrefs.SetString(ConnectMenuSP.instance.enemyType + unlockedGameMode + "UnlockedMaps", ";" + firstMapName + ";");
                            }
                        }
                        
                    }
                }
                else if(string.IsNullOrEmpty(MissionHandler.m_nextMissionID))
                {
                    // Winning the final mission of a chain, where there is no next mission ID,
                    // shows the unlocked message.
                    unlockedMessage.gameObject.SetActive(true);
                }
            }
            else
            {
                // On a loss the crosshair is hidden, the loss sound plays, and the gamesLost count
                // is persisted.
                HideCrosshair();
                AudioSP.instance.PlaySound(looseSound, 1, transform.position);
                AuthenticationSP.instance.MyAccount.gamesLost++;
                PlayerPrefs.SetInt("GamesLost", AuthenticationSP.instance.MyAccount.gamesLost);
            }
        }
        else
        {
            yield break;
        }

        // Set only after the results are recorded, so the guard above lets exactly one pass record
        // them.
        gameOver = true;

        // Both outcomes switch to the room camera. A win also destroys the player's HUD root,
        // enables the room audio listener and destroys every AI in aiAlive.
        if (!wonGame)
        {
            roomCam.enabled = true;
        }
        else
        {
            DestroyImmediate(AmmoDisplaySP.instance.transform.root.gameObject);
            roomCam.enabled = true;
            roomAL.gameObject.GetComponent<AudioListener>().enabled = true;

            foreach (var ai in AiSpawnerSP.Instance.aiAlive)
            {
                Destroy(ai);
            }
        }

        // A win with no next mission shows the unlocked message instead of the win screen.
        // Otherwise the win screen is shown.
        if(wonGame && string.IsNullOrEmpty(MissionHandler.m_nextMissionID))
        {
            unlockedMessage.gameObject.SetActive(true);
            winScreen.SetActive(false);
        }
        else
        {
            winScreen.SetActive(true);
        }
        // The tab menu is closed so it cannot cover the end screen.
        tabmenuspSP.Instance.gameObject.SetActive(false);

        int bestTime = 0;
        // Only a won match sets a best time.
        if (wonGame)
        switch (ConnectMenuSP.instance.gameMode)
        {
            case "SpFind Object":
                {
                    if (PlayerPrefs.HasKey("SpFind Object best time"))
                    {
                        // Elapsed seconds are the current time in seconds since DateTime.MinValue
                        // minus AiSpawnerSP.refTime, so refTime must be on that same scale. A
                        // smaller stored value counts as better. Example: 125.4 s truncates to 125
                        // and is kept if the stored value is larger.
                        if (PlayerPrefs.GetInt("SpFind Object best time") > Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)))
                        {
                            PlayerPrefs.SetInt("SpFind Object best time", Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)));

                            bestTime = Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime));
                        }
                        else
                        {
                            bestTime = PlayerPrefs.GetInt("SpFind Object best time");
                        }
                    }
                    else
                    {
                        bestTime = Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime));
                        PlayerPrefs.SetInt("SpFind Object best time", Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)));
                    }
                }
                break;
            case "SpKill a number of zombies":
                {
                    if (PlayerPrefs.HasKey("SpKill a number of zombies best time"))
                    {
                        if (PlayerPrefs.GetInt("SpKill a number of zombies best time") > Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)))
                        {
                            bestTime = Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime));
                            PlayerPrefs.SetInt("SpKill a number of zombies best time", Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)));
                        }
                        else
                        {
                            bestTime = PlayerPrefs.GetInt("SpKill a number of zombies best time");
                        }
                    }
                    else
                    {
                        bestTime = Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime));
                        PlayerPrefs.SetInt("SpKill a number of zombies best time", Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)));
                    }
                }
                break;
            case "SpWave":
                {
                    if (PlayerPrefs.HasKey("SpWave best time"))
                    {
                        if (PlayerPrefs.GetInt("SpWave best time") > Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)))
                        {
                            bestTime = Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime));
                            PlayerPrefs.SetInt("SpWave best time", Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)));
                        }
                        else
                        {
                            bestTime = PlayerPrefs.GetInt("SpWave best time");
                        }
                    }
                    else
                    {
                        bestTime = Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime));
                        PlayerPrefs.SetInt("SpWave best time", Mathf.CeilToInt((int)(System.DateTime.Now.Subtract(System.DateTime.MinValue).TotalSeconds - AiSpawnerSP.Instance.refTime)));
                    }
                }
                break;
        }
        // A best time of zero hides the best-time line. That covers a lost match, "SpTime" and any
        // mode not listed above, since bestTime keeps its initial 0. A real run ending within the
        // first second also reads 0.
        if (bestTime == 0)
        {
            SingleplayerWinScreenSP.Instance.bestTimeText.SetActive(false);
        }
        else
        {
            // Example: 125 gives 02:05. Minutes wrap at 60, so 3725 s also reads 02:05.
            int seconds = Mathf.FloorToInt(bestTime % 60);
            int minutes = Mathf.FloorToInt((bestTime / 60) % 60);
            SingleplayerWinScreenSP.Instance.bestTimeText.GetComponent<Text>().text = "Your best time: " + string.Format("{0:00}:{1:00}", minutes, seconds);
        }
        // Kills are counted as spawned minus still-alive AI. Example: 20 spawned with 3 in the
        // list shows "Kills: 17".
        SingleplayerWinScreenSP.Instance.killsText.GetComponent<Text>().text = "Kills: " + (AiSpawnerSP.Instance.aiSpawned - AiSpawnerSP.Instance.aiAlive.Count);
        // Disabling the spawner and unlocking the cursor hand control to the end screen.
        AiSpawnerSP.Instance.enabled = false;
        GameResourcesSP.instance.CursorLocked = false;

        if(Won)
        {
            SingleplayerWinScreenSP.Instance.winIon.SetActive(true);
            SingleplayerWinScreenSP.Instance.looseIcon.SetActive(false);
            // A win marks the current mission's state key as 2 and the next one's as 0, then
            // flushes PlayerPrefs to disk.
            PlayerPrefs.SetInt("Mission" + MissionHandler.m_curMissionID + "State", 2);
            PlayerPrefs.SetInt("Mission" + MissionHandler.m_nextMissionID + "State", 0);
            PlayerPrefs.Save();
        }
        else
        {
            SingleplayerWinScreenSP.Instance.winIon.SetActive(false);
            SingleplayerWinScreenSP.Instance.looseIcon.SetActive(true);
        }
        // When there is no next map, a win disconnects from the match after ten scaled seconds.
        if (string.IsNullOrEmpty(nextMap) && Won)
        {
            yield return new WaitForSeconds(10);
            StartCoroutine(tabmenuspSP.Instance._IngameDisconnect());
        }
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Ends the game and shows the win screen.
    /// </summary>
    /// <param name="Won">Whether or not the game was won.</param>
    public void EndGame(bool Won)
    {
        // Public entry point. Repeat calls start new coroutines, but the gameOver guard stops them
        // from recording again.
        StartCoroutine(IeEndGame(Won));
    }

    /// <summary>
    /// Restarts the game by reloading the level.
    /// </summary>
    public void Restart()
    {
        // The loading popup replaces any open one before the scene reload starts.
        FeedbackSP.ClosePopup();

        ConnectMenuSP.instance.isRoomRestarting = true;
        // The current wave is stored in the connect menu's last-match details, along with the
        // restart flag, before the scene reloads.
        ConnectMenuSP.instance.lastSpMatchDetail.Add("CurrentWave", AiSpawnerSP.Instance.currentWave.ToString());
        FeedbackSP.ShowPopup("Loading...", 10);
        Application.LoadLevel(Application.loadedLevelName);
        // Time scale is restored to 1 in case the end or pause state had changed it.
        Time.timeScale = 1;

        // A restart counts as a new game played, and the count is persisted right away.
        AuthenticationSP.instance.MyAccount.gamesPlayed++;
        PlayerPrefs.SetInt("GamesPlayed", AuthenticationSP.instance.MyAccount.gamesPlayed);
    }

    /// <summary>
    /// Guards against starting a second search coroutine while one is still running across frames.
    /// </summary>
    bool isSpawningObject = false;
    /// <summary>
    /// Called every frame in find-object mode. It starts a spawn only when no collectible is active
    /// and none is being placed, so one object is in play at a time.
    /// </summary>
    public void SpawnCollectibleObjects()
    {
        if (!isSpawningObject && activeCollectibleObjects.Count == 0)
        {
            isSpawningObject = true;
            StartCoroutine(_SpawnCollectibleObjects());
        }
    }

    /// <summary>
    /// Index of the previously used spawn point. It starts at -1 so the first pick is never
    /// rejected as a repeat.
    /// </summary>
    int lastSpawnPoint = -1;
    /// <summary>
    /// Picks a spawn point as the loop below describes, then instantiates a random prefab from
    /// collectibleObjects there and tracks it.
    /// </summary>
    IEnumerator _SpawnCollectibleObjects()
    {
        bool spawnPointOccupied = false;
        Transform spawnPoint = null;
        int spawnPointIndex = Random.Range(0, collectibleObjectsSpawnPoints.Length);
        // The loop picks a random point until it is not under an active object and differs from
        // the previous pick, unless it is the only point. It yields each try so it never blocks a
        // frame.
        do
        {
            spawnPointIndex = Random.Range(0, collectibleObjectsSpawnPoints.Length);
            spawnPoint = collectibleObjectsSpawnPoints[spawnPointIndex];
            if (activeCollectibleObjects.Count == 0)
            {
                spawnPointOccupied = false;
            }
            else
            {
                foreach (var item in activeCollectibleObjects)
                {
                    // Occupancy is an exact position match between an active object and the spawn
                    // point.
                    if (item.transform.position == spawnPoint.transform.position)
                    {
                        spawnPointOccupied = true;
                        break;
                    }
                    else
                    {
                        spawnPointOccupied = false;
                    }
                }
            }
            yield return null;
        } while (spawnPointOccupied || (spawnPointIndex == lastSpawnPoint && collectibleObjectsSpawnPoints.Length > 1));
        // The chosen index is remembered so the next spawn can avoid it.
        lastSpawnPoint = spawnPointIndex;
        var go = Instantiate(collectibleObjects[Random.Range(0, collectibleObjects.Length)], spawnPoint.position, Quaternion.identity);

        activeCollectibleObjects.Add(go);

        // Clearing the flag lets SpawnCollectibleObjects start again once the active list is
        // empty.
        isSpawningObject = false;
    }

    /// <summary>
    /// Runs every frame. In find-object mode it also refreshes the found-count text from
    /// collectibleObjectSspnawed.
    /// </summary>
    public void Update()
    {
        if (ConnectMenuSP.instance.gameMode == "SpFind Object")
        {
            SpawnCollectibleObjects();
            AiSpawnerSP.Instance.objectsRemainingText.text = "Object#: " + collectibleObjectSspnawed + "/" + numberOfCollectibleObjectsToSpawn;
        }
        // Tab opens the tab menu only when the settings menu and win screen are closed and the
        // match is not over.
        if (CF2Input.GetKeyDown(KeyCode.Tab) && !settingsMenu.activeInHierarchy && !winScreen.activeInHierarchy && !Instance.gameOver)
        {
            if (ConnectMenuSP.instance.enemyType != "ImZombie")
            {
                // For enemy types other than "ImZombie", the menu also waits until both buy menus
                // are closed. If that check throws, the catch opens the menu anyway.
                try
                {
                    if (!SingleplayerBuyGunMenu.Instance || (!SingleplayerBuyGunMenu.Instance.buyMenu.activeInHierarchy && !SingleplayerBuyHpAndAmmoMenu.Instance.buyMenu.activeInHierarchy))
                    {
                        weaponsAvailableGrid.SetActive(false);
                        tabmenuspSP.Instance.Show();
                    }
                }
                catch
                {
                    weaponsAvailableGrid.SetActive(false);
                    tabmenuspSP.Instance.Show();
                }
            }
            else
            {
                weaponsAvailableGrid.SetActive(false);
                tabmenuspSP.Instance.Show();
            }
        }
        else if (CF2Input.GetKeyDown(KeyCode.Tab) && settingsMenu.activeInHierarchy)
        {
            // Tab while settings are open returns to the tab menu and closes settings.
            tabmenuspSP.Instance.gameObject.SetActive(true);
            settingsMenu.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Callback for the two-second timer started by the upgradePoints setter.
    /// </summary>
    void HideExpForKillPopup()
    {
        expForKillText.gameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps in the given sprite and shows the vehicle crosshair image.
    /// </summary>
    public void ShowCrosshair(Sprite crosshairSprite)
    {
        VehicleCrosshair.sprite = crosshairSprite;
        VehicleCrosshair.enabled = true;
    }

    public void HideCrosshair()
    {
        // Unity's object check lets this run when the image is unassigned or destroyed.
        if (VehicleCrosshair)
        {
            VehicleCrosshair.enabled = false;
        }
    }

    /// <summary>
    /// Waits in one-second unscaled steps, so it still runs while Time.timeScale is 0, then invokes
    /// the callback.
    /// </summary>
    public static IEnumerator WaitForSecondsRealtime(float seconds, System.Action callback)
    {
        // The loop runs ceil(seconds) times for positive values. Example: 2 waits two steps and
        // 2.5 waits three, while 0 or less calls back without waiting.
        for (int _i = 0; _i < seconds; _i++)
        {
            yield return new WaitForSecondsRealtime(1);
        }

        // The callback runs once, at the end of the wait.
        callback();
    }
}
