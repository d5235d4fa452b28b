using UnityEngine;
using ControlFreak2;
using System.Collections.Generic;

/// <summary>
/// Tracks the ground weapon in reach and picks it up or swaps it on F. It also refills ammo on
/// contact for weapons already held and lists recent actions bottom left.
/// </summary>
[AddComponentMenu("FPS system/Weapon System/WeaponPickUp")]
public class WeaponPickUp : MonoBehaviour {
	
	public GUISkin guiStyle;											// You can assign your GUI Style in here
	
	public PickUpStyle pickUpStyle;										// There are two methods of weapon pick up
	public Transform spawnObject;										// You can assign here an empty object on where you want the weapon to spawn after you throw

	//Weapon Manager Script is on player
	public WeaponManager weapManager;
	private string weapName;
	private GameObject weaponToThrow;
	
	[HideInInspector]
	public WeaponScript newWeapon;										// Store the weapon script of the item we want to pick up
	
	[HideInInspector]
	public GameObject WeaponToPick;										// Store the weapon we want to pick up
	
	private float color;
	private string text;

	/// <summary>
	/// Example with bulletsPerClip 30, multiply 1 and limit 3: each refill adds 30 while clips is
	/// below 90, so 80 becomes 110.
	/// </summary>
	public int pickAmmoMultiply = 1;								// This will give you reserved ammo in multiples of the clips in the guns magazine
	public int reserveAmmoLimit = 3;								// Gives you a reserved amount of clips for each weapon
	public float throwForce = 500;										// The force applied to the thrown weapon
	private int actionsToDisplay = 5;									// Amount of text feedback to display on the screen for what the player is picking up
	private float messageTimeOut = 5;									// How long the text feedback configured below will remain on the screen
	public List<GameObject> weapons = new List<GameObject>();			// List of weapons you can pick from
	private List<WeaponScript> playerWeapons = new List<WeaponScript>();// Stores the weapon script of weapons the player can pick up

	// Text Feedback to user on the screen
	[HideInInspector]
	public List<string> actionsList = new List<string>();
	[HideInInspector]
	public List<float> timer = new List<float>();


	// Use this for initialization
	void Start()
	{
		// Reads weapManager.availableWeapons, which its Awake fills; Awake runs before any Start.
		playerWeapons.Clear();
		foreach(WeaponScript weapon in weapManager.availableWeapons)
			playerWeapons.Add(weapon);
	}



	/// <summary>
	/// F does nothing for a weapon already in allWeapons; those are refilled as ammo on contact
	/// instead.
	/// </summary>
	void Update()
	{
		// Picking up and swapping weapons
		if (WeaponToPick && newWeapon && CF2Input.GetKeyDown(KeyCode.F))
		{
			// Return if the weapon is already on the player
			if (weapManager.allWeapons.Contains(newWeapon))
				return;

			// The player throws the weapon he is holding and picks up a new weapon
			if (pickUpStyle == PickUpStyle.Replace)
			{
				// Deploy the weapon the player is holding
				GameObject weapon = Instantiate(weaponToThrow, spawnObject.position, spawnObject.rotation);
				// The thrown copy comes from the weapons entry matched by name in AssignWeapon. It
				// keeps that name so it matches again when touched later.
				weapon.name = weaponToThrow.name;
				weapon.GetComponent<Rigidbody>().AddForce(-spawnObject.transform.up * throwForce);

				// Pick up a new weapon to hold
				StartCoroutine(weapManager.SwitchWeapons(weapManager.allWeapons[weapManager.index].gameObject, newWeapon.gameObject));
				weapManager.allWeapons[weapManager.index] = newWeapon;
				Destroy(WeaponToPick);

				// Feedback on the screen
				actionsList.Add("Picked | " + newWeapon.weaponName);
				timer.Add(messageTimeOut);
			}


			// The player adds to his arsenal
			if (pickUpStyle == PickUpStyle.Add)
			{

				// Pick up a new weapon to hold
				weapManager.allWeapons.Add(newWeapon);
				// The new weapon takes the last slot; only slots 0 to 9 have number keys.
				weapManager.index = weapManager.allWeapons.Count - 1;
				StartCoroutine(weapManager.SwitchWeapons(weapManager.SelectedWeapon.gameObject, weapManager.allWeapons[weapManager.index].gameObject));
				Destroy(WeaponToPick);

				// Feedback on the screen
				actionsList.Add("Picked | " + newWeapon.weaponName);
				timer.Add(messageTimeOut);
			}
		}
		
		// Update and Manage the text feedback information box on the screen
		if (timer.Count > 0)
		{
			// timer and actionsList are parallel, one timer per message at the same index.
			for (int i = 0; i < timer.Count; i++)
			{
				timer[i] -= Time.deltaTime;

				if (timer[i] < 0)
				{
					timer.RemoveAt(i);
					actionsList.RemoveAt(i--);
				}
			}

			// Making sure the feedback menu dosent bleed off the screen by removing them after the limit has been reached
			if (timer.Count > actionsToDisplay && actionsList.Count > actionsToDisplay)
			{
				// Only the oldest entry goes per frame, so a larger overflow shrinks over several
				// frames.
				timer.Remove(timer[0]);
				actionsList.Remove(actionsList[0]);
			}
		}
	}

	// Triggers | Pass through information about the weapons and fill the required text feedback on the screen
	public void AssignWeapon(GameObject weapon)
	{
		// Store the weapon
		WeaponToPick = weapon;

		// Extract the correct weapon capabilities by matching names
		newWeapon = null;
		for (int i = 0; i < playerWeapons.Count; i++)
		{
			// Matches the item's object name to weaponName. Without a match, newWeapon is null and
			// F picks nothing.
			if (playerWeapons[i].weaponName == WeaponToPick.name)
			    newWeapon = playerWeapons[i];
		}

		// Extract the correct weapon to throw by matching names
		for (int i = 0; i < weapons.Count; i++)
		{
			if (weapons[i].name == weapManager.SelectedWeapon.weaponName)
			    weaponToThrow = weapons[i];
		}

		// Null check
		if (!newWeapon)
			return;



		// Grab reserved ammo if the weapon is already held
		if (weapManager.allWeapons.Contains(newWeapon))
		{
		    // Picks up machine gun ammo
			if (newWeapon.GunType == WeaponScript.gunType.MACHINE_GUN)
			{
				// Picks up ammo until max is reached
				if (newWeapon.machineGun.clips < newWeapon.machineGun.bulletsPerClip * reserveAmmoLimit)
				{
					// Add to the weapons reserved ammo
					newWeapon.machineGun.clips += newWeapon.machineGun.bulletsPerClip * pickAmmoMultiply;

					// Refills happen on trigger contact, not on F, and consume the ground item.
					Destroy(WeaponToPick);

					// Feedback on the screen
					actionsList.Add("Picked ammo for | " + newWeapon.weaponName);
					timer.Add(messageTimeOut);
				}
				else
				    text = "Full Ammo    ";
			}

			// Grenade Launcher ammo
			if (newWeapon.GunType == WeaponScript.gunType.GRENADE_LAUNCHER)
			{
				// Picks up ammo until max is reached
				if (newWeapon.grenadeLauncher.ammoCount < reserveAmmoLimit)
				{ 
					// Add to the weapons reserved ammo
					newWeapon.grenadeLauncher.ammoCount += pickAmmoMultiply;

					// Grenades compare the count itself to reserveAmmoLimit. With limit 3 and
					// multiply 1, ammo rises by one per item up to 3.
					Destroy(WeaponToPick);

					// Feedback on the screen
					actionsList.Add("Picked ammo for | " + newWeapon.weaponName);
					timer.Add(messageTimeOut);
				}
				else
				    text = "Full Ammo    ";
			}

			// Shotgun ammo
			if (newWeapon.GunType == WeaponScript.gunType.SHOTGUN)
			{
				// Picks up ammo until max is reached
				if (newWeapon.ShotGun.clips < newWeapon.ShotGun.bulletsPerClip * reserveAmmoLimit)
				{
					// Add to the weapons reserved ammo
					newWeapon.ShotGun.clips += newWeapon.ShotGun.bulletsPerClip * pickAmmoMultiply;

					Destroy(WeaponToPick);

					// Feedback on the screen
					actionsList.Add("Picked ammo for | " + newWeapon.weaponName);
					timer.Add(messageTimeOut);
				}
				else
				    text = "Full Ammo    ";
			}
		}
	}

	// GUI
	void OnGUI()
	{
		GUI.skin = guiStyle; // Assign your GUI in here
		
		// If the weapon to pick up is discovered, we will display the Instructions on the screen
		if(WeaponToPick)
		{
			// Display the text feedback on the screen
			weapName = WeaponToPick.name;
			// Fades the prompt alpha toward 0.9 while in reach and toward 0 otherwise, closing a
			// tenth of the gap per 0.01 s frame.
			color = Mathf.Lerp(color, 0.9f, Time.deltaTime * 10);
		}
		else
		    color = Mathf.Lerp(color, 0, Time.deltaTime * 10);
		
		// Display the configured text on the center of the screen
		GUI.color = new Color(1,1,1, color);
		if(weapManager && !weapManager.allWeapons.Contains(newWeapon))
		{
		    // Text is dynamic and It will take whatever word text you set and it will bump the box size up depending on a number used to bump up
			text = "Press `Action` to pick  |  " + weapName;
			// Box width is 10 px per character, centred: 40 characters give 400 px starting at
			// Screen.width/2 - 200.
			Rect screenMid = new Rect(Screen.width / 2 - text.Length * 10 / 2, Screen.height - 205, text.Length * 10, 45);
			GUI.Box(screenMid, text);
		}

		// Bottom left feedback box, this box builds up from the bottom and disappears after the user configured time.
		GUI.color = new Color(1, 1, 1, 0.6f);
		// The area's top rises 33 px per message so the list grows up from 10 px above the bottom;
		// three messages put it at Screen.height - 109.
		GUILayout.BeginArea(new Rect(10, Screen.height-actionsList.Count*33-10, 300, Screen.height));
		GUILayout.BeginVertical();
		for (int i = 0; i < actionsList.Count; i++)
		{
		    GUILayout.Box(actionsList[i], GUILayout.Width(300), GUILayout.Height(30));
		}
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	// There are two methods of pick up, this can be expanded upon.
	public enum PickUpStyle
	{
		Replace,			// Player must throw the weapon they are holding
		Add					// Player can increase arsenal
	}
}
