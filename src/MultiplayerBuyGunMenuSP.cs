using UnityEngine;

/// <summary>
/// The room's gun buy menu; Tab closes it instead of opening the scoreboard.
/// </summary>
public class MultiplayerBuyGunMenuSP : MonoBehaviour
{
    public static MultiplayerBuyGunMenuSP Instance;
    public GameObject buyMenu;

    void Awake()
    {
        Instance = this;
    }

    public void HideMenu()
    {
        buyMenu.SetActive(false);
    }
}
