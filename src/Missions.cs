using System;
using System.Collections.Generic;

/// <summary>
/// Wrapper for the mission list because JsonUtility cannot take a bare list at the top level.
/// </summary>
[Serializable]
public class Missions
{
    public List<MissionLight> m_missions;

    public Missions()
    {
    }

    public Missions(List<MissionLight> missions)
    {
        m_missions = missions;
    }
}
