using UnityEngine;

/// <summary>
/// The single-player buy menu's panel; the Tab menu stays closed while it is open.
/// </summary>
public class SingleplayerBuyGunMenu : MonoBehaviour
{
    public static SingleplayerBuyGunMenu Instance;
    public GameObject buyMenu;

    void Awake()
    {
        Instance = this;
    }
}
