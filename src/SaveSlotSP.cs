/*
 * Represents one row in the save list. Feed writes the save's enemy type, game mode and save time
 * into the row's labels. Load turns the row's XmlSaveDataSP into a new SaveSP on the ConnectMenuSP
 * object, sets the menu and MissionHandler state from it, and then loads the saved scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SaveSlotSP : MonoBehaviour
{
    public XmlSaveDataSP xsd;

    public Text enemy;
    public Text mod;
    public Text datetime;

    /// <summary>
    /// SetParent keeps the world scale by default, so under a scaled canvas the local scale can
    /// drift from 1. It is reset to 1 every frame.
    /// </summary>
    void LateUpdate()
    {
        transform.localScale = new Vector3(1, 1, 1);
    }

    public void Feed()
    {
        // An enemy type not listed here leaves the label's existing text unchanged.
        switch (xsd.enemyType)
        {
            case "Humans":
                enemy.text = "Against humans";
                break;
            case "Zombies":
                enemy.text = "Against zombies";
                break;
            case "ImZombie":
                enemy.text = "Zombie vs humans";
                break;
        }

        mod.text = xsd.spGameMode;
        datetime.text = xsd.saveTime.ToString();
    }

    public void Load(int level)
    {
        ConnectMenuSP.instance.gameMode = xsd.spGameMode;
        // A new SaveSP is added on every load, and its Awake makes it SaveSP.Instance.
        var save = ConnectMenuSP.instance.gameObject.AddComponent<SaveSP>();
        save.aiToKill = xsd.aiToKill;
        save.currentWave = xsd.currentWave;
        save.enemyType = xsd.enemyType;
        save.gunOneBullets = xsd.gunOneBullets;
        save.gunOneClips = xsd.gunOneClips;
        save.gunTwoBullets = xsd.gunTwoBullets;
        save.gunTwoClips = xsd.gunTwoClips;
        save.killRemain = xsd.killRemain;
        save.levelName = xsd.levelName;
        // Parses the stored JSON string back into the wave container.
        save.waves = JsonUtility.FromJson<XmlSaveWavesContainerSP>(xsd.waves);

        // With more than one index, the loadout takes the first three plus a fourth if present.
        // For example, {4, 0, 7} yields GameWeapons[4], [0] and [7]. A single index gives a
        // one-weapon loadout.
        if (xsd.loadout.Length > 1)
        {
            save.loadout = new List<WeaponSP>();
            save.loadout.Add(GameResourcesSP.instance.GameWeapons[xsd.loadout[0]]);
            save.loadout.Add(GameResourcesSP.instance.GameWeapons[xsd.loadout[1]]);
            save.loadout.Add(GameResourcesSP.instance.GameWeapons[xsd.loadout[2]]);
            if (xsd.loadout.Length > 3)
            {
                save.loadout.Add(GameResourcesSP.instance.GameWeapons[xsd.loadout[3]]);
            }

        }
        else
        {
            save.loadout = new List<WeaponSP>();
            save.loadout.Add(GameResourcesSP.instance.GameWeapons[xsd.loadout[0]]);
        }
        save.matchTimeInSeconds = xsd.matchTimeInSeconds;
        save.maxAi = xsd.maxAi;
        save.nadeCount = xsd.nadeCount;
        save.numberOfCollectibleObjectsToSpawn = xsd.numberOfCollectibleObjectsToSpawn;
        save.playerHealth = xsd.playerHealth;
        // pos must hold at least three values, read as x, y and z.
        save.playerPos = new Vector3(xsd.pos[0], xsd.pos[1], xsd.pos[2]);
        save.remainingObjects = xsd.remainingObjects;
        save.saveTime = xsd.saveTime;
        save.spanTime = xsd.spanTime;
        save.spGameMode = xsd.spGameMode;
        save.upgradePoints = xsd.upgradePoints;
        save.kills = xsd.kills;
        save.currentMissionID = xsd.currentMissionID;
        save.NextMissionID = xsd.NextMissionID;
        save.missions = xsd.missions;

        // Campaign saves take these menu limits from PlayerPrefs, and the match time (in minutes)
        // from the save.
        if (!string.IsNullOrEmpty(save.currentMissionID))
        {
            ConnectMenuSP.instance.objectsToFind = PlayerPrefs.GetInt("CampaignObjectsI");
            ConnectMenuSP.instance.zombiesToKill = PlayerPrefs.GetInt("CampaignZTKI");
            ConnectMenuSP.instance.maxAi = PlayerPrefs.GetInt("MaxAII");
            ConnectMenuSP.instance.MatchTime = save.matchTimeInSeconds / 60;
        }
        // These are set even for non-campaign saves, so an empty ID there replaces the handler's
        // previous IDs.
        MissionHandler.m_curMissionID = save.currentMissionID;
        MissionHandler.m_nextMissionID = save.NextMissionID;
        // missions is a JSON string; a save made outside the campaign may have none.
        if (!string.IsNullOrEmpty(save.missions))
        {
            MissionHandler.Missions = JsonUtility.FromJson<Missions>(save.missions);
            MissionHandler.m_missions = MissionHandler.Missions.m_missions;
        }

        ConnectMenuSP.instance.enemyType = xsd.enemyType; 
        
        // The popup is shown before LoadLevel starts the saved scene by name. That name must match
        // a scene in the build.
        FeedbackSP.ShowPopup("LOADING", 10);
        Application.LoadLevel(save.levelName);
    }
}
