using UnityEngine;

/// <summary>
/// The weapon grid's slot. once starts false in every scene (MenuButtonSP clears it on load).
/// </summary>
public class WeaponSlotSP : MonoBehaviour
{
    public static bool once = false;
}
