/*
 * Keeps the HUD ammo text and the weapon bar in sync with the weapon manager's weapons. Awake
 * registers the static instance and takes the weapon manager and ammo text; Start fetches the grid
 * and builds it through SetGuns. SetGuns rebuilds one slot per weapon, with its icon looked up by
 * name in the game resources, then marks the held weapon at the end of the frame via
 * SlowSetGunColor. Each frame in NORMAL mode, Update re-reads the held weapon whenever the cached
 * one is missing or inactive, re-marks the grid, and writes that weapon's ammo according to its
 * gun type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Diese Klasse (=AmmoDisplay) sorgt dafür,
/// dass im UI, oben rechts der korrekte Munitionsstand der
/// aktuell ausgewählten Waffe angezeigt wird.
/// Außerdem werden die zuvor im Gameplay erhaltenen Waffen
/// unten in der Leiste angezeigt.
/// </summary>
public class AmmoDisplaySP : MonoBehaviour
{
    //Weapon UI Grid
    private GameObject weaponsAvailableGrid;
    public GameObject weaponSlotPrefab;
    public Sprite weaponSelectedSprite;
    public Sprite weaponNotSelectedSprite;
    public static AmmoDisplaySP instance;
    public GUISkin guiStyle;
    private int bulletsLeft;
    private float clips;
    /// <summary>
    /// Weapon whose ammo Update shows; once it is null or inactive, the player has switched weapons
    /// and it is read again.
    /// </summary>
    private WeaponScript weaponscript;
    public WeaponManager weaponManager;
    private WeaponScript currentWeapon;
    /// <summary>
    /// Rebuilt from the grid's children on every SetGunColor call, so its order is the grid's child
    /// order, which follows allWeapons after SetGuns.
    /// </summary>
    private List<Transform> m_weaponSlots = new List<Transform>();
    private float color;

    public AmmoDisplayModeSP mode;
    public GameObject CurrentVehicle;
    public Text ammoText;

    public bool display = true;

    private void Start()
    {
        weaponsAvailableGrid = SinglePlayerGameManagerSP.Instance.weaponsAvailableGrid;

        SetGuns();
    }

    /// <summary>
    /// Die Waffen in der UI werden angezeigt.
    /// </summary>
    public void SetGuns()
    {
        // Skips the rebuild while no instance has been registered by Awake.
        if (instance == null)
        {
            return;
        }


        if (mode == AmmoDisplayModeSP.NORMAL)
        {
            // Alle Waffen zerstören.
            for (int i = 0; i < weaponsAvailableGrid.transform.childCount; i++)
            {
                // Destroy is deferred until after the current Update loop, so childCount stays the
                // same here and every old slot is visited.
                Destroy(weaponsAvailableGrid.transform.GetChild(i).gameObject);
            }

            // Für jede Waffe einen UI-Slot instantiieren und setzen.
            foreach (WeaponScript weapon in weaponManager.allWeapons)
            {
                var slot = Instantiate(weaponSlotPrefab, weaponsAvailableGrid.transform);
                // Passendes Icon für Waffe finden.
                foreach (WeaponSP go in GameResourcesSP.instance.GameWeapons)
                {
                    if (weapon.weaponName == go.Prefab.GetComponent<WeaponScript>().weaponName)
                    {
                        // Child 0 of the slot prefab holds the icon Image; a weapon with no name
                        // match in GameWeapons keeps the prefab's default sprite.
                        slot.transform.GetChild(0).gameObject.GetComponent<Image>().sprite = go.Icon;
                        break;
                    }
                }
            }

            // The old slots only disappear after this frame's Update loop; waiting for end of
            // frame lets SetGunColor count only the new slots, so index i lines up with
            // allWeapons.
            StartCoroutine(SlowSetGunColor(weaponManager.index));
        }
    }

    private IEnumerator SlowSetGunColor(int i)
    {
        yield return new WaitForEndOfFrame();
        SetGunColor(i);
    }

    /// <summary>
    /// Die ausgewählte Waffe wird in UI weiß hervorgehoben.
    /// </summary>
    /// <param name="i"></param>
    public void SetGunColor(int i)
    {
        m_weaponSlots.Clear();
        for (int j = 0; j < weaponsAvailableGrid.transform.childCount; j++)
        {
            m_weaponSlots.Add(weaponsAvailableGrid.transform.GetChild(j));
        }

        int count = 0;

        foreach (var trans in m_weaponSlots)
        {
            // Example: with three slots and i = 1, the second slot gets the selected sprite and
            // the first and third get the not-selected one; an i outside the slot range marks
            // none.
            if (count == i)
            {
                trans.GetComponent<Image>().color = new Color32(17, 17, 17, 101);
                // Child 1 of each slot is the Image whose sprite shows the selection state.
                trans.GetChild(1).GetComponent<Image>().sprite = weaponSelectedSprite;
            }
            else
            {
                trans.GetComponent<Image>().color = new Color32(17, 17, 17, 101);
                trans.GetChild(1).GetComponent<Image>().sprite = weaponNotSelectedSprite;
            }

            count++;
        }
    }

    private void Awake()
    {
        instance = this;
        // Passing true also finds a weapon manager on an inactive child.
        weaponManager = gameObject.GetComponentInChildren<WeaponManager>(true);
        ammoText = SinglePlayerGameManagerSP.Instance.ammoText;
    }
    

    private void Update()
    {
        // Stops updating the ammo text once the game is over, unless the menu is active and
        // enabled.
        if (!RoomMultiplayerMenuSP.instance.isActiveAndEnabled && SinglePlayerGameManagerSP.Instance.gameOver)
        {
            return;    
        }

        if (mode == AmmoDisplayModeSP.NORMAL)
        {
            if (weaponscript == null || !weaponscript.gameObject.activeInHierarchy)
            {
                // The manager's index must lie within allWeapons, or this lookup throws.
                weaponscript = weaponManager.allWeapons[weaponManager.index];
                // The grid marks the weapon now in hand.
                SetGunColor(weaponManager.index);
            }


            // Gun types not listed here leave the text unchanged.
            switch (weaponscript.GunType)
            {
                case WeaponScript.gunType.KNIFE:
                    ammoText.text = "∞";
                    break;

                case WeaponScript.gunType.GRENADE_LAUNCHER:
                    ammoText.text = weaponscript.grenadeLauncher.ammoCount.ToString();
                    break;

                case WeaponScript.gunType.MACHINE_GUN:
                    // Shows loaded bullets, then spare clips, e.g. 24 | 3.
                    ammoText.text =
                        weaponscript.machineGun.bulletsLeft + " | " + weaponscript.machineGun.clips;
                    break;

                case WeaponScript.gunType.SHOTGUN:
                    ammoText.text =
                        weaponscript.ShotGun.bulletsLeft + " | " + weaponscript.ShotGun.clips;
                    break;
            }
        }
    }
}
