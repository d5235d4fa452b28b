/*
 * Represents one node of the campaign map, with a saved state of Unlocked, Locked or Completed.
 * Awake reads that state from PlayerPrefs under "Mission<id>State", or writes the inspector value
 * there when the key is missing, then sets the icon and adds a MissionLight for this node to
 * MissionHandler.m_missions. A click on a node that is not locked sets the current and next
 * mission ids and the mode and enemy, then loads the node's scene asynchronously. ResetAllMissions
 * clears every node's saved state, unlocks only the default nodes, and reloads "CampaignMenu".
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Mission : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject rotateCircle;

    public string m_id;
    public string m_nextMissionID;
    /// <summary>
    /// Saved as the enum's integer value (Unlocked 0, Locked 1, Completed 2), so reordering State
    /// would change what existing saves mean.
    /// </summary>
    public State m_state;

    /// <summary>
    /// Only default missions are set back to Unlocked by ResetAllMissions. Every other mission
    /// loses its key and falls back to its inspector state.
    /// </summary>
    public bool isDefault;


    public Image m_icon;

    public GameObject m_selectedIndicator;

    public Sprite m_unlockedIcon;

    public Sprite m_lockedIcon;

    public Sprite m_completedIcon;

    public string m_sceneToLoad;

    public PrincipleModNames PrinincipleMod;
    public EnemyTypes EnemyType;

    [HideInInspector]
    public string m_principleModName;
    [HideInInspector]
    public string m_enemyType;

    public GameObject m_whiteCircle;

    public enum State
    {
        Unlocked,
        Locked,
        Completed
    }
    public enum PrincipleModNames
    {
        SpFind,
        SpKill,
        SpTime,
        SpWave
    }

    public enum EnemyTypes
    {
        Zombies,
        Humans,
        ImZombie,
    }

    void Awake()
    {
        if (PlayerPrefs.HasKey("Mission" + m_id + "State"))
        {
            // A saved state overrides the inspector value.
            m_state = (State)PlayerPrefs.GetInt("Mission" + m_id + "State");
        }
        else
        {
            // Writes the inspector state, so the key exists from now on.
            PlayerPrefs.SetInt("Mission" + m_id + "State", (int)m_state);
        }

        switch (PrinincipleMod)
        {
            case PrincipleModNames.SpFind:
                // The find and kill mode names are full strings, and the time and wave names are
                // the enum names. All four match the mode strings MenuButtonSP checks and saves.
                m_principleModName = "SpFind Object";
                break;
            case PrincipleModNames.SpKill:
                m_principleModName = "SpKill a number of zombies";
                break;
            case PrincipleModNames.SpTime:
                m_principleModName = PrinincipleMod.ToString();
                break;
            case PrincipleModNames.SpWave:
                m_principleModName = PrinincipleMod.ToString();
                break;
        }

        m_enemyType = EnemyType.ToString();

        switch (m_state)
        {
            case State.Unlocked:
                m_icon.sprite = m_unlockedIcon;
                rotateCircle.SetActive(true);
                break;

            case State.Locked:
                m_icon.sprite = m_lockedIcon;
                rotateCircle.SetActive(false);
                break;

            case State.Completed:
                m_icon.sprite = m_completedIcon;
                rotateCircle.SetActive(false);
                break;
        }

        // Adds a node while the list is shorter than the number of Mission objects. For example,
        // with 10 nodes each Awake adds one until the count reaches 10. On a later load the count
        // is already 10, so no node is added again.
        if (MissionHandler.m_missions.Count != FindObjectsOfType<Mission>().Length)
        {
            MissionHandler.m_missions.Add(new MissionLight(m_id, m_nextMissionID, m_principleModName, m_enemyType, m_sceneToLoad));
            MissionHandler.Missions = new Missions(MissionHandler.m_missions);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_state != State.Locked)
        {
            ConnectMenuSP.instance.gameMode = m_principleModName;
            ConnectMenuSP.instance.enemyType = m_enemyType;
            FeedbackSP.ShowPopup("LOADING", 1000);
            FeedbackSP.instance.Loading.SetActive(true);

            // These ids are what ContinueToNextMap and _IngameDisconnect in MenuButtonSP read
            // later.
            MissionHandler.m_curMissionID = m_id;
            MissionHandler.m_nextMissionID = m_nextMissionID;

            SceneManager.LoadSceneAsync(m_sceneToLoad);

            // A mission start adds one to gamesPlayed and saves it, in the same way as the
            // end-of-mission path in MenuButtonSP.OnEnable.
            AuthenticationSP.instance.MyAccount.gamesPlayed++;
            PlayerPrefs.SetInt("GamesPlayed", AuthenticationSP.instance.MyAccount.gamesPlayed);
        }

    }

    public void ResetAllMissions()
    {
        foreach (var mission in FindObjectsOfType<Mission>())
        {
            PlayerPrefs.DeleteKey("Mission" + mission.m_id + "State");
            if (mission.isDefault)
            {
                PlayerPrefs.SetInt("Mission" + mission.m_id + "State", (int)State.Unlocked);
            }
        }

        // Saved to disk before the campaign menu reloads, so the reloaded nodes read the reset
        // states in Awake.
        PlayerPrefs.Save();

        Application.LoadLevel("CampaignMenu");

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The white circle shows only while the pointer is over the node.
        m_whiteCircle.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        m_whiteCircle.SetActive(false);
    }
}
