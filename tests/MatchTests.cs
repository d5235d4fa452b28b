/*
 * Plays single-player matches end to end through a Session. Each test checks the singletons, the
 * PlayerPrefs and the screen text that Show returns. A test opens one or more sessions in using
 * blocks and starts a match through Match with a mode, an enemy type, a kill target and a match
 * time. It then drives the game with Run commands (key presses, clicks, waits) and reads state
 * from SinglePlayerGameManagerSP.Instance and AiSpawnerSP.Instance. Until and Fight take a
 * condition and a limit in seconds, so asserts placed after them count on that condition having
 * been reached.
 */
using System;
using UnityEngine;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// Defaults are the Zombies enemy, two kills and five seconds of match time. Each test
    /// overrides only the value its rule depends on; for example, matchTime: 0 makes an SpTime
    /// match winnable within a 0.2 second wait.
    /// </summary>
    static Session Match(string mode, string enemy = "Zombies", int toKill = 2, int matchTime = 5) { return Play.Match(mode, enemy, toKill, matchTime); }
    /// <summary>
    /// Forwarders to Play, so test bodies stay short. The last argument is the time limit in
    /// seconds.
    /// </summary>
    static void Until(Session s, Func<bool> done, float seconds) { Play.Until(s, done, seconds); }
    static void Fight(Session s, Func<bool> done, float seconds) { Play.Fight(s, done, seconds); }
    /// <summary>
    /// Passed as the done condition to Fight and Until so that they run until the match ends.
    /// </summary>
    static bool Over() { return Play.Over(); }

    [Fact]
    public void ThePlayerHoldsTheLoadoutOfItsEnemyType()
    {
        // With the ImZombie enemy type the player gets a zombie loadout and the spawned AI are
        // soldiers. The second block checks the same rule for Humans.
        using (var s = Match("SpTime", "ImZombie", matchTime: 10))
        {
            Assert.Equal(new[] { "ZombieClaws" }, WeaponManager.i.allWeapons.ConvertAll(w => w.weaponName).ToArray());
            Assert.Contains("Icon: ZombieClawsIcon", s.Show());
            // Waits for two live AI before the name check, because Assert.All over an empty
            // aiAlive list would pass without checking anything.
            Play.Until(s, () => AiSpawnerSP.Instance.aiAlive.Count == 2, 5);
            Assert.All(AiSpawnerSP.Instance.aiAlive, ai => Assert.StartsWith("Soldier", ai.name));
        }
        using (var s = Match("SpTime", "Humans", matchTime: 10))
        {
            Assert.Equal(new[] { "Knife", "Pistol", "M4", "Shotgun", "GrenadeLauncher" }, WeaponManager.i.allWeapons.ConvertAll(w => w.weaponName).ToArray());
            // The connect menu's Loadout holds as many entries as the five weapons listed above.
            Assert.Equal(5, ConnectMenuSP.instance.Loadout.Count);
        }
    }

    [Fact]
    public void AKillMatchIsWonAndUnlocksTheNextMap()
    {
        using (var s = Match("SpKill a number of zombies"))
        {
            // The number keys switch weapons, as the ammo checks in the save tests show, so the
            // fight runs with the third slot.
            s.Run("key 3");
            Fight(s, Over, 60);
            // The short wait lets the end screen appear before its text is captured.
            string shown = s.Run("wait 0.1", "show");
            Assert.True(SinglePlayerGameManagerSP.Instance.wonGame);
            Assert.Equal(1, PlayerPrefs.GetInt("GamesWon"));
            // Unlocked maps are stored under enemy type + mode + "UnlockedMaps" as a list in which
            // each name sits between semicolons. Matching ";SpDesert;" therefore checks for the
            // whole name.
            Assert.Contains(";SpDesert;", PlayerPrefs.GetString("ZombiesSpKill a number of zombiesUnlockedMaps"));
            Assert.True(PlayerPrefs.HasKey("SpKill a number of zombies best time"));
            Assert.Contains("winIon: Win", shown);
            Assert.Contains("Label: New content unlocked!", shown);
            // The fight can overshoot the two required kills, so any single-digit count from 2 to
            // 9 is accepted.
            Assert.Matches("killsText: Kills: [2-9]", shown);
            Assert.False(AiSpawnerSP.Instance.enabled);
            // Continuing loads the next map, SpDesert, and clears nextMap back to an empty string.
            s.Run("click unlockedMessage/ContinueToNextMap", "wait 0.1");
            Assert.StartsWith("SpDesert", s.Show());
            Assert.Equal("", SinglePlayerGameManagerSP.Instance.nextMap);
        }
    }

    [Fact]
    public void TimeAndFindModesAreWonByTheirOwnRule()
    {
        // SpTime is won by outlasting the timer, so a zero match time is a win after the first
        // short wait.
        using (var s = Match("SpTime", matchTime: 0))
        {
            s.Run("wait 0.2");
            Assert.True(SinglePlayerGameManagerSP.Instance.wonGame);
            Assert.Contains(";SpDesert;", PlayerPrefs.GetString("ZombiesSpTimeUnlockedMaps"));
        }
        using (var s = Match("SpFind Object"))
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            Assert.Contains("Goal: Find 3 Objects", s.Show());
            // Each of the three pickups waits until exactly one collectible is active, moves the
            // player onto it and then waits 0.1 s. The counter must then equal the number found so
            // far.
            for (int found = 1; found <= 3; found++)
            {
                Until(s, () => SinglePlayerGameManagerSP.Instance.activeCollectibleObjects.Count == 1, 5);
                player.transform.position = SinglePlayerGameManagerSP.Instance.activeCollectibleObjects[0].transform.position;
                s.Run("wait 0.1");
                Assert.Equal(found, SinglePlayerGameManagerSP.Instance.collectibleObjectSspnawed);
                // The progress text is checked only before the third pickup, because that pickup
                // ends the match.
                if (found < 3) Assert.Contains("objectsRemainingText: Object#: " + found + "/3", s.Show());
                // The player returns to the origin before the next object spawns.
                player.transform.position = Vector3.zero;
            }
            Assert.True(SinglePlayerGameManagerSP.Instance.wonGame);
        }
    }

    [Fact]
    public void WavesRunToTheLastOneAndWin()
    {
        using (var s = Match("SpWave"))
        {
            // The wave text before and after the first wave is checked against currentWave going
            // from 1 to 2.
            Assert.Contains("waveText: Wave: 2 zombies and soldiers", s.Show());
            Assert.Equal(1, AiSpawnerSP.Instance.currentWave);
            // Raising health to 1000 keeps the player alive through up to 150 seconds of fighting
            // across both waits.
            GameObject.FindGameObjectWithTag("Player").GetComponent<SinglePlayerDamageSP>().health = 1000;
            s.Run("key 3");
            Fight(s, () => AiSpawnerSP.Instance.currentWave == 2, 60);
            Assert.Contains("waveText: Wave: 3 zombies and soldiers", s.Show());
            Fight(s, Over, 90);
            Assert.True(SinglePlayerGameManagerSP.Instance.wonGame);
            // Seven kills in total across all waves of this match.
            Assert.Equal(7, AiSpawnerSP.Instance.kills);
        }
    }

    [Fact]
    public void TabPausesAndResumesAndOpensTheSettings()
    {
        using (var s = Match("SpTime", matchTime: 10))
        {
            // Tab pauses: the time scale drops to 0 and the weapon grid is hidden. A second Tab
            // restores a time scale of 1 and shows the weapon slots again.
            Assert.Contains("Paused: Paused", s.Run("key Tab", "show"));
            Assert.Equal(0, Time.timeScale);
            Assert.False(SinglePlayerGameManagerSP.Instance.weaponsAvailableGrid.activeSelf);
            Assert.DoesNotContain("Paused: Paused", s.Run("key Tab", "show"));
            Assert.Equal(1, Time.timeScale);
            Assert.Contains("WeaponSlot(Clone)", s.Show());

            // Settings opens from the pause menu and shows the default High quality. The next Tab
            // brings the paused screen back instead of resuming.
            s.Run("key Tab", "click Settings");
            Assert.Contains("qualityText: High", s.Show());
            Assert.Contains("Paused: Paused", s.Run("key Tab", "show"));
        }
    }

    [Fact]
    public void RestartReloadsTheMapTwiceAndLeavingGoesToTheMenu()
    {
        using (var s = Match("SpWave"))
        {
            // A restart resets the time scale to 1, clears lastSpMatchDetail and starts again at
            // wave 1. GamesPlayed is 2 after the two restarts.
            s.Run("key Tab", "click tabmenu/RestartSp", "wait 0.1");
            Assert.Equal(1, Time.timeScale);
            Assert.Empty(ConnectMenuSP.instance.lastSpMatchDetail);
            Assert.Equal(1, AiSpawnerSP.Instance.currentWave);
            s.Run("key Tab", "click tabmenu/RestartSp", "wait 0.1");
            Assert.Empty(ConnectMenuSP.instance.lastSpMatchDetail);
            Assert.Equal(2, PlayerPrefs.GetInt("GamesPlayed"));
            Assert.StartsWith("SpEmpire", s.Show());

            // Leaving needs 1.5 s of waiting before the single-player menu scene is shown.
            s.Run("key Tab", "click Leave", "wait 1.5");
            Assert.StartsWith("Singleplayer menu", s.Show());
        }
    }

    [Fact]
    public void UnlocksGoModeByModeThenEnemyByEnemy()
    {
        using (var s = Match("SpWave"))
        {
            SinglePlayerGameManagerSP game = SinglePlayerGameManagerSP.Instance;
            // Clearing nextMap and calling EndGame(true) directly gives a win without fighting.
            // Winning SpWave with Zombies unlocks the Humans enemy.
            game.nextMap = "";
            game.EndGame(true);
            s.Run("wait 0.1");
            Assert.Equal("Humans;", PlayerPrefs.GetString("UnlockedEnemys"));
            // With no next map, the game returns by itself to the single-player menu within 11.5
            // s.
            Assert.StartsWith("Singleplayer menu", s.Run("wait 11.5", "show"));
        }
        // Each pair is (mode won, mode it unlocks) for Humans: Find Object, then Kill, then Time,
        // then Wave. Each newly unlocked mode's map list starts with SpEmpire.
        foreach (var step in new[] { ("SpFind Object", "SpKill a number of zombies"), ("SpKill a number of zombies", "SpTime"), ("SpTime", "SpWave") })
        {
            using (var s = Match(step.Item1, "Humans", matchTime: 10))
            {
                SinglePlayerGameManagerSP.Instance.nextMap = "";
                SinglePlayerGameManagerSP.Instance.EndGame(true);
                s.Run("wait 0.1");
                Assert.Contains(step.Item2, PlayerPrefs.GetString("HumansUnlockedGameModes"));
                Assert.Contains(";SpEmpire;", PlayerPrefs.GetString("Humans" + step.Item2 + "UnlockedMaps"));
            }
        }
    }

    [Fact]
    public void TheBestTimeIsKeptOnlyWhenLower()
    {
        using (var s = Match("SpKill a number of zombies", toKill: 50))
        {
            // A stored best of 1000 s is beaten by ending at once, because the elapsed time is
            // under 10 s.
            PlayerPrefs.SetInt("SpKill a number of zombies best time", 1000);
            SinglePlayerGameManagerSP.Instance.EndGame(true);
            Assert.True(PlayerPrefs.GetInt("SpKill a number of zombies best time") < 10);
        }
        using (var s = Match("SpKill a number of zombies", toKill: 50))
        {
            // Moving refTime back 500 s makes the elapsed time about 500 s, which is worse than
            // 100, so 100 is kept. It is shown as 01:40, that is 100 / 60 = 1 minute and 40
            // seconds.
            AiSpawnerSP.Instance.refTime -= 500;
            PlayerPrefs.SetInt("SpKill a number of zombies best time", 100);
            SinglePlayerGameManagerSP.Instance.EndGame(true);
            Assert.Equal(100, PlayerPrefs.GetInt("SpKill a number of zombies best time"));
            Assert.Contains("bestTimeText: Your best time: 01:40", s.Run("wait 0.1", "show"));
        }
        using (var s = Match("SpKill a number of zombies", toKill: 50))
        {
            // A loss writes no best-time key and shows neither the best-time text nor the unlock
            // message.
            SinglePlayerGameManagerSP.Instance.EndGame(false);
            string shown = s.Run("wait 0.1", "show");
            Assert.False(PlayerPrefs.HasKey("SpKill a number of zombies best time"));
            Assert.DoesNotContain("bestTimeText", shown);
            Assert.DoesNotContain("New content unlocked!", shown);
        }
    }

    [Fact]
    public void ACampaignWinCompletesTheMissionAndUnlocksTheNext()
    {
        using (var s = new Session())
        {
            // Starts mission 1 from the campaign menu and wins it directly through EndGame.
            s.Run("load CampaignMenu", "click Mission1", "wait 0.1");
            SinglePlayerGameManagerSP.Instance.EndGame(true);
            string shown = s.Run("wait 0.1", "show");
            // Mission1State becomes 2, the value the campaign menu shows as Completed.
            // Mission2State stays 0 here, yet the menu later lists mission 2 as Unlocked.
            Assert.Equal(2, PlayerPrefs.GetInt("Mission1State"));
            Assert.Equal(0, PlayerPrefs.GetInt("Mission2State"));
            Assert.Contains("winIon: Win", shown);
            s.Run("click winScreen/ContinueToNextMap", "wait 0.1");
            // Continuing moves the current mission to "2", switches to the kill mode and loads
            // SpDesert.
            Assert.Equal("2", MissionHandler.m_curMissionID);
            Assert.Equal("SpKill a number of zombies", ConnectMenuSP.instance.gameMode);
            Assert.StartsWith("SpDesert", s.Show());
            Assert.Contains("Mission2/Icon: Unlocked", s.Run("load CampaignMenu", "show"));
            Assert.Contains("Mission3/Icon: Locked", s.Show());
        }
    }

    [Fact]
    public void ASavedMatchResumesWhereItWas()
    {
        using (var s = new Session())
        {
            // The save has kills 3 and killRemain 1, so one more kill wins with 4 kills. Loadout
            // indices 0, 2 and 3 pick Knife, M4 and Shotgun from the Humans weapon order. gunOne
            // and gunTwo ammo are read back under keys 2 and 3.
            s.WriteSaves(new XmlSaveDataSP
            {
                levelName = "SpEmpire", spGameMode = "SpKill a number of zombies", enemyType = "Zombies", maxAi = 1,
                loadout = new[] { 0, 2, 3 }, pos = new float[] { 2, 0, 4 }, playerHealth = 70, upgradePoints = 1500,
                gunOneBullets = 7, gunOneClips = 20, gunTwoBullets = 3, gunTwoClips = 5, kills = 3, killRemain = 1,
                spanTime = 12, waves = "{\"xsw\":[]}", missions = "{\"m_missions\":[]}"
            });
            s.Run("click PlayAsGuest", "click LoadGame", "wait 0.1", "click SaveSlot(Clone)", "wait 0.1");
            string shown = s.Show();
            Assert.StartsWith("SpEmpire", shown);
            Assert.Contains("hpText: 70", shown);
            Assert.Contains("upgradePointsText: $ 1500", shown);
            Assert.Equal(new Vector3(2, 0, 4), GameObject.FindGameObjectWithTag("Player").transform.position);
            Assert.Equal(new[] { "Knife", "M4", "Shotgun" }, WeaponManager.i.allWeapons.ConvertAll(w => w.weaponName).ToArray());
            Assert.Contains("ammoText: 7 | 20", s.Run("key 2", "wait 1", "show"));
            Assert.Contains("ammoText: 3 | 5", s.Run("key 3", "wait 1", "show"));
            Assert.Equal(3, AiSpawnerSP.Instance.kills);
            // refTime is counted in seconds since DateTime.MinValue. The saved spanTime of 12 puts
            // it at least 11 s in the past, leaving one second for time spent loading.
            Assert.True(AiSpawnerSP.Instance.refTime < DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds - 11);
            s.Run("key 2");
            Fight(s, Over, 60);
            Assert.True(SinglePlayerGameManagerSP.Instance.wonGame);
            Assert.Equal(4, AiSpawnerSP.Instance.kills);
            Assert.Contains("killsText: Kills: 4", s.Run("wait 0.1", "show"));
        }
        using (var s = new Session())
        {
            // A find-object save with 3 to spawn and 2 remaining shows 1/3 found. A
            // matchTimeInSeconds of 300 comes back as a MatchTime of 5, that is 300 / 60.
            s.WriteSaves(new XmlSaveDataSP
            {
                levelName = "SpEmpire", spGameMode = "SpFind Object", enemyType = "Zombies", loadout = new[] { 0 }, pos = new float[] { 0, 0, 0 },
                playerHealth = 100, matchTimeInSeconds = 300, numberOfCollectibleObjectsToSpawn = 3, remainingObjects = 2,
                currentMissionID = "1", waves = "{\"xsw\":[]}", missions = "{\"m_missions\":[]}"
            });
            s.Run("click PlayAsGuest", "click LoadGame", "wait 0.1", "click SaveSlot(Clone)", "wait 0.1");
            Assert.Contains("objectsRemainingText: Object#: 1/3", s.Show());
            Assert.Equal(5, ConnectMenuSP.instance.MatchTime);
        }
    }

    [Fact]
    public void ASavedWaveMatchGoesOnWithItsWaves()
    {
        using (var s = new Session())
        {
            // Each wave is JSON that holds AI entries, which are themselves JSON strings. Both
            // waves have a single zombie.
            string waves = JsonUtility.ToJson(new XmlSaveWavesContainerSP(new[]
            {
                new XmlSaveWavesSP("First", new[] { JsonUtility.ToJson(new XmlWaveAiSP("Zombie", 1)) }),
                new XmlSaveWavesSP("Last", new[] { JsonUtility.ToJson(new XmlWaveAiSP("Zombie", 1)) })
            }));
            s.WriteSaves(new XmlSaveDataSP
            {
                levelName = "SpDesert", spGameMode = "SpWave", enemyType = "Zombies", maxAi = 2, loadout = new[] { 2 }, gunOneBullets = 30, gunOneClips = 60,
                pos = new float[] { 0, 0, 0 }, playerHealth = 100, currentWave = 2, waves = waves
            });
            s.Run("click PlayAsGuest", "click LoadGame", "wait 0.1", "click SaveSlot(Clone)", "wait 0.1");
            // currentWave 2 resumes at the wave named "Last", so one kill ends the match with a
            // win.
            Assert.Contains("waveText: Last", s.Show());
            Fight(s, Over, 60);
            Assert.True(SinglePlayerGameManagerSP.Instance.wonGame);
            Assert.Equal(1, AiSpawnerSP.Instance.kills);
        }
    }
}
