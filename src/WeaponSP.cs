using System;
using UnityEngine;

/// <summary>
/// An entry of the weapon catalogue: the weapon prefab, its icon in the weapon grid, and whether a
/// match hands it out at the start.
/// </summary>
[Serializable]
public class WeaponSP
{
    public GameObject Prefab;
    public Sprite Icon;
    public bool AddOnStart;
}
