using UnityEngine;

/// <summary>
/// The single-player buy menu's panel; the Tab menu stays closed while it is open.
/// </summary>
public class SingleplayerBuyHpAndAmmoMenu : MonoBehaviour
{
    public static SingleplayerBuyHpAndAmmoMenu Instance;
    public GameObject buyMenu;

    void Awake()
    {
        Instance = this;
    }
}
