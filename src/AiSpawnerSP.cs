using System;
using System.Collections.Generic;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the single-player mode: keeps up to MaxAi enemies of the chosen type alive at the spawn
/// points, counts them, and ends the match through SinglePlayerGameManagerSP.EndGame when the
/// mode is won.
/// </summary>
public class AiSpawnerSP : SingletonSP<AiSpawnerSP>
{
    public GameObject[] zombiePrefabs;
    public GameObject[] soldierPrefabs;
    public Transform[] spawnPoints;
    public float spawnInterval = 1;
    /// <summary>
    /// How close the player must come to a collectible to take it.
    /// </summary>
    public float pickUpDistance = 2;
    public GameObject findObjectModeUI;
    public Text objectsRemainingText;
    public Text waveText;
    /// <summary>
    /// Each wave is a message and the enemies to spawn, each entry of Ai an XmlWaveAiSP as JSON.
    /// </summary>
    public List<XmlSaveWavesSP> waves = new List<XmlSaveWavesSP>();

    public List<GameObject> aiAlive = new List<GameObject>();
    public int aiSpawned;
    public int kills;
    /// <summary>
    /// The wave in progress, from 1; 0 before the first.
    /// </summary>
    public int currentWave;
    /// <summary>
    /// The match's start, in seconds since DateTime.MinValue.
    /// </summary>
    public double refTime;
    public int matchTimeInSeconds;

    private string gameMode;
    private int maxAi;
    private int aiToKill;
    private float elapsed;
    private float nextSpawn;
    private GameObject[] enemies;
    private Queue<GameObject> waveQueue = new Queue<GameObject>();
    private bool ended;

    public void SetGameMode(string gameMode, Dictionary<string, string> settings)
    {
        this.gameMode = gameMode;
        maxAi = int.Parse(settings["MaxAi"]);
        enemies = settings["EnemyType"] == "Zombies" ? zombiePrefabs : soldierPrefabs;
        if (settings.ContainsKey("AiToKill"))
        {
            aiToKill = int.Parse(settings["AiToKill"]);
        }
        if (settings.ContainsKey("Match time"))
        {
            matchTimeInSeconds = int.Parse(settings["Match time"]);
        }
        refTime = DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds;

        // A resumed save goes on from where it was: kills made (enemies spawned and gone) and still
        // to make, the match time and the time already spent, the wave and its list.
        SaveSP save = SaveSP.Instance;
        if (save)
        {
            kills = save.kills;
            aiSpawned = save.kills;
            aiToKill = save.kills + save.killRemain;
            matchTimeInSeconds = save.matchTimeInSeconds;
            elapsed = (float)save.spanTime;
            refTime -= save.spanTime;
            currentWave = save.currentWave;
            if (save.waves != null && save.waves.xsw != null)
            {
                waves = new List<XmlSaveWavesSP>(save.waves.xsw);
            }
        }
        // A restart goes on with the wave it was in, and clears what Restart left for it.
        string restartedWave;
        if (ConnectMenuSP.instance.lastSpMatchDetail.TryGetValue("CurrentWave", out restartedWave))
        {
            currentWave = int.Parse(restartedWave);
            ConnectMenuSP.instance.lastSpMatchDetail.Remove("CurrentWave");
            ConnectMenuSP.instance.isRoomRestarting = false;
        }
        if (gameMode == "SpWave")
        {
            // The wave in progress starts again from its beginning.
            currentWave = Mathf.Max(0, currentWave - 1);
            StartWave();
        }
    }

    void Update()
    {
        if (gameMode == null || ended)
        {
            return;
        }
        aiAlive.RemoveAll(ai => !ai);
        elapsed += Time.deltaTime;
        switch (gameMode)
        {
            case "SpKill a number of zombies":
                if (kills >= aiToKill)
                {
                    End(true);
                    return;
                }
                KeepSpawning();
                break;
            case "SpTime":
                if (elapsed >= matchTimeInSeconds)
                {
                    End(true);
                    return;
                }
                KeepSpawning();
                break;
            case "SpFind Object":
                CollectObjects();
                KeepSpawning();
                break;
            case "SpWave":
                while (waveQueue.Count > 0 && aiAlive.Count < maxAi)
                {
                    Spawn(waveQueue.Dequeue());
                }
                if (waveQueue.Count == 0 && aiAlive.Count == 0)
                {
                    StartWave();
                }
                break;
        }
    }

    void KeepSpawning()
    {
        if (aiAlive.Count < maxAi && Time.time >= nextSpawn && enemies.Length > 0)
        {
            Spawn(enemies[UnityEngine.Random.Range(0, enemies.Length)]);
            nextSpawn = Time.time + spawnInterval;
        }
    }

    void Spawn(GameObject prefab)
    {
        Transform point = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
        aiAlive.Add(Instantiate(prefab, point.position, point.rotation));
        aiSpawned++;
    }

    /// <summary>
    /// The match is won after the last wave.
    /// </summary>
    void StartWave()
    {
        if (currentWave >= waves.Count)
        {
            End(true);
            return;
        }
        XmlSaveWavesSP wave = waves[currentWave];
        currentWave++;
        if (waveText)
        {
            waveText.text = wave.msg;
        }
        foreach (string entry in wave.Ai)
        {
            XmlWaveAiSP ai = JsonUtility.FromJson<XmlWaveAiSP>(entry);
            GameObject prefab = Array.Find(zombiePrefabs, e => e.name == ai.prefab) ?? Array.Find(soldierPrefabs, e => e.name == ai.prefab);
            for (int i = 0; i < ai.numberToSpawn && prefab; i++)
            {
                waveQueue.Enqueue(prefab);
            }
        }
    }

    /// <summary>
    /// Touching an active collectible takes it; the game manager spawns the next one. Finding them
    /// all wins.
    /// </summary>
    void CollectObjects()
    {
        SinglePlayerGameManagerSP game = SinglePlayerGameManagerSP.Instance;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        foreach (GameObject item in game.activeCollectibleObjects.ToArray())
        {
            if (item && player && Vector3.Distance(item.transform.position, player.transform.position) <= pickUpDistance)
            {
                game.activeCollectibleObjects.Remove(item);
                Destroy(item);
                game.collectibleObjectSspnawed++;
                if (game.collectibleObjectSspnawed >= game.numberOfCollectibleObjectsToSpawn)
                {
                    End(true);
                }
            }
        }
    }

    void End(bool won)
    {
        ended = true;
        SinglePlayerGameManagerSP.Instance.EndGame(won);
    }
}
