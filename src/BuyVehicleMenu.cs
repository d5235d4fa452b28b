using UnityEngine;

/// <summary>
/// The vehicle buy menu's panel; Tab closes it instead of opening the scoreboard.
/// </summary>
public class BuyVehicleMenu : MonoBehaviour
{
    public static BuyVehicleMenu Instance;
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
