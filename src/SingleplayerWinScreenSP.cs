using UnityEngine;

/// <summary>
/// The single-player end screen: best time, kills and the win or lose icon, filled by
/// SinglePlayerGameManagerSP.
/// </summary>
public class SingleplayerWinScreenSP : MonoBehaviour
{
    public static SingleplayerWinScreenSP Instance;
    public GameObject bestTimeText;
    public GameObject killsText;
    public GameObject winIon;
    public GameObject looseIcon;

    void Awake()
    {
        Instance = this;
    }
}
