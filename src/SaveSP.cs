/*
 * Holds the state of one loaded single-player game at runtime, along with the serializable shapes
 * that state is stored in. SaveSlotSP.Load copies an XmlSaveDataSP into a fresh SaveSP. On the way
 * it turns the JSON wave string into an XmlSaveWavesContainerSP and the weapon indexes into
 * WeaponSP references. Instance lets other code reach the latest SaveSP. The component removes
 * itself when the "Singleplayer menu" scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SaveSP : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at whichever SaveSP woke most recently.
    /// </summary>
    public static SaveSP Instance;

    public string levelName;

    public string spGameMode;

    public string enemyType;

    public DateTime saveTime;

    public double spanTime;

    public int maxAi;
    public int kills;

    /// <summary>
    /// Built from the weapon indexes in XmlSaveDataSP.loadout. It holds one entry, or three to
    /// four, depending on how many indexes the save holds.
    /// </summary>
    public List<WeaponSP> loadout;

    public int nadeCount;

    public int gunOneBullets;
    public int gunOneClips;
    public int gunTwoBullets;
    public int gunTwoClips;

    public Vector3 playerPos;

    public int playerHealth;

    public int upgradePoints;

    public int currentWave;

    public XmlSaveWavesContainerSP waves;

    public int numberOfCollectibleObjectsToSpawn;

    public int remainingObjects;

    /// <summary>
    /// For campaign saves, SaveSlotSP.Load divides this by 60 using integer division, so 150 gives
    /// a menu match time of 2.
    /// </summary>
    public int matchTimeInSeconds;

    public int aiToKill;

    public int killRemain;

    /// <summary>
    /// JSON text for a Missions object, handed to MissionHandler by SaveSlotSP.Load.
    /// </summary>
    public string missions;
    public string currentMissionID;
    public string NextMissionID;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    public void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == "Singleplayer menu")
        {
            // Destroy(this) removes only this component and leaves the GameObject it was added to
            // in place.
            Destroy(this);
            
        }
    }
}

/// <summary>
/// Stored form of a save, where each field carries its XmlSerializer attribute name. The wave,
/// mission and position data are flattened into strings and arrays.
/// </summary>
[Serializable]
public class XmlSaveDataSP
{
    [System.Xml.Serialization.XmlAttributeAttribute("Level name")]
    public string levelName;
    [System.Xml.Serialization.XmlAttributeAttribute("Game mode")]
    public string spGameMode;

    [System.Xml.Serialization.XmlAttributeAttribute("Enemy type")]
    public string enemyType;

    [System.Xml.Serialization.XmlAttributeAttribute("Save time")]
    public DateTime saveTime;

    [System.Xml.Serialization.XmlAttributeAttribute("Span time")]
    public double spanTime;

    [System.Xml.Serialization.XmlAttributeAttribute("Max ai")]
    public int maxAi;

    [System.Xml.Serialization.XmlAttributeAttribute("Kills")]
    public int kills;

    /// <summary>
    /// Indexes into GameResourcesSP.instance.GameWeapons, resolved back to WeaponSP objects when
    /// the save is loaded.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute("Loadout")]
    public int[] loadout;

    [System.Xml.Serialization.XmlAttributeAttribute("Nade count")]
    public int nadeCount;

    [System.Xml.Serialization.XmlAttributeAttribute("Gun one bullets")]
    public int gunOneBullets;
    [System.Xml.Serialization.XmlAttributeAttribute("Gun one clips")]
    public int gunOneClips;
    [System.Xml.Serialization.XmlAttributeAttribute("Gun two bullets")]
    public int gunTwoBullets;
    [System.Xml.Serialization.XmlAttributeAttribute("Gun two clips")]
    public int gunTwoClips;

    /// <summary>
    /// Holds x, y and z in that order. SaveSlotSP.Load rebuilds the player position from this
    /// array, not from playerPos.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute("Player pos")]
    public float[] pos;

    public Vector3 playerPos;

    [System.Xml.Serialization.XmlAttributeAttribute("Player health")]
    public int playerHealth;

    [System.Xml.Serialization.XmlAttributeAttribute("Upgrade points")]
    public int upgradePoints;

    [System.Xml.Serialization.XmlAttributeAttribute("Current wave")]
    public int currentWave;

    /// <summary>
    /// JSON for an XmlSaveWavesContainerSP, parsed with JsonUtility when the save is loaded.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute("Waves")]
    public string waves;

    [System.Xml.Serialization.XmlAttributeAttribute("Number of collectible objects to spawn")]
    public int numberOfCollectibleObjectsToSpawn;

    [System.Xml.Serialization.XmlAttributeAttribute("Remaining objects")]
    public int remainingObjects;

    [System.Xml.Serialization.XmlAttributeAttribute("Match time in seconds")]
    public int matchTimeInSeconds;

    [System.Xml.Serialization.XmlAttributeAttribute("Ai to kill")]
    public int aiToKill;

    [System.Xml.Serialization.XmlAttributeAttribute("Kills remaining")]
    public int killRemain;

    [System.Xml.Serialization.XmlAttributeAttribute("Missions")]
    public string missions;
    [System.Xml.Serialization.XmlAttributeAttribute("Current Mission ID")]
    public string currentMissionID;
    [System.Xml.Serialization.XmlAttributeAttribute("Next Mission ID")]
    public string NextMissionID;

}

/// <summary>
/// [Serializable] on this class and the nested wave types is what lets JsonUtility fill them from
/// the waves string.
/// </summary>
[Serializable]
public class XmlSaveWavesContainerSP
{
    public XmlSaveWavesSP[] xsw;

    public XmlSaveWavesContainerSP()
    {
    }

    public XmlSaveWavesContainerSP(XmlSaveWavesSP[] xsw)
    {
        this.xsw = xsw;
    }
}

[Serializable]
public class XmlSaveWavesSP
{
    public string msg;
    public string[] Ai;

    public XmlSaveWavesSP()
    {
    }

    public XmlSaveWavesSP(string msg, string[] ai)
    {
        this.msg = msg;
        Ai = ai;
    }
}

[Serializable]
public class XmlWaveAiSP
{
    public string prefab;
    public int numberToSpawn;

    public XmlWaveAiSP()
    {
    }

    public XmlWaveAiSP(string prefab, int numberToSpawn)
    {
        this.prefab = prefab;
        this.numberToSpawn = numberToSpawn;
    }
}
