/// <summary>
/// The scoped weapons' animations: the same calls as WeaponAnimation, with their own clips.
/// </summary>
public class SniperAnimation : WeaponAnimation {
}
