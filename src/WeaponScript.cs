/*
 * Drives one first-person weapon whose behaviour depends on GunType: machine gun, grenade
 * launcher, shotgun or knife. Each frame, Update casts a ray from the camera centre, moves and
 * tilts the weapon model, runs the per-type fire loop and then reads input. InputUpdate turns
 * button and auto-fire state into the shared fire flag that the per-type update methods read,
 * while single-fire weapons shoot directly on a button press. Shot coroutines spawn projectiles,
 * play sound, animation, recoil and muzzle effects, and can chain into reload coroutines that hold
 * isReload until ammo is refilled. Camera recoil works in two parts: a coroutine sets camPos, and
 * cameraRecoilDo eases the camera toward it every frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Required because every fire and reload path swaps this component's clip and plays it.
/// </summary>
[RequireComponent (typeof (AudioSource))]
public class WeaponScript : MonoBehaviour 
{
	/// <summary>
	/// Selects which setup, per-frame and fire methods run; a single value is held, so an instance
	/// acts as one type at a time.
	/// </summary>
	public enum gunType {MACHINE_GUN, GRENADE_LAUNCHER, SHOTGUN, KNIFE};

	//hint bools
	[HideInInspector]
	public bool aimed, fire, canAim, isReload, noBullets, Recoil, canFire, singleFire;
	
	//main references and inputs
	private FPScontroller motor;
	private GameObject player;
	private CharacterController controller;
	private FPSMouseLook mouseLook;
	private WalkSway walkSway;
	/// <summary>
	/// Saved in Start so Aiming can restore WalkSway's bobbing after aiming lowers it.
	/// </summary>
	private float defaultBobbingAmount;
	private GameObject managerObject;

	public string weaponName = string.Empty;

	public gunType GunType;
	public bool FlashLight;
	[System.Serializable]
	public class AimVariables
	{
		public Vector3 aimPosition = Vector3.zero;
		public float aimBobbingAmount, smoothTime = 5;
		public int toFov = 45;
		public bool playAnimation;
	}
	/// <summary>
	/// aimPosition is the weapon's local position while aimed and toFov the camera field of view;
	/// playAnimation decides whether fire animations still play while aimed.
	/// </summary>
	public AimVariables Aim;

	//aiming variables
	private float defaultFov;
	private Vector3 defaultPosition;
	private float currentFov;
	private Vector3 currentPosition;
	
	//generic
	public Transform firePoint;

	[System.Serializable]
	public class shotGun
	{
		public Transform bullet;
		public AudioClip fireSound, reloadSound;
		/// <summary>
		/// Pellets spawned per shotgun shot; a shot spends a single round from bulletsLeft however
		/// many pellets it spawns.
		/// </summary>
		public int fractions = 5;
		public int bulletsLeft;
		public float errorAngle = 3;
		public float fireRate = 1.0f; // 1 bullet per second
		public float reloadTime = 2.0f; // pump gun time
		public int bulletsPerClip = 40; 
		public int clips = 15; //spare clips
		public ParticleSystem smoke;
			
	}
	public shotGun ShotGun;

	[System.Serializable]
	public class GrenadeLauncher
	{
		public Rigidbody projectile;
		public int initialSpeed = 20;
		public float waitBeforeReload = 0.5f;
		/// <summary>
		/// Also used by grenadeLauncherFIre as the minimum interval between launches.
		/// </summary>
		public float reloadTime = 0.5f; // rocket reload time
		
		public AudioClip fireSound, reloadSound;
		
		public int ammoCount = 1;
		/// <summary>
		/// When above zero, animation, recoil and reload start first and the grenade is spawned
		/// this many seconds later.
		/// </summary>
		public float shotDelay;
		
	}
	public GrenadeLauncher grenadeLauncher;

	[System.Serializable]
	public class MachineGun
	{
		public Transform bullet;
		public float fireRate = 0.05f;
		public int bulletsPerClip = 40; 
		public int clips = 15; //spare clips
		public float reloadTime = 1.0f; //realistic only

		public AudioClip fireSound, reloadSound;
		
		public GameObject muzzleFlash;
		
		public int bulletsLeft;
		
		public Light pointLight;

		/// <summary>
		/// Aiming copies one of these two into errorAngle every frame, whatever the gun type.
		/// </summary>
		public float NoAimErrorAngle = 3f;
		public float AimErrorAngle;
		
	}
	public MachineGun machineGun;

	[HideInInspector]
	public float errorAngle;
	/// <summary>
	/// Time at which the next shot is due; the machine gun, shotgun and grenade fire loops all
	/// schedule against it.
	/// </summary>
	private float nextFireTime = 0.0f;

	public WeaponScript.Knife knife;
	
	[System.Serializable]
	public class Knife
	{
		public float fireRate = 0.5f;
		public Transform bullet;
		public AudioClip fireSound;

		/// <summary>
		/// Seconds between the knife's sound and animation and the spawn of its hit object.
		/// </summary>
		public float delayTime;
	}

	[System.Serializable]
	public class RotationReal
	{
		/// <summary>
		/// RotationAmplitude scales mouse axis values into tilt degrees; smooth is the slerp speed
		/// toward that tilt.
		/// </summary>
		public int RotationAmplitude = 2, smooth = 7;
	}
	public RotationReal RotRealism;
	private float currentAnglex, currentAngley;
	
	[System.Serializable]
	public class SmoothMov
	{
		/// <summary>
		/// maxAmount caps the per-frame offset target in SmoothMove; Smooth is its lerp speed.
		/// </summary>
		public float maxAmount = 0.5f;
		public int Smooth = 3;
	}
	public SmoothMov SmoothMovement;
	private Vector3 DefaultPos;
	
	[System.Serializable]
	public class cameraRecoil
	{
		/// <summary>
		/// recoilPower is handed to the mouse look; shakeAmount bounds the random camera kick in
		/// degrees.
		/// </summary>
		public float recoilPower = 0.5f, shakeAmount = 6.0f;
		public int smooth = 3;
	}
	public cameraRecoil CameraRecoil;

	/// <summary>
	/// Aiming halves from this stored value rather than from the current sensitivity, so toggling
	/// aim repeatedly never compounds.
	/// </summary>
	public float startSens;
	
	/// <summary>
	/// camPos is the rotation cameraRecoilDo eases the camera toward; recoil coroutines set it
	/// briefly and then reset it to camDefaultRotation.
	/// </summary>
	private Quaternion camDefaultRotation, camPos;
	private float lastShot = -10.0f; //allow firing when the level loads
	
	private WeaponAnimation weaponAnimation;
	private SniperAnimation sniperAnimation;
	private Transform mainCameraT;
	
	/// <summary>
	/// Optional; when present, every shot or swing also calls its Fire.
	/// </summary>
	private WeaponSync_Catcher wsc;

	[HideInInspector]
	public bool inSight, autoFire = true;

	private void Awake()
	{
		// The top of the hierarchy is treated as the player, so the weapon must sit under the
		// object that carries FPScontroller and CharacterController.
		player = transform.root.gameObject;
		motor = player.GetComponent<FPScontroller>();
		controller = player.GetComponent<CharacterController>();
		
		//Getting camera
		FPSMouseLook[] allChildren = transform.root.GetComponentsInChildren<FPSMouseLook>();
		// Only a mouse look rotating on MouseY is kept, for recoil; if several match, the last one
		// found wins.
		foreach(FPSMouseLook child in allChildren)
		{
			if(child.axes == FPSMouseLook.RotationAxes.MouseY)
			{
				mouseLook = child;
			}
		}

		// WeaponAnimation takes precedence; SniperAnimation is looked up only when none exists, so
		// at most one of the two is set.
		if(gameObject.GetComponentInChildren<WeaponAnimation>() != null)
		{
			weaponAnimation = gameObject.GetComponentInChildren<WeaponAnimation>();
		}
		else if(gameObject.GetComponentInChildren<SniperAnimation>() != null)
		{
			sniperAnimation = gameObject.GetComponentInChildren<SniperAnimation>();
		}

		if(gameObject.GetComponent<WeaponSync_Catcher>() != null)
		{
			wsc = gameObject.GetComponent<WeaponSync_Catcher>();
		}
	}

	private void Start()
	{
		walkSway = transform.root.GetComponentInChildren<WalkSway>();
		// WalkSway must exist under the root; its bobbing is saved before Aiming starts
		// overwriting it.
		defaultBobbingAmount = walkSway.bobbingAmount;
		startSens = RoomMultiplayerMenuSP.sens;
		//camera recoil
		camDefaultRotation = Camera.main.transform.localRotation;
		
		//default aiming
		defaultFov = Camera.main.fieldOfView;
		defaultPosition = transform.localPosition;

		
		if(GunType == gunType.MACHINE_GUN)
		{
			machineGunAwake();
		}
		if(GunType == gunType.GRENADE_LAUNCHER)
		{
			grenadeLauncherAwake();
		}
		if(GunType == gunType.SHOTGUN)
		{
			shotGunAwake();
		}
		if(GunType == gunType.KNIFE)
		{
			knifeAwake();
		}
		// Runs after the type setup, so saved ammo overwrites the full clip that setup gave.
		if(SaveSP.Instance)
		{
			LoadSavedAmmo(SaveSP.Instance);
		}

		mainCameraT = Camera.main.transform;
	}

	private void RaycastForZombies()
	{
		Ray rayZ = new Ray();
		rayZ.origin = Camera.main.transform.position;

		rayZ.direction = Camera.main.transform.forward;

		RaycastHit hitZ = new RaycastHit();
		// inSight is true only when the first collider hit along the camera's forward ray, at any
		// distance, carries a tag in the controller's tagsToShoot list.
		if (Physics.Raycast(rayZ, out hitZ, Mathf.Infinity) && motor.tagsToShoot.Contains(hitZ.collider.tag))
		{
			inSight = true;
		}
		else
		{
			inSight = false;
		}
	}

	private void Update()
	{
		RaycastForZombies();

		// While time is effectively paused nothing below runs, though the raycast above still
		// updates inSight.
		if(Time.timeScale < 0.01f)
			return;

			Aiming ();
			RotationRealism ();
			SmoothMove ();
			
			// The camera eases toward camPos only while Recoil is on; otherwise the shot
			// coroutines leave the camera untouched.
			if(Recoil) cameraRecoilDo();
			
			//weapon type updates
			if(GunType == gunType.MACHINE_GUN)
			{
				machineGunFixedUpdate();
			}
			if(GunType == gunType.GRENADE_LAUNCHER)
			{
				grenadeLauncherFixedUpdate();
			}
			if(GunType == gunType.SHOTGUN)
			{
				shotGunFixedUpdate();
			}

			//stop aiming while running
			if(motor.Running)
			{
				// Cleared after the per-type update, so the aim target changes in next frame's
				// Aiming; InputUpdate's toggle also refuses while running.
				aimed = false;
			}

			InputUpdate ();
	}

	private void InputUpdate()
	{
		if (ControlFreak2.CF2Input.GetMouseButtonDown(1) && canAim && !motor.Running)
		{
			aimed = !aimed;
		}

		if (aimed)
		{
			// Example: startSens 4 gives 2 while aimed and 4 again after aiming ends.
			RoomMultiplayerMenuSP.sens = startSens / 2.0f;
		}
		else
		{
			RoomMultiplayerMenuSP.sens = startSens;
		}

		// Holding the left button only counts for hold-fire weapons, but autoFire with a target in
		// sight sets fire for every type, including single-fire ones. The knife has no per-frame
		// fire method, so fire does nothing for it.
		if ( (ControlFreak2.CF2Input.GetMouseButton(0) && canFire && !singleFire) || (autoFire && inSight))
		{
			fire = true;
		}
		else
		{
			fire = false;
		}
		
		//gun specific input
		if(GunType == gunType.MACHINE_GUN)
		{
			// A press can release more than one shot when nextFireTime has fallen behind; on other
			// frames this branch only re-enables running.
			if (ControlFreak2.CF2Input.GetMouseButtonDown(0) && canFire && !isReload && singleFire)
				machineGunFire ();
			else
				machineGunStopFire ();
		}
		if(GunType == gunType.GRENADE_LAUNCHER)
		{
			if (ControlFreak2.CF2Input.GetMouseButtonDown(0) && canFire && !isReload && singleFire)
				grenadeLauncherFIre ();
		}
		if(GunType == gunType.SHOTGUN)
		{
			if (ControlFreak2.CF2Input.GetMouseButtonDown(0) && canFire && !isReload && singleFire)
				shotGunFire();	
		}

		if(GunType == gunType.KNIFE)//for knife
		{
			if (ControlFreak2.CF2Input.GetMouseButtonDown(0) && canFire && !isReload && singleFire)
				StartCoroutine(knifeOneShot());
		}
		
		//reload handling
		if(ControlFreak2.CF2Input.GetKeyDown(KeyCode.R) && !isReload)
		{
			if(GunType == gunType.MACHINE_GUN && machineGun.clips > 0 && machineGun.bulletsLeft != machineGun.bulletsPerClip)
			{
				StartCoroutine(machineGunReload());
			}
			if(GunType == gunType.SHOTGUN && ShotGun.clips > 0 && ShotGun.bulletsLeft != ShotGun.bulletsPerClip)
			{
				StartCoroutine(shotGunReload());
			}
		}
	}
	
	/// <summary>
	/// A resumed save gives back its ammo: the first two held guns that fire bullets get their
	/// bullets and clips, a grenade launcher its grenades.
	/// </summary>
	private void LoadSavedAmmo(SaveSP save)
	{
		if(GunType == gunType.GRENADE_LAUNCHER)
		{
			grenadeLauncher.ammoCount = save.nadeCount;
			return;
		}
		// gun counts the bullet-firing weapons that come before this one in
		// WeaponManager.i.allWeapons. Example: a list of knife, shotgun, this machine gun gives
		// gun 1, so the second saved slot is used; a third such weapon gets nothing.
		int gun = 0;
		foreach(WeaponScript held in WeaponManager.i.allWeapons)
		{
			if(held == this)
				break;
			if(held.GunType == gunType.MACHINE_GUN || held.GunType == gunType.SHOTGUN)
				gun++;
		}
		// Also returns when this weapon is not in the list, because then the loop has counted the
		// whole list.
		if(gun > 1 || !WeaponManager.i.allWeapons.Contains(this))
			return;
		if(GunType == gunType.MACHINE_GUN)
		{
			machineGun.bulletsLeft = gun == 0 ? save.gunOneBullets : save.gunTwoBullets;
			machineGun.clips = gun == 0 ? save.gunOneClips : save.gunTwoClips;
		}
		if(GunType == gunType.SHOTGUN)
		{
			ShotGun.bulletsLeft = gun == 0 ? save.gunOneBullets : save.gunTwoBullets;
			ShotGun.clips = gun == 0 ? save.gunOneClips : save.gunTwoClips;
		}
	}

	//machine gun part
	private void machineGunAwake()
	{
		machineGun.bulletsLeft = machineGun.bulletsPerClip;
		
		//don't show muzzle flash on start
		if(machineGun.muzzleFlash)
			machineGun.muzzleFlash.SetActive(false);
		
		canAim = true;
		canFire = true;
	}

	private void machineGunFixedUpdate()
	{
		// Hold-fire weapons keep firing here every frame while fire is set; when they stop, the
		// flash is forced off.
		if(fire && !isReload)
		{
			machineGunFire();	
		}
		else
		{
			machineGunStopFire();
			
			//disable flash
			if(machineGun.muzzleFlash)
				machineGun.muzzleFlash.SetActive(false);

		}
		// Keeps aiming blocked on every frame a reload runs.
		if(isReload)
		{
			canAim = false;
		}
	}

	private void machineGunFire()
	{
		if(machineGun.bulletsLeft == 0)
			return;
		
		//fire bullets accoring to the fire rate
		if(Time.time - machineGun.fireRate > nextFireTime)
			nextFireTime = Time.time - Time.deltaTime;
		
		// A coroutine runs synchronously up to its first yield, so bulletsLeft is already
		// decremented when this condition is checked again.
		while(nextFireTime < Time.time && machineGun.bulletsLeft != 0)
		{
			StartCoroutine(machineGunOneShot());
			nextFireTime += machineGun.fireRate;
		}		
	}
	
	private void machineGunStopFire()
	{
		motor.canRun = true;
	}

	private IEnumerator machineGunOneShot()
	{
		//yes, that's all, a stunning ability to FIRE A BULLET
		
		Quaternion oldRotation = firePoint.rotation;
		firePoint.rotation = Quaternion.Euler(Random.insideUnitSphere * errorAngle) * transform.rotation;
		// The fire point is turned toward the crosshair target for the spawn and restored
		// afterwards.
		firePoint.LookAt(GetCenterOfScreen());
		
		Transform instantiatedProjectile = Instantiate(machineGun.bullet, firePoint.position, firePoint.rotation);
		// The bullet prefab must carry a Bullet component.
		instantiatedProjectile.GetComponent<Bullet>().doDamage = true;

		firePoint.rotation = oldRotation;
		
		lastShot = Time.time;
		
		--machineGun.bulletsLeft;
		
		//add firesound
		GetComponent<AudioSource>().clip = machineGun.fireSound;
		GetComponent<AudioSource>().Play();
		
		StartCoroutine(machineGunMuzzleFlash());

		// When aimed, the fire animation plays only if Aim.playAnimation is set.
		if(aimed)
		{
			if(Aim.playAnimation)
			{
				if(weaponAnimation)
					weaponAnimation.Fire();
				if(sniperAnimation)
					sniperAnimation.Fire();
			}
		}
		else
		{
			if(weaponAnimation)
				weaponAnimation.Fire();
			if(sniperAnimation)
				sniperAnimation.Fire();
		}
		if(Recoil)
		{
			if(mouseLook)
				mouseLook.Recoil(CameraRecoil.recoilPower);
			
			StartCoroutine(machineGunCameraRecoil());
		}

		if(wsc)
		{
			wsc.Fire();
		}

		// After the last round, with spare ammo, noBullets is raised and a reload starts one
		// second later unless one has already begun.
		if(machineGun.clips > 0 && machineGun.bulletsLeft == 0)
		{
			noBullets = true;
			yield return new WaitForSeconds(1.0f);
			if(!isReload)
			{
				StartCoroutine(machineGunReload());
			}
		}
	}

	private IEnumerator machineGunMuzzleFlash()
	{
		//reset muzzle flash
		if(machineGun.muzzleFlash)
		{
			// The flash gets a random roll on every shot.
			machineGun.muzzleFlash.transform.localRotation = Quaternion.AngleAxis(Random.Range(0,359), Vector3.left);
			machineGun.muzzleFlash.SetActive(true);
		}
		
		//make light effect
		if(machineGun.pointLight)
			machineGun.pointLight.enabled = true;
		
		// Flash and light stay on for 0.04 seconds.
		yield return new WaitForSeconds(0.04f);
		
		//disable eveyrhing
		if(machineGun.muzzleFlash)
			machineGun.muzzleFlash.SetActive(false);
		if(machineGun.pointLight)
			machineGun.pointLight.enabled = false;
	}

	private IEnumerator machineGunReload()
	{
		isReload = true;
		aimed = false;
		canAim = false;
		
		if(weaponAnimation)
			weaponAnimation.Reloading(machineGun.reloadTime);
		if(sniperAnimation)
			sniperAnimation.Reloading(machineGun.reloadTime);
		
		GetComponent<AudioSource>().clip = machineGun.reloadSound;
		GetComponent<AudioSource>().Play();
		
		yield return new WaitForSeconds(machineGun.reloadTime);
		
		if(machineGun.clips > 0)
		{
			// clips works as a pool of spare rounds. Example: bulletsPerClip 40, bulletsLeft 10
			// and clips 100 give ammoNeeded 30, leaving 40 bullets and 70 clips; with clips 15
			// instead, bullets become 25 and clips 0.
			int ammoNeeded = machineGun.bulletsPerClip - machineGun.bulletsLeft;
			if(machineGun.clips > ammoNeeded)
			{
				machineGun.clips = machineGun.clips - ammoNeeded;
				machineGun.bulletsLeft = machineGun.bulletsLeft + ammoNeeded; 
			}
			else
			{
				machineGun.bulletsLeft = machineGun.bulletsLeft+machineGun.clips;
				machineGun.clips = 0;
			}
			// Aiming, running and firing are unlocked again only here, after the wait.
			noBullets = false;
			isReload = false;
			canAim = true;
			motor.canRun = true;
		}
	}
	
	private IEnumerator machineGunCameraRecoil()
	{
		// Pitch kicks up to shakeAmount upward and yaw within plus or minus shakeAmount, held for
		// 0.05 seconds.
		camPos = Quaternion.Euler(Random.Range(0.0f, -CameraRecoil.shakeAmount),  Random.Range(-CameraRecoil.shakeAmount, CameraRecoil.shakeAmount), 0);
		yield return new WaitForSeconds(0.05f);
		camPos = camDefaultRotation;
	}

	//grenade launcher
	private void grenadeLauncherAwake()
	{
		canAim = true;
		canFire = true;
	}

	private void grenadeLauncherFixedUpdate()
	{
		if(fire && !isReload)
		{
			grenadeLauncherFIre();	
		}
		else
		{
			motor.canRun = true;
		}
	}
	
	private void grenadeLauncherFIre()
	{
		// grenadeLauncherFIre is reached both from the per-frame fire loop and from a single-fire
		// press.
		if(grenadeLauncher.ammoCount == 0 || !canFire)
			return;
		

		//fire bullets accoring to the fire rate
		if(Time.time -  grenadeLauncher.reloadTime > nextFireTime)
			nextFireTime = Time.time - Time.deltaTime;
		
		while(nextFireTime < Time.time && grenadeLauncher.ammoCount > 0)
		{
			StartCoroutine(grenadeLauncherOneShot());
			nextFireTime += grenadeLauncher.reloadTime;	
		}
	}
	
	private IEnumerator grenadeLauncherOneShot()
	{
		if(grenadeLauncher.shotDelay > 0.0f)
		{
			if(aimed && Aim.playAnimation && weaponAnimation)
				weaponAnimation.Fire ();
			if(!aimed && weaponAnimation)
				weaponAnimation.Fire ();
			
			if(Recoil)
			{
				if(mouseLook)
					mouseLook.Recoil(CameraRecoil.recoilPower);
				
				StartCoroutine(grenadeLauncherCameraRecoil());
			}
			// On this path the reload starts before the grenade is spent, whatever ammo remains.
			StartCoroutine(grenadeLauncherReload());
			yield return new WaitForSeconds(grenadeLauncher.shotDelay);
		}

		if(wsc)
		{
			wsc.Fire();
		}
		
		// Instantiate the projectile at the position and rotation of this transform
		Rigidbody instantiatedProjectile = Instantiate(grenadeLauncher.projectile, firePoint.position, firePoint.rotation);
		// The projectile prefab must carry both a Projectile component and a Collider.
		instantiatedProjectile.GetComponent<Projectile>().isRemote = false;
		// Give the cloned object an initial velocity along the current
		// object's Z axis
		instantiatedProjectile.velocity = transform.TransformDirection( new Vector3(0.0f, 0.0f, grenadeLauncher.initialSpeed) );
		
		// Every collider under the player root ignores the new projectile, so it cannot collide
		// with the player or weapon.
		Collider[] collidersInWeapon = transform.root.GetComponentsInChildren<Collider>();
		foreach(Collider col in collidersInWeapon)
		{
			Physics.IgnoreCollision(instantiatedProjectile.GetComponent<Collider>(), col);
		}

		lastShot = Time.time;
		
		--grenadeLauncher.ammoCount;
		
		GetComponent<AudioSource>().clip = grenadeLauncher.fireSound;
		GetComponent<AudioSource>().Play();
		
		if(grenadeLauncher.shotDelay == 0.0f)
		{
			if(aimed && Aim.playAnimation && weaponAnimation)
				weaponAnimation.Fire ();
			if(!aimed && weaponAnimation)
				weaponAnimation.Fire ();
			
			if(Recoil)
			{
				if(mouseLook)
					mouseLook.Recoil(CameraRecoil.recoilPower);
				
				StartCoroutine(grenadeLauncherCameraRecoil());
			}
			// With no shot delay, the reload cooldown is skipped after the last grenade.
			if(grenadeLauncher.ammoCount > 0)
				StartCoroutine(grenadeLauncherReload());
		}
	}
	
	/// <summary>
	/// Acts as a cooldown only, since ammoCount is never refilled here. isReload is set at once,
	/// which blocks firing for waitBeforeReload plus reloadTime, 1 second with the defaults.
	/// </summary>
	private IEnumerator grenadeLauncherReload()
	{	
		isReload = true;
		yield return new WaitForSeconds(grenadeLauncher.waitBeforeReload);
		
		aimed = false;
		
		if(weaponAnimation)
			weaponAnimation.Reloading(grenadeLauncher.reloadTime);
		
		GetComponent<AudioSource>().clip = grenadeLauncher.reloadSound;
		GetComponent<AudioSource>().Play();
		
		yield return new WaitForSeconds(grenadeLauncher.reloadTime);

		isReload = false;
	}
	
	private IEnumerator grenadeLauncherCameraRecoil()
	{
		// Stronger than the machine gun kick. Example: shakeAmount 6 gives pitch between -9 and -6
		// and yaw between 2 and 3, held for 0.1 seconds.
		camPos = Quaternion.Euler(Random.Range(-CameraRecoil.shakeAmount * 1.5f, -CameraRecoil.shakeAmount),  Random.Range(CameraRecoil.shakeAmount /3.0f, CameraRecoil.shakeAmount /2.0f), 0);
		yield return new WaitForSeconds(0.1f);
		camPos = camDefaultRotation;
	}

	//shotgun
	private void shotGunAwake()
	{
		// The shotgun starts with a full clip, and its smoke is stopped so it does not play before
		// the first shot.
		ShotGun.bulletsLeft = ShotGun.bulletsPerClip;
		
		//don't play smoke effect on start
		if(ShotGun.smoke)
			ShotGun.smoke.Stop();
		
		canAim = true;
		canFire = true;
	}

	private void shotGunFixedUpdate()
	{
		if(fire && !isReload)
		{
			shotGunFire();	
		}
		else
		{
			shotGunStopFire();
		}
		if(isReload)
		{
			canAim = false;
		}
	}

	private void shotGunFire()
	{
		// Same scheduling as machineGunFire, with ShotGun.fireRate as the interval, 1 second by
		// default.
		if(ShotGun.bulletsLeft == 0)
			return;
		
		//fire bullets accoring to the fire rate
		if(Time.time - ShotGun.fireRate > nextFireTime)
			nextFireTime = Time.time - Time.deltaTime;
		
		while(nextFireTime < Time.time && ShotGun.bulletsLeft != 0)
		{
			StartCoroutine(shotGunOneShot());
			nextFireTime += ShotGun.fireRate;	
		}	
	}
	
	private void shotGunStopFire()
	{
		motor.canRun = true;
	}

	private IEnumerator shotGunOneShot()
	{	
		//yes, that's all, a stunning ability to FIRE A BULLET
		
		firePoint.LookAt(GetCenterOfScreen());
		
		Quaternion oldRotation = firePoint.rotation;
		for(int i=0; i < ShotGun.fractions; ++i)
		{
			// Each pellet gets its own random Euler offset, a vector up to errorAngle degrees
			// long, applied on top of the weapon's rotation.
			firePoint.rotation = Quaternion.Euler(Random.insideUnitSphere * ShotGun.errorAngle) * transform.rotation;
			Transform instantiatedProjectile = Instantiate(ShotGun.bullet, firePoint.position, firePoint.rotation);
			if(instantiatedProjectile)
				instantiatedProjectile.GetComponent<Bullet>().doDamage = true;
		}
		
		firePoint.rotation = oldRotation;
		
		lastShot = Time.time;
		
		//add firesound
		GetComponent<AudioSource>().clip = ShotGun.fireSound;
		GetComponent<AudioSource>().Play();
		
		--ShotGun.bulletsLeft;

		if(aimed && Aim.playAnimation && weaponAnimation)
			weaponAnimation.Fire ();
		if(!aimed && weaponAnimation)
			weaponAnimation.Fire ();

		if(wsc)
		{
			wsc.Fire();
		}
		
		StartCoroutine(shotGunSmokeEffect());
		if(Recoil)
		{
			StartCoroutine(shotGunCameraRecoil());
			if(mouseLook)
				mouseLook.Recoil(CameraRecoil.recoilPower);
		}

		// Same auto-reload as the machine gun: one second after the last round, provided spare
		// ammo exists.
		if(ShotGun.clips > 0 && ShotGun.bulletsLeft == 0)
		{
			noBullets = true;
			yield return new WaitForSeconds(1.0f);
			if(!isReload)
			{
				StartCoroutine(shotGunReload());
			}
		}
	}
	
	/// <summary>
	/// Unlike the machine gun reload, canAim is not cleared here; shotGunFixedUpdate clears it on
	/// every frame of the reload.
	/// </summary>
	private IEnumerator shotGunReload()
	{
		isReload = true;
		
		aimed = false;
		
		if(weaponAnimation)
			weaponAnimation.Reloading(ShotGun.reloadTime);

		GetComponent<AudioSource>().clip = ShotGun.reloadSound;
		GetComponent<AudioSource>().Play();
		
		yield return new WaitForSeconds(ShotGun.reloadTime);
		
		if(ShotGun.clips > 0)
		{
			int ammoNeeded = ShotGun.bulletsPerClip - ShotGun.bulletsLeft;
			if(ShotGun.clips > ammoNeeded)
			{
				ShotGun.clips = ShotGun.clips - ammoNeeded;
				ShotGun.bulletsLeft = ShotGun.bulletsLeft+ammoNeeded; 
			}
			else
			{
				ShotGun.bulletsLeft = ShotGun.bulletsLeft+ShotGun.clips;
				ShotGun.clips = 0;
			}
			noBullets = false;
			isReload = false;
			canAim = true;
			motor.canRun = true;
		}	
	}
	
	private IEnumerator shotGunSmokeEffect()
	{
		// Smoke is optional.
		if(!ShotGun.smoke)
			yield break;
		
		ShotGun.smoke.Play();
		
		yield return new WaitForSeconds(0.3f);
		
		ShotGun.smoke.Stop();
	}
	
	private IEnumerator shotGunCameraRecoil()
	{
		camPos = Quaternion.Euler(Random.Range(-CameraRecoil.shakeAmount * 1.5f, -CameraRecoil.shakeAmount), Random.Range(CameraRecoil.shakeAmount /3.0f, CameraRecoil.shakeAmount /2.0f), 0);
		yield return new WaitForSeconds(0.1f);
		camPos = camDefaultRotation;
	}

	//knife
	private void knifeAwake()
	{
		// The knife never aims; selectWeapon also leaves canAim off for it.
		canAim = false;
		canFire = true;
	}

	private IEnumerator knifeOneShot()
	{
		// lastShot is set only after delayTime, so the cooldown counts from the hit spawn.
		// Example: fireRate 0.5 and delayTime 0.2, pressed at 10, spawns at 10.2 and accepts the
		// next swing after 10.7.
		if(Time.time > knife.fireRate + lastShot)
		{
			firePoint.LookAt(GetCenterOfScreen());

			GetComponent<AudioSource>().clip = knife.fireSound;
			GetComponent<AudioSource>().Play();
			if(weaponAnimation)
				weaponAnimation.Fire ();

			if(wsc)
			{
				wsc.Fire();
			}

			yield return new WaitForSeconds(knife.delayTime);
			
			// The knife's hit is a spawned projectile at the fire point, facing the crosshair
			// point.
			Transform instantiatedProjectile = Instantiate(knife.bullet, firePoint.position, firePoint.rotation);
			if(instantiatedProjectile != null)
			{
				instantiatedProjectile.GetComponent<Bullet>().doDamage = true;
			}
			
			lastShot = Time.time;
			
		}
	}

	//aiming and other stuff
	private void Aiming()
	{
		
		if(aimed && !motor.Running)
		{
			currentPosition = Aim.aimPosition;
			currentFov = Aim.toFov;
			// The spread values come from the machineGun settings whatever the gun type.
			errorAngle = machineGun.AimErrorAngle;
			walkSway.bobbingAmount = Aim.aimBobbingAmount;
		}
		else
		{
			currentPosition = defaultPosition;
			currentFov = defaultFov;
			errorAngle = machineGun.NoAimErrorAngle;
			walkSway.bobbingAmount = defaultBobbingAmount;
		}
		// Larger smoothTime values are faster. Example: smoothTime 5 at 60 fps moves about 8 % of
		// the gap each frame.
		transform.localPosition = Vector3.Lerp(transform.localPosition, currentPosition, Time.deltaTime * Aim.smoothTime);
		Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, currentFov, Time.deltaTime * Aim.smoothTime);
	}
	
	private void cameraRecoilDo()
	{
		// Example: smooth 3 at 60 fps turns 5% of the remaining angle per frame.
		Camera.main.transform.localRotation = Quaternion.Slerp(Camera.main.transform.localRotation, camPos, Time.deltaTime * CameraRecoil.smooth);
	}
	
	private void RotationRealism()
	{
		float mouseX = ControlFreak2.CF2Input.GetAxis("Mouse X");
		float mouseY = ControlFreak2.CF2Input.GetAxis("Mouse Y");
		float TargetZ = 0;
		float TargetX = 0;
		
		// Mouse movement above 0.1 in size tilts the weapon by RotationAmplitude times that size.
		// Example: amplitude 2 and Mouse X 0.5 give 1 degree; at or below 0.1 the target is 0.
		if(Mathf.Abs(mouseX) > 0.1f)
		{
			if(mouseX < 0.1f)
				TargetZ = -RotRealism.RotationAmplitude*Mathf.Abs(mouseX);		
			else if(mouseX > 0.1f)
				TargetZ = RotRealism.RotationAmplitude*Mathf.Abs(mouseX);
		}
		else{
			TargetZ = 0.0f;
		}
		
		if(Mathf.Abs(mouseY) > 0.1f)
		{
			if(mouseY < 0.1f)
				TargetX = RotRealism.RotationAmplitude*Mathf.Abs(mouseY);
			else if(mouseY > 0.1)
				TargetX = -RotRealism.RotationAmplitude*Mathf.Abs(mouseY);
		}
		else{
			TargetX = 0.0f;
		}
		// TargetZ is passed as the Y (yaw) angle, and vertical mouse movement drives pitch with
		// the sign reversed.
		Quaternion target = Quaternion.Euler(TargetX, TargetZ, 0);
		
		transform.localRotation = Quaternion.Slerp(transform.localRotation, target, Time.deltaTime * RotRealism.smooth);
	}
	
	private void SmoothMove()
	{
		
		float velocityY = controller.velocity.y;
		float TargetY = 0;
		float TargetZ = -ControlFreak2.CF2Input.GetAxis("Vertical");
		
		// Example: with maxAmount 0.5, rising faster than 1.5 units per second sets a downward
		// offset of 0.5, and falling that fast sets an upward one.
		if(velocityY>(SmoothMovement.maxAmount+1)){
			TargetY = -SmoothMovement.maxAmount;
		}
		if(velocityY<-(SmoothMovement.maxAmount+1))
		{
			TargetY = SmoothMovement.maxAmount;
		}
		// Forward input, negated, is clamped to plus or minus maxAmount, so the weapon pulls back
		// while moving forward.
		if(TargetZ>SmoothMovement.maxAmount)
		{
			TargetZ = SmoothMovement.maxAmount;
		}
		if(TargetZ<-SmoothMovement.maxAmount)
		{
			TargetZ = -SmoothMovement.maxAmount;
		}
	
		// The target is offset from the current position, not from a rest point, so each frame
		// only nudges the weapon; Aiming's pull toward its own target earlier in the frame brings
		// it back.
		Vector3 itemPos = new Vector3(transform.localPosition.x, transform.localPosition.y + TargetY, transform.localPosition.z + TargetZ);
		transform.localPosition = Vector3.Lerp(transform.localPosition, itemPos, Time.deltaTime * SmoothMovement.Smooth);

	}
	
	/// <summary>
	/// Unlocks firing, and aiming for every type except the knife, drops aim and plays the take-in
	/// animation.
	/// </summary>
	private void selectWeapon()
	{
		canFire = true;
		if(GunType != gunType.KNIFE)
			canAim = true;
		aimed = false; 
		
		if(weaponAnimation)
			weaponAnimation.takeIn();
		if(sniperAnimation)
			sniperAnimation.takeIn();
	}
	
	/// <summary>
	/// Locks firing and aiming, ends any reload flag and plays the take-out animation.
	/// </summary>
	private void deselectWeapon()
	{
		aimed = false;
		isReload = false;
		canFire = false;
		canAim = false;
		isReload = false; 

		if(weaponAnimation)
			weaponAnimation.takeOut();
		if(sniperAnimation)
			sniperAnimation.takeOut();
	}

	private Vector3 GetCenterOfScreen()
	{	
		Ray ray = new Ray();
		ray.origin = mainCameraT.position;
		ray.direction = mainCameraT.transform.forward;
		
		RaycastHit hit = new RaycastHit();
		
		// The result is the first hit within 300 units, or else a point 100 units straight ahead.
		if (Physics.Raycast(ray, out hit, 300))
		{
			return hit.point;
		}
		
		//if we are aiming at sky
		return (mainCameraT.position + mainCameraT.forward * 100.0f);
	}
}
