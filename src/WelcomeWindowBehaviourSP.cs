using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The LOGIN scene's welcome window, shown with the player's name, level and experience once an
/// account or a guest is ready.
/// </summary>
public class WelcomeWindowBehaviourSP : MonoBehaviour
{
    public static WelcomeWindowBehaviourSP instance;
    public GameObject window;
    public Text Username;
    public Text Level;
    public Text Experience;

    void Awake()
    {
        instance = this;
    }

    public void SetUserInfo(string username, float experience, int level)
    {
        Username.text = username;
        Level.text = "Level: " + level;
        Experience.text = "Experience: " + experience;
        window.SetActive(true);
    }
}
