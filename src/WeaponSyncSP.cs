using UnityEngine;

/// <summary>
/// An enemy's gun: each shot plays its sound and hits the player when firePoint looks at it.
/// </summary>
public class WeaponSyncSP : MonoBehaviour
{
    public Transform firePoint;
    public AudioClip fireSound;
    public float range = 100;

    public void Fire(bool isLocal)
    {
        AISP ai = GetComponentInParent<AISP>();
        AudioSP.instance.PlaySound(fireSound, ai.soundVolume, firePoint.position);
        RaycastHit hit;
        if (isLocal && Physics.Raycast(firePoint.position, firePoint.forward, out hit, range))
        {
            SinglePlayerDamageSP target = hit.transform.root.GetComponent<SinglePlayerDamageSP>();
            if (target)
            {
                target.DoDamage(ai.damage);
            }
        }
    }
}
