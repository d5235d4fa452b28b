/*
 * Keeps the player's held weapons. At start it collects every WeaponScript under this object,
 * hides them and brings out allWeapons[index]. Each Update turns the number keys, the scroll
 * wheel, M/N and the changewep request field into a slot number, checks it against the room's
 * allowed tags in RoomMultiplayerMenuSP.AllowedHeldWeapons, and starts the SwitchWeapons
 * coroutine. canSwitch is false from the start of a switch until it ends, so requests made
 * meanwhile are dropped. OnGUI draws the auto-fire notice and timed banners for refused slots, and
 * HoldLoadout rebuilds the held list from a loadout.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ControlFreak2;
using ControlFreak2.Demos;

[RequireComponent(typeof(AudioSource))]
public class WeaponManager : MonoBehaviour {

	/// <summary>
	/// Static handle assigned in Awake; if several managers exist, the last one to run Awake is
	/// kept.
	/// </summary>
	public static WeaponManager i;

	[HideInInspector] public WeaponScript SelectedWeapon;
	public int index;															// Used to select weapon from array
	public AudioClip takeInAudio;
	public List<WeaponScript> allWeapons;										// Stores Script of all weapons in scene
	/// <summary>
	/// Pending slot request, -1 for none. Update acts on it like a number key and then resets it,
	/// so writes from TouchSwitchWeapon or the scroll logic take effect on the next Update.
	/// </summary>
	public int changewep = -1;
	/// <summary>
	/// Countdown for the yellow 'disabled in this room' banner. It is set to 40 when a refused slot
	/// is picked and lowered by 0.1 on each OnGUI call, so it lasts 400 calls.
	/// </summary>
	public float shownowepinroom = 0;
	/// <summary>
	/// Same kind of countdown for the green banner; in this class OnGUI only reads and lowers it.
	/// </summary>
	public float shownowepinroom2 = 0;
	private GameObject defaultPrimaryWeap;
	private GameObject defaultSecondaryWeap;
	/// <summary>
	/// Set to 1 only when the page URL check in Awake matches; slot 9 can be chosen only when it is
	/// 1.
	/// </summary>
	int SuperWeapons = 0;
	/// <summary>
	/// Scratch slot the scroll logic uses to step past slots the room does not allow.
	/// </summary>
	public int index2 = 0;

	[HideInInspector] public WeaponScript[] availableWeapons;					// Stores scripts of attached weapons at init
	/// <summary>
	/// False until TakeFirstWeapon runs and during every SwitchWeapons run.
	/// </summary>
	private bool canSwitch;														// Used to toggle off weapon switching while switching weapons
	public float SwitchTime = 0.5f;	
	
	/// <summary>
	/// Seconds left to show the auto-fire notice; it starts at 1, so the notice also shows at
	/// startup.
	/// </summary>
	float textDelay = 1;
	bool autoFire = true;

	void Awake()
	{
		i = this;
		// Checks whether the page URL contains a set substring; when it does not, slot 9 stays
		// locked.
		if(Application.absoluteURL.IndexOf("pacogames") > -1) {
			SuperWeapons = 1;
		} else {
			SuperWeapons = 0;
		}
		// GetComponentsInChildren without includeInactive skips inactive objects, so every child
		// is switched on first and off again right after, leaving availableWeapons with all of
		// them. The local i hides the static field inside these loops.
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(true);
		}
		availableWeapons = gameObject.GetComponentsInChildren<WeaponScript>();
		
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
		
		// allWeapons comes from the Inspector and needs at least index+1 entries, or the call
		// below throws.
		for (int i = 0; i < allWeapons.Count; i++)
		{
			allWeapons[i].gameObject.SetActive(false);
		}
		TakeFirstWeapon(allWeapons[index].gameObject);
		
		// Copies the default auto-fire setting onto every attached weapon, not only the held ones.
		foreach(WeaponScript weapon in availableWeapons)
		{
			weapon.autoFire = autoFire;
		}
	}
	
	 
	void Update()
	{
		// The O toggle runs before the pause check, so it works while time is stopped, and it
		// restarts the one-second notice.
		if(CF2Input.GetKeyDown(KeyCode.O))
		{
			autoFire = !autoFire;
			foreach(WeaponScript weaponInWeaponsAvailable in availableWeapons)
			{
				weaponInWeaponsAvailable.autoFire = autoFire;
				textDelay = 1;
			}
		}
	
		// A time scale below 0.01 counts as paused: no switching happens and textDelay is not
		// counted down, so the notice stays up.
		if (Time.timeScale < 0.01f)
			return;

		SelectedWeapon = allWeapons[index];
		
		// With fewer than two held weapons nothing can be switched; this return also skips the
		// textDelay countdown at the end.
		if (allWeapons.Count < 2)
			return;

        // Each slot block accepts its number key or a matching changewep. In the StartCoroutine
        // call the first argument is evaluated before index is assigned inside the second, so it
        // still names the old weapon. Slot 0 needs no room tag.
        if (CF2Input.GetKeyDown(KeyCode.Alpha1) || changewep == 0)
		{
			if (canSwitch)
			{
				if (index != 0)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 0].gameObject));
					index = 0;
				}
			}
		}
		if (CF2Input.GetKeyDown(KeyCode.Alpha2) || changewep == 1)
		{
			if (canSwitch)
			{
				// Slots 1 to 8 need their tag in the room's allowed list; a refused request raises
				// the yellow banner instead, but only while canSwitch is true.
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP02]") > -1){
				if (index != 1)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 1].gameObject));
					index = 1;
				}
				} else {
				shownowepinroom = 40;
				}
			}
		}
		if (CF2Input.GetKeyDown(KeyCode.Alpha3) || changewep == 2)
		{
			if (canSwitch)
			{
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP03]") > -1){
				if (index != 2)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 2].gameObject));
					index = 2;
				}
				} else {
				shownowepinroom = 40;
				}
			}
		}
		if (CF2Input.GetKeyDown(KeyCode.Alpha4) || changewep == 3)
		{
			if (canSwitch)
			{
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP04]") > -1){
				if (index != 3)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 3].gameObject));
					index = 3;
				}
				} else {
				shownowepinroom = 40;
				}
			}
		}
		if (CF2Input.GetKeyDown(KeyCode.Alpha5)|| changewep == 4)
		{
			if (canSwitch)
			{
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP05]") > -1){
				if (index != 4)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 4].gameObject));
					index = 4;
				}
				} else {
				shownowepinroom = 40;
				}
			}
		}
		if (CF2Input.GetKeyDown(KeyCode.Alpha6)|| changewep == 5)
		{
			if (canSwitch)
			{
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP06]") > -1){
				if (index != 5)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 5].gameObject));
					index = 5;
				}
				} else {
				shownowepinroom = 40;
				}
			}
		}
		if (CF2Input.GetKeyDown(KeyCode.Alpha7)|| changewep == 6)
		{
			if (canSwitch)
			{
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP07]") > -1){
				if (index != 6)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 6].gameObject));
					index = 6;
				}
				} else {
				shownowepinroom = 40;
				}
			}
		}
		if (CF2Input.GetKeyDown(KeyCode.Alpha8)|| changewep == 7)
		{
			if (canSwitch)
			{
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP08]") > -1){
				if (index != 7)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 7].gameObject));
					index = 7;
				}
				} else {
				shownowepinroom = 40;
				}
			}
		}
		if (CF2Input.GetKeyDown(KeyCode.Alpha9)|| changewep == 8)
		{
			if (canSwitch)
			{
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP09]") > -1){
				if (index != 8)
				{
					StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 8].gameObject));
					index = 8;
				}
				} else {
				shownowepinroom = 40;
				}
			}
		}
		// Slot 9 needs exactly ten held weapons, the room tag and SuperWeapons set to 1; if any is
		// missing nothing happens and no banner shows.
		if (CF2Input.GetKeyDown(KeyCode.Alpha0)|| changewep == 9)
		{
			if (canSwitch && allWeapons.Count == 10)
			{
				if(RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP10]") > -1){
					if(SuperWeapons == 1) {
						if (index != 9)
						{
							StartCoroutine(SwitchWeapons(allWeapons[index].gameObject, allWeapons[index = 9].gameObject));
							index = 9;
						}
					}
				}
			}
		}
		// Cleared after the slot checks so each request acts once; the scroll code below can set
		// it again, and that request is handled on the next frame.
		changewep = -1;

        // Scroll up or holding M asks for the next allowed slot. Each step either claims the slot
        // above index2 or moves index2 up by one, and later steps do nothing once changewep is
        // set. Example: at slot 0 with WEP02 refused and WEP03 allowed, index2 becomes 1 and
        // changewep becomes 2. M is read with GetKey, so holding it repeats the request every
        // frame, limited only by canSwitch.
        if (CF2Input.GetAxis("Mouse ScrollWheel") > 0f || CF2Input.GetKey(KeyCode.M))
		{
			index2 = index;
			if(index2 == 0 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP02]") > -1 && changewep == -1) {
				changewep = 1;
			} else if(index2 == 0) {
				index2 = index2+1;
			}
			if(index2 == 1 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP03]") > -1 && changewep == -1) {
				changewep = 2;
			} else if(index2 == 1) {
				index2 = index2+1;
			}
			if(index2 == 2 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP04]") > -1 && changewep == -1) {
				changewep = 3;
			} else if(index2 == 2) {
				index2 = index2+1;
			}
			if(index2 == 3 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP05]") > -1 && changewep == -1) {
				changewep = 4;
			} else if(index2 == 3) {
				index2 = index2+1;
			}
			if(index2 == 4 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP06]") > -1 && changewep == -1) {
				changewep = 5;
			} else if(index2 == 4) {
				index2 = index2+1;
			}
			if(index2 == 5 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP07]") > -1 && changewep == -1) {
				changewep = 6;
			} else if(index2 == 5) {
				index2 = index2+1;
			}
			if(index2 == 6 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP08]") > -1 && changewep == -1) {
				changewep = 7;
			} else if(index2 == 6) {
				index2 = index2+1;
			}
			if(index2 == 7 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP09]") > -1 && changewep == -1) {
				changewep = 8;
			} else if(index2 == 7) {
				index2 = index2+1;
			}
			if(index2 == 8 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP10]") > -1 && SuperWeapons == 1 && changewep == -1) {
				changewep = 9;
			} else if(index2 == 8) {
				index2 = index2+1;
			}
			// From slot 9 both branches request slot 0, wrapping around.
			if(index2 == 9 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP10]") > -1 && SuperWeapons == 1 && changewep == -1) {
				changewep = 0;
			} else if(index2 == 9) {
				index2 = 0;
				changewep = 0;
			}
		}
        // Scroll down or holding N walks downward the same way; from slot 1 it always requests
        // slot 0, since slot 0 needs no tag.
        if (CF2Input.GetAxis("Mouse ScrollWheel") < 0f || CF2Input.GetKey(KeyCode.N))
		{
			index2 = index;
			if(index2 == 9 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP09]") > -1 && SuperWeapons == 1 && changewep == -1) {
				changewep = 8;
			} else if(index2 == 9) {
				index2 = index2-1;
			}
			if(index2 == 8 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP08]") > -1 && changewep == -1) {
				changewep = 7;
			} else if(index2 == 8) {
				index2 = index2-1;
			}
			if(index2 == 7 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP07]") > -1 && changewep == -1) {
				changewep = 6;
			} else if(index2 == 7) {
				index2 = index2-1;
			}
			if(index2 == 6 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP06]") > -1 && changewep == -1) {
				changewep = 5;
			} else if(index2 == 6) {
				index2 = index2-1;
			}
			if(index2 == 5 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP05]") > -1 && changewep == -1) {
				changewep = 4;
			} else if(index2 == 5) {
				index2 = index2-1;
			}
			if(index2 == 4 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP04]") > -1 && changewep == -1) {
				changewep = 3;
			} else if(index2 == 4) {
				index2 = index2-1;
			}
			if(index2 == 3 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP03]") > -1 && changewep == -1) {
				changewep = 2;
			} else if(index2 == 3) {
				index2 = index2-1;
			}
			if(index2 == 2 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP02]") > -1 && changewep == -1) {
				changewep = 1;
			} else if(index2 == 2) {
				index2 = index2-1;
			}
			if(index2 == 1 && changewep == -1) {
				changewep = 0;
			} else if(index2 == 1) {
				index2 = index2-1;
			}
			// From slot 0 the walk requests slot 9 if it is unlocked; otherwise index2 becomes 9
			// and the checks below walk down again. Example: at slot 0 with slot 9 locked and
			// WEP09 allowed, the next check requests slot 8.
			if(index2 == 0 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP10]") > -1 && SuperWeapons == 1 && changewep == -1) {
				changewep = 9;
			} else if(index2 == 0) {
				index2 = 9;
			}
			if(index2 == 9 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP09]") > -1 && changewep == -1) {
				changewep = 8;
			} else if(index2 == 9) {
				index2 = index2-1;
			}
			if(index2 == 8 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP08]") > -1 && changewep == -1) {
				changewep = 7;
			} else if(index2 == 8) {
				index2 = index2-1;
			}
			if(index2 == 7 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP07]") > -1 && changewep == -1) {
				changewep = 6;
			} else if(index2 == 7) {
				index2 = index2-1;
			}
			if(index2 == 6 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP06]") > -1 && changewep == -1) {
				changewep = 5;
			} else if(index2 == 6) {
				index2 = index2-1;
			}
			if(index2 == 5 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP05]") > -1 && changewep == -1) {
				changewep = 4;
			} else if(index2 == 5) {
				index2 = index2-1;
			}
			if(index2 == 4 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP04]") > -1 && changewep == -1) {
				changewep = 3;
			} else if(index2 == 4) {
				index2 = index2-1;
			}
			if(index2 == 3 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP03]") > -1 && changewep == -1) {
				changewep = 2;
			} else if(index2 == 3) {
				index2 = index2-1;
			}
			if(index2 == 2 &&  RoomMultiplayerMenuSP.AllowedHeldWeapons.IndexOf("[WEP02]") > -1 && changewep == -1) {
				changewep = 1;
			} else if(index2 == 2) {
				index2 = index2-1;
			}
			if(index2 == 1 && changewep == -1) {
				changewep = 0;
			} else if(index2 == 1) {
				index2 = index2-1;
			}
		}
		
		// Counts the auto-fire notice down in seconds; it is reached only when neither early
		// return fires.
		textDelay -= Time.deltaTime;
    }
	
	/// <summary>
	/// Brings out a weapon with no deselect delay and enables switching; Awake and HoldLoadout call
	/// it after hiding the other weapons. SendMessage runs selectWeapon on the weapon's components.
	/// </summary>
	public void TakeFirstWeapon(GameObject nextWeapon)
	{
		GetComponent<AudioSource>().clip = takeInAudio;
		GetComponent<AudioSource>().Play();
		nextWeapon.SetActive(true);
		nextWeapon.SendMessage("selectWeapon");
		canSwitch = true;
	}

	/// <summary>
	/// Blocks further switches, runs deselectWeapon on the current weapon if it is active, waits
	/// SwitchTime seconds of scaled time, then plays the take-in sound, swaps which object is
	/// active and runs selectWeapon. WeaponPickUp also starts this coroutine. While time is paused
	/// the wait does not end, so canSwitch stays false.
	/// </summary>
	public IEnumerator SwitchWeapons(GameObject currentWeapon, GameObject nextWeapon)
	{
		canSwitch = false;
		if (currentWeapon.activeSelf)
		{
			currentWeapon.SendMessage("deselectWeapon");
		}

		yield return new WaitForSeconds(SwitchTime);
		GetComponent<AudioSource>().clip = takeInAudio;
		GetComponent<AudioSource>().Play();
		currentWeapon.SetActive(false);
		nextWeapon.SetActive(true);
		nextWeapon.SendMessage("selectWeapon");
		canSwitch = true;
	}

	void OnGUI()
	{
		// GetStyle returns the skin's shared Label style, so the size and alignment set here carry
		// over to other labels drawn with that skin. On a 1280x720 screen the 300x50 notice sits
		// at x 490, y 215.
		if(textDelay > 0)
		{
			if(autoFire)
			{
				GUI.color = Color.yellow;
				var fontStyle = GUI.skin.GetStyle("Label");
				fontStyle.fontSize = 30;
				fontStyle.alignment = TextAnchor.UpperCenter;
				GUI.Label (new Rect (Screen.width/2 - 150, Screen.height/3 - 25, 300, 50),"Auto fire on", fontStyle);
				
			}
			else
			{
				GUI.color = Color.yellow;
				var fontStyle = GUI.skin.GetStyle("Label");
				fontStyle.fontSize = 30;
				fontStyle.alignment = TextAnchor.UpperCenter;
				GUI.Label (new Rect (Screen.width/2 - 150, Screen.height/3 - 25, 300, 50),"Auto fire off", fontStyle);
				
			}
		}
		// OnGUI runs at least once per frame and more often on input events, so these countdowns
		// follow GUI calls, not seconds. The box spans the full width: x is width/2 minus width/2,
		// which is 0.
		if (shownowepinroom2  > 0)
        {
			
			shownowepinroom2 = shownowepinroom2 - 0.1f;
			GUI.color = Color.green;
        	GUI.skin.box.fontSize = 35;
			GUI.Box (new Rect (Screen.width/2 - (Screen.width / 1f)/2, 140, Screen.width / 1f, 50), "This Weapon Is Available Only At PRO Game !!!");
			// Restores the shared box font size after drawing so other boxes are not enlarged.
			GUI.skin.box.fontSize = 12;
        }
		if (shownowepinroom  > 0)
        {
			
			shownowepinroom = shownowepinroom - 0.1f;
			GUI.color = Color.yellow;
        	GUI.skin.box.fontSize = 38;
			GUI.Box (new Rect (Screen.width/2 - (Screen.width / 1f)/2, 150, Screen.width / 1f, 50), "This Weapon Is Disabled In This Room !!!");
			GUI.skin.box.fontSize = 12;
        }
	}

	/// <summary>
	/// A weapon-grid button requests its slot; Update acts on it like the number keys.
	/// </summary>
	public void TouchSwitchWeapon(int slot)
	{
		// A value outside 0 to 9 matches no slot check and is simply cleared.
		changewep = slot;
	}

	/// <summary>
	/// Holds exactly the given weapons, matched by name among the attached ones, the first in hand.
	/// </summary>
	public void HoldLoadout(List<WeaponSP> loadout)
	{
		// Each loadout entry adds every attached weapon whose weaponName equals that of the
		// entry's prefab, so the held order follows the loadout; an entry with no match adds
		// nothing. If nothing matches at all, allWeapons stays empty and allWeapons[0] below
		// throws.
		allWeapons.Clear();
		foreach(WeaponSP weapon in loadout)
		{
			foreach(WeaponScript attached in availableWeapons)
			{
				if(attached.weaponName == weapon.Prefab.GetComponent<WeaponScript>().weaponName)
					allWeapons.Add(attached);
			}
		}
		// Hides every attached weapon, not only the ones being replaced, so only the first loadout
		// weapon ends up shown.
		foreach(WeaponScript attached in availableWeapons)
			attached.gameObject.SetActive(false);
		index = 0;
		TakeFirstWeapon(allWeapons[index].gameObject);
	}
}
