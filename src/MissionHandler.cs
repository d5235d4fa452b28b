using System.Collections.Generic;

/// <summary>
/// The campaign's state, static so it outlives the scene loads between missions. An empty
/// m_curMissionID means no mission is running.
/// </summary>
public static class MissionHandler
{
    public static string m_curMissionID;
    public static string m_nextMissionID;
    public static List<MissionLight> m_missions = new List<MissionLight>();
    public static Missions Missions;
}
