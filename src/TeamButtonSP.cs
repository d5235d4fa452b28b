using UnityEngine;

/// <summary>
/// Outside the lobby, the team picker's panels: team A, team B and the zombies. CharacterZ is the
/// panel of the team the character belongs to.
/// </summary>
public class TeamButtonSP : MonoBehaviour
{
    public enum TeamScreen
    {
        TeamA = 1,
        TeamB = 2,
        ZombieScreen = 3
    }

    public static TeamButtonSP instance;
    public GameObject CharacterZ;
    public GameObject TeamA;
    public GameObject TeamB;
    public GameObject Zombies;

    void Awake()
    {
        instance = this;
    }

    public void SetScreen(int screen)
    {
        TeamA.SetActive(screen == (int)TeamScreen.TeamA);
        TeamB.SetActive(screen == (int)TeamScreen.TeamB);
        Zombies.SetActive(screen == (int)TeamScreen.ZombieScreen);
    }

    public void SetScreen(TeamScreen screen)
    {
        SetScreen((int)screen);
    }
}
