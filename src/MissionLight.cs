using System;

/// <summary>
/// The plain record of a campaign mission, kept in MissionHandler after its marker is gone.
/// </summary>
[Serializable]
public class MissionLight
{
    public string m_id;
    public string m_nextMissionId;
    public string m_principleMod;
    public string m_enemyType;
    public string m_sceneName;

    public MissionLight()
    {
    }

    public MissionLight(string id, string nextMissionId, string principleMod, string enemyType, string sceneName)
    {
        m_id = id;
        m_nextMissionId = nextMissionId;
        m_principleMod = principleMod;
        m_enemyType = enemyType;
        m_sceneName = sceneName;
    }
}
