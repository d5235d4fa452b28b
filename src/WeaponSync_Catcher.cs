using UnityEngine;

/// <summary>
/// Catches each shot of the player's weapon for the third-person copy; with nobody else in the
/// match it only counts them.
/// </summary>
public class WeaponSync_Catcher : MonoBehaviour {

	public int shotsFired;

	public void Fire()
	{
		shotsFired++;
	}
}
