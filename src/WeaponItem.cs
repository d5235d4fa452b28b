/*
 * Trigger for a pickup item. When a collider whose root is tagged Player enters, it passes this
 * object to that root's WeaponPickUp, and on exit it clears WeaponToPick only if it still points
 * here.
 */
using UnityEngine;

public class WeaponItem : MonoBehaviour
{

    void OnTriggerEnter(Collider other)
    {
        if (other.transform.root.tag == "Player")
        {
            WeaponPickUp weapon = other.transform.root.GetComponent<WeaponPickUp>();
            weapon.AssignWeapon(this.gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.transform.root.tag == "Player")
        {
            WeaponPickUp weapon = other.transform.root.GetComponent<WeaponPickUp>();
            if(weapon.WeaponToPick == this.gameObject)
                weapon.WeaponToPick = null;
        }
    }
}
