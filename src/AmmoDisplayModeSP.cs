/// <summary>
/// On foot the ammo display (NORMAL), the enemies' targeting (Infantry) and the weapon buttons
/// (PLAY) all see the same state, so the three names share one value.
/// </summary>
public enum AmmoDisplayModeSP
{
    NORMAL = 0,
    Infantry = 0,
    PLAY = 0,
    Vehicle = 1
}
