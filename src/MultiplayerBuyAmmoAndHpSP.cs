using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;

/// <summary>
/// The room's ammo and health buy menu; Tab closes it instead of opening the scoreboard.
/// </summary>
public class MultiplayerBuyAmmoAndHpSP : SingletonSP<MultiplayerBuyAmmoAndHpSP>
{
    public GameObject buyMenu;

    public void HideMenu()
    {
        buyMenu.SetActive(false);
    }
}
