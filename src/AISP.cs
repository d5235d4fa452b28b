/*
 * Runs a single-player enemy that moves on a NavMeshAgent through two working states: Idle, where
 * it wanders to random NavMesh points and watches for the player or the player's vehicle, and
 * Attack, where it chases a target and then strikes in melee or fires a gun. Update hands each
 * frame to the handler for the current state once a player is known and the agent has a ready
 * path. The attack coroutines share the isAttacking flag. DoAttack sets it, and ToggleAttack,
 * Escape, Fire or a failed range check clear it so the next attack can begin. ApplyDamage lowers
 * health, and on death it updates kill counts, killstreak sound and text, and saved totals before
 * Die replaces the enemy with a ragdoll. React pauses the state machine with the nul state until
 * the react clip ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Most fields are set in the Inspector. aggroSounds and attackSounds must each hold at least one
/// clip, because Start indexes them directly. idleClips, walkClips and attackClips need entries as
/// well, since GetClip draws from them at random.
/// </summary>
public class AISP : MonoBehaviour
{
    /// <summary>
    /// Seconds the enemy stands still after a new patrol point is chosen. OnUpdateIdle copies this
    /// value into timer and counts it down.
    /// </summary>
    public float idleTime = 3;
    public List<GameObject> floaters = new List<GameObject>();
    public bool isBoss;
    public float soundVolume;
    /// <summary>
    /// Fire calls WeaponSyncSP.Fire this many times, 0.1 s apart, before reloading. With 3 the
    /// shots take 0.3 s, followed by the reload clip and a fixed 2 s wait.
    /// </summary>
    public int bulletsPerSpree = 3;
    /// <summary>
    /// In the Attack state with run enabled, the enemy runs while remainingDistance is above this
    /// value and walks at defaultSpeed once closer. With 10, it runs at 12 units and walks at 8.
    /// </summary>
    public float distanceToWalk = 10;

    public int HeadshotReward = 130;
    public int KillReward = 100;
    public bool usesGuns;
    /// <summary>
    /// Assigned to the agent's speed whenever the Run clip is played.
    /// </summary>
    public float runSpeed = 5;
    public bool run;
    public bool patrol;
    /// <summary>
    /// Delay from the start of a melee attack until its damage check. GetClip("Attack") sets it
    /// from the clip it picks, so it only holds the right value after CrossFade("Attack") has run.
    /// </summary>
    private float secondsToDoAttack;
    public GameObject ragdoll;
    /// <summary>
    /// ApplyDamage subtracts from this. At zero or below, Update does nothing more and React is
    /// ignored.
    /// </summary>
    public int health;
    public int damage;

    /// <summary>
    /// Hides the inherited Component.animation member. Awake looks it up among children including
    /// inactive ones, and Start looks it up again.
    /// </summary>
    [NonSerialized] public new Animation animation;

    public ClipSP[] clips;
    /// <summary>
    /// Distance within which an idle enemy notices the player or the current vehicle. Start raises
    /// it to 99999 for enemies that don't patrol whenever ConnectMenuSP.instance exists, so any
    /// distance counts.
    /// </summary>
    public float AggroRadius;
    /// <summary>
    /// Radius handed to RandomPointOnNavMesh when a new wander point is picked.
    /// </summary>
    public int distanceToNextPatrolPoint;
    public AudioClip[] aggroSounds;
    private AudioClip aggroSound;
    public AudioClip[] attackSounds;
    private AudioClip attackSound;

    private NavMeshAgent navMeshAgent;

    /// <summary>
    /// Update handles only Idle and Attack. nul matches neither case, so the enemy stands inert
    /// while React runs.
    /// </summary>
    public States state = States.Idle;

    /// <summary>
    /// Blocks overlapping attacks: DoAttack only begins a sequence while this is false. Several
    /// coroutines clear it when an attack ends or is broken off.
    /// </summary>
    private bool isAttacking = false;
    /// <summary>
    /// Current target. When it is null or destroyed, OnUpdateAttack falls back to Idle.
    /// </summary>
    [NonSerialized] public GameObject objectToAttack;
    /// <summary>
    /// Never reset anywhere in the class, so a non-patrolling enemy plays its aggro sound at most
    /// once in OnUpdateAttack.
    /// </summary>
    private bool once;
    /// <summary>
    /// Once set, later React calls return at once, so an enemy reacts to a hit only one time.
    /// </summary>
    private bool reactedOnce;
    public AudioClip hitReactSound;
    /// <summary>
    /// State saved by React and restored by WaitForReact once the react clip ends.
    /// </summary>
    private States prevStat;

    public ClipSP[] idleClips;
    public WalkClipSP[] walkClips;
    public AttackClipSP[] attackClips;
    /// <summary>
    /// Picked once by GetClip("Walk") and then reused. Its walkSpeed replaces defaultSpeed.
    /// </summary>
    private WalkClipSP walkClip;
    private AttackClipSP attackClip;
    private float defaultSpeed;

    public bool attackInTestScene;
    /// <summary>
    /// Seconds left in the idle pause at a patrol point. The enemy does nothing else while it is
    /// positive.
    /// </summary>
    public float timer;

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        // The first GetClip("Walk") call replaces this with the chosen walk clip's walkSpeed.
        defaultSpeed = navMeshAgent.speed;

        // Passing true includes inactive children in the search.
        if (!animation) animation = GetComponentInChildren<Animation>(true);
    }

    // Start is called just before any of the Update methods is called the first time.
    private void Start()
    {
        // Looks the agent up again, this time including children. The result replaces the
        // reference Awake found on this object.
        navMeshAgent = GetComponentInChildren<NavMeshAgent>();
        animation = GetComponentInChildren<Animation>();
        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // be chosen. An empty array throws here.
        aggroSound = aggroSounds[UnityEngine.Random.Range(0, aggroSounds.Length)];
        attackSound = attackSounds[UnityEngine.Random.Range(0, attackSounds.Length)];
        // Stores the stopping distance set in the Inspector. The attack code overwrites
        // stoppingDistance with vehicle values or 1, and later restores it from here.
        orignStopDist = navMeshAgent.stoppingDistance;
        if (ConnectMenuSP.instance)
            if (!patrol)
                AggroRadius = 99999f;
    }

    private GameObject player;
    private SinglePlayerDamageSP spd;

    // Update is called once per frame
    private void Update()
    {
        // A dead enemy stays in place only until Die destroys it at the end of the frame, so no
        // further logic runs for it.
        if (health <= 0) return;

        // In the room scene, each frame is spent searching until an object tagged Player is found.
        // Its root object and damage component are cached, and state logic waits until that root
        // has a CharacterController.
        if (RoomMultiplayerMenuSP.instance)
            if (!player || !player.GetComponent<CharacterController>())
            {
                var newPlayer = GameObject.FindGameObjectWithTag("Player");

                if (newPlayer)
                {
                    player = newPlayer.transform.root.gameObject;
                    spd = player.GetComponent<SinglePlayerDamageSP>();
                }

                return;
            }

        // Waits for path calculation to finish, so remainingDistance below refers to the current
        // destination.
        if (navMeshAgent.pathPending) return;

        // Agent queries and commands are skipped while the agent is not placed on a NavMesh.
        if (!navMeshAgent.isOnNavMesh) return;
        switch (state)
        {
            case States.Idle:
                OnUpdateIdle();
                break;
            case States.Attack:
                OnUpdateAttack();
                break;
        }
    }


    private float orignStopDist;

    /// <summary>
    /// Without RoomMultiplayerMenuSP.instance, only wandering and an optional instant attack run.
    /// With it, infantry and vehicle aggro checks come first, followed by the same wandering code.
    /// </summary>
    private void OnUpdateIdle()
    {
        if (!RoomMultiplayerMenuSP.instance)
        {
            // Targets any Player-tagged object with no distance or sight check. The method then
            // carries on into the wandering code for the rest of this frame.
            if (attackInTestScene)
            {
                var target = GameObject.FindGameObjectWithTag("Player");
                if (target)
                {
                    state = States.Attack;
                    objectToAttack = target;
                    OnStartAttack();
                    navMeshAgent.stoppingDistance = orignStopDist;
                }
            }


            if (patrol)
            {
                #region Patrol

                // pauseOnNewPatrolPoint is set when a patrol point was just chosen; on the first frame
                // the new path is valid, the enemy idles for idleTime before walking to it.
                if (pauseOnNewPatrolPoint && navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
                {
                    ClipSP clp = GetClip("Idle");
                    animation.clip = clp.animationClip;
                    animation[animation.clip.name].speed = clp.speed;
                    animation[animation.clip.name].wrapMode = clp.wrapMode;
                    animation.Play();
                    timer = idleTime;
                    navMeshAgent.Stop();
                    pauseOnNewPatrolPoint = false;
                    return;
                }

                // While the countdown runs the agent stays stopped. Walking only resumes on the
                // frame after timer reaches zero or below.
                if (timer > 0)
                {
                    timer -= Time.deltaTime;
                    return;
                }

                #endregion
            }
            else if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
            {
                once2 = true;
                return;
            }

            // Undoes the Stop call made when the patrol pause started.
            navMeshAgent.Resume();
            // Skips turning when the steering target matches the enemy's own position, so
            // LookRotation never gets a zero vector.
            if (navMeshAgent.steeringTarget - transform.position != Vector3.zero)
            {
                Quaternion tarRot = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
                // Zeroing the x and z parts of the rotation drops pitch and roll, leaving the turn
                // around the vertical axis.
                tarRot.x = 0;
                tarRot.z = 0;
                // Slerp clamps its factor to 1. With an angularSpeed of 120 and a deltaTime of
                // 0.016 the factor is 1.92, so the enemy snaps to face its steering target at
                // once.
                transform.rotation = Quaternion.Slerp(transform.rotation, tarRot,
                    navMeshAgent.angularSpeed * Time.deltaTime);
            }


            if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
            {
                // Walking does not set the agent's speed in this branch. Only Run changes it, so a
                // speed set by an earlier run is kept.
                if (run)
                {
                    CrossFade("Run");
                    navMeshAgent.speed = runSpeed;
                }
                else
                {
                    CrossFade("Walk");
                }
            }
            else
            {
                // Set before the new destination is given, so the next frame that has a valid path
                // to the new point starts the idle pause.
                pauseOnNewPatrolPoint = true;
                // On arrival a new random point up to distanceToNextPatrolPoint away is chosen,
                // and pauseOnNewPatrolPoint arms the idle pause.
                RandomPointOnNavMesh(transform.position, distanceToNextPatrolPoint, out var ans);
                navMeshAgent.SetDestination(ans);
            }

            // The test-scene branch ends here. The code below needs AmmoDisplaySP.instance and a
            // cached player.
            return;
        }

        // Infantry mode: aggro needs the cached player within AggroRadius.
        if (AmmoDisplaySP.instance.mode == AmmoDisplayModeSP.Infantry)
        {
            if (Vector3.Distance(player.transform.position, transform.position) <= AggroRadius)
            {
                // For a patrolling enemy, the first collider on the line toward the player must be
                // tagged Player, which gives line of sight. Enemies that don't patrol skip the
                // sight test.
                Physics.Linecast(transform.position, player.transform.position, out var hit);
                // The collider is checked before its tag, so a linecast that hits nothing never
                // dereferences a null collider.
                if (!patrol || hit.collider)
                    if (!patrol || hit.collider.gameObject.CompareTag("Player"))
                    {
                        state = States.Attack;
                        objectToAttack = player;
                        OnStartAttack();
                        navMeshAgent.stoppingDistance = orignStopDist;
                    }
            }
        }
        else if (AmmoDisplaySP.instance.mode == AmmoDisplayModeSP.Vehicle)
        {
            // Vehicle mode: the same check against the current vehicle. A hit counts as sight when
            // the hit object's root is that vehicle.
            if (AmmoDisplaySP.instance.CurrentVehicle != null)
                if (Vector3.Distance(AmmoDisplaySP.instance.CurrentVehicle.transform.position, transform.position) <=
                    AggroRadius)
                {
                    Physics.Linecast(transform.position, AmmoDisplaySP.instance.CurrentVehicle.transform.position,
                        out var hitv);
                    if (!patrol || hitv.collider)
                        if (!patrol || hitv.transform.root.gameObject == AmmoDisplaySP.instance.CurrentVehicle)
                        {
                            state = States.Attack;
                            objectToAttack = AmmoDisplaySP.instance.CurrentVehicle;
                            OnStartAttack();
                            navMeshAgent.stoppingDistance = orignStopDist;
                        }
                }
        }

        // Only these two game modes use the patrol pause and the non-patroller wait. Other modes
        // fall straight through to movement. Aggro above doesn't return, so movement still runs on
        // the frame the Attack state begins.
        if (ConnectMenuSP.instance.gameMode == "SpFind Object" ||
            ConnectMenuSP.instance.gameMode == "SpKill a number of zombies")
        {
            if (patrol)
            {
                #region Patrol

                if (pauseOnNewPatrolPoint && navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
                {
                    ClipSP clp = GetClip("Idle");
                    animation.clip = clp.animationClip;
                    animation[animation.clip.name].speed = clp.speed;
                    animation[animation.clip.name].wrapMode = clp.wrapMode;
                    animation.Play();
                    timer = idleTime;
                    navMeshAgent.Stop();
                    pauseOnNewPatrolPoint = false;
                    return;
                }

                if (timer > 0)
                {
                    timer -= Time.deltaTime;
                    return;
                }

                #endregion
            }
            else if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
            {
                once2 = true;
                return;
            }
        }

        navMeshAgent.Resume();
        if (navMeshAgent.steeringTarget - transform.position != Vector3.zero)
        {
            Quaternion tarRot = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
            tarRot.x = 0;
            tarRot.z = 0;
            transform.rotation = Quaternion.Slerp(transform.rotation, tarRot,
                navMeshAgent.angularSpeed * Time.deltaTime);
        }

        if (navMeshAgent.remainingDistance > navMeshAgent.stoppingDistance)
        {
            if (run)
            {
                CrossFade("Run");
                navMeshAgent.speed = runSpeed;
            }
            else
            {
                CrossFade("Walk");
            }
        }
        else
        {
            // Same arrival handling as the test-scene branch: a new random point is picked and the
            // pause flag is armed.
            pauseOnNewPatrolPoint = true;
            RandomPointOnNavMesh(transform.position, distanceToNextPatrolPoint, out var ans);
            navMeshAgent.SetDestination(ans);
        }
    }

    /// <summary>
    /// Sends the agent to the target's current position. Patrolling enemies also play the aggro
    /// sound unless any AudioSource within 10 units already has this exact clip assigned, whether
    /// or not it is playing.
    /// </summary>
    public void OnStartAttack()
    {
        navMeshAgent.SetDestination(objectToAttack.transform.position);
        navMeshAgent.Resume();
        if (patrol)
        {
            var playradio = false;
            foreach (var audioSource in FindObjectsOfType<AudioSource>())
                if (audioSource.clip == aggroSound)
                    if ((audioSource.gameObject.transform.position - transform.position).magnitude < 10)
                        playradio = true;

            if (!playradio)
                AudioSP.instance.PlaySound(aggroSound, soundVolume, transform.position);
        }
    }

    // AISP (Artificial Intelligence Single player) On Update Attack
    private void OnUpdateAttack()
    {
        #region RotateTo
        // Unlike the idle code, there is no zero-vector check before LookRotation here.
        Quaternion tarRot = Quaternion.LookRotation(navMeshAgent.steeringTarget - transform.position);
        tarRot.x = 0;
        tarRot.z = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation, tarRot, navMeshAgent.angularSpeed * Time.deltaTime);

        #endregion

        // A destroyed or cleared target returns the enemy to Idle on this frame.
        if (!objectToAttack)
        {
            state = States.Idle;
            return;
        }

        // GameResourcesSP.instance is present only in the full game scene. Without it, the mode
        // checks and vehicle stopping distances are skipped.
        if (GameResourcesSP.instance)
        {
            // The target is dropped when it no longer matches the mode: in Vehicle mode it must be
            // the current vehicle, and in Infantry mode it must be tagged Player.
            if (AmmoDisplaySP.instance.mode == AmmoDisplayModeSP.Vehicle)
                if (AmmoDisplaySP.instance.CurrentVehicle != objectToAttack)
                {
                    objectToAttack = null;
                    state = States.Idle;
                    return;
                }

            if (AmmoDisplaySP.instance.mode == AmmoDisplayModeSP.Infantry)
                if (!objectToAttack.CompareTag("Player"))
                {
                    objectToAttack = null;
                    state = States.Idle;
                    return;
                }

            #region AmmoDisplayVehicle

            // Melee and gun enemies each read their own stop distance from VehicleBehaviourSP or
            // HelicopterBehaviourSP. If the vehicle has neither component, stoppingDistance keeps
            // its previous value.
            if (AmmoDisplaySP.instance.CurrentVehicle != null)
            {
                if (!usesGuns)
                {
                    if (AmmoDisplaySP.instance.CurrentVehicle.GetComponent<VehicleBehaviourSP>())
                        navMeshAgent.stoppingDistance = AmmoDisplaySP.instance.CurrentVehicle
                            .GetComponent<VehicleBehaviourSP>().navMeshStoppingDist;

                    else if (AmmoDisplaySP.instance.CurrentVehicle.GetComponent<HelicopterBehaviourSP>())
                        navMeshAgent.stoppingDistance = AmmoDisplaySP.instance.CurrentVehicle
                            .GetComponent<HelicopterBehaviourSP>().navMeshStoppingDist;
                }
                else
                {
                    if (AmmoDisplaySP.instance.CurrentVehicle.GetComponent<VehicleBehaviourSP>())
                        navMeshAgent.stoppingDistance = AmmoDisplaySP.instance.CurrentVehicle
                            .GetComponent<VehicleBehaviourSP>().gunNavMeshStoppingDist;

                    else if (AmmoDisplaySP.instance.CurrentVehicle.GetComponent<HelicopterBehaviourSP>())
                        navMeshAgent.stoppingDistance = AmmoDisplaySP.instance.CurrentVehicle
                            .GetComponent<HelicopterBehaviourSP>().gunNavMeshStoppingDist;
                }
            }

            #endregion
        }

        // Re-paths every frame while the target and the agent are at different positions, so a
        // moving target is followed.
        if (objectToAttack.transform.position != navMeshAgent.transform.position)
        {
            // Patrolling enemies already roared in OnStartAttack. Enemies that don't patrol roar
            // here instead, the first time the path end is within 10 units.
            if (!patrol)
                if (navMeshAgent.remainingDistance <= 10f && !once)
                {
                    once = true;
                    var playradio = false;
                    foreach (var audioSource in FindObjectsOfType<AudioSource>())
                        if (audioSource.clip == aggroSound)
                            if ((audioSource.gameObject.transform.position - transform.position).magnitude < 10)
                                playradio = true;

                    if (!playradio)
                        AudioSP.instance.PlaySound(aggroSound, soundVolume, transform.position);
                }

            navMeshAgent.SetDestination(objectToAttack.transform.position);
            navMeshAgent.Resume();
        }

        // The test scene measures range by path length alone. The full scene measures vehicles by
        // straight-line distance to their box.
        if (!navMeshAgent.pathPending)
        {
            if (!GameResourcesSP.instance)
            {
                if (navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance)
                {
                    // This branch runs every frame while in range. Repeat DoAttack coroutines exit
                    // at once while isAttacking is true.
                    if (!usesGuns)
                    {
                        navMeshAgent.Stop();
                        StartCoroutine(DoAttack());
                    }
                    else
                    {
                        //ROTATE TOWARDS THE OBJECT
                        transform.LookAt(objectToAttack.transform.position);

                        // Requires a WeaponSyncSP with a firePoint on a child, aimed straight at
                        // the target before the ray is cast.
                        WeaponSyncSP wp = gameObject.transform.GetComponentInChildren<WeaponSyncSP>();
                        wp.firePoint.transform.LookAt(objectToAttack.transform.position);

                        // Ray length is stopping distance, plus half the diagonal of the enemy's
                        // own BoxCollider, plus 1. A stop of 5 and extents of magnitude 1.2 give a
                        // ray of 7.2 units.
                        Physics.Raycast(wp.firePoint.transform.position, wp.firePoint.transform.forward, out var hit2,
                            (float) (navMeshAgent.stoppingDistance + GetComponentInChildren<BoxCollider>().bounds.extents
                                .magnitude + 1.0));
                        // Any hit restores the original stopping distance, but only a hit whose
                        // root is tagged Player starts an attack. A miss drops stoppingDistance to
                        // 1, so the agent keeps closing in until the ray connects.
                        if (hit2.transform)
                        {
                            navMeshAgent.stoppingDistance = orignStopDist;
                            if (hit2.transform.root.gameObject.CompareTag("Player"))
                            {
                                navMeshAgent.Stop();
                                StartCoroutine(DoAttack());
                            }
                        }
                        else
                        {
                            navMeshAgent.stoppingDistance = 1;
                        }
                    }
                }
                else
                {
                    // Out of range, the agent resumes and picks a speed as described for
                    // distanceToWalk.
                    navMeshAgent.Resume();
                    if (navMeshAgent.remainingDistance > distanceToWalk && run)
                    {
                        CrossFade("Run");
                        navMeshAgent.speed = runSpeed;
                    }
                    else
                    {
                        CrossFade("Walk");
                        navMeshAgent.speed = defaultSpeed;
                    }
                }
            }
            else
            {
                // Infantry targets use path distance. Vehicles use straight-line distance to the
                // closest point on the vehicle's child BoxCollider, so a large vehicle counts as
                // reached at its surface. With a stop of 3 and a surface 2.5 away, the enemy
                // attacks.
                if ((AmmoDisplaySP.instance.mode == AmmoDisplayModeSP.Infantry &&
                     navMeshAgent.remainingDistance >= navMeshAgent.stoppingDistance) ||
                    (AmmoDisplaySP.instance.mode == AmmoDisplayModeSP.Vehicle &&
                     Vector3.Distance(transform.position,
                         AmmoDisplaySP.instance.CurrentVehicle.GetComponentInChildren<BoxCollider>()
                             .ClosestPointOnBounds(transform.position)) >= navMeshAgent.stoppingDistance))
                {
                    navMeshAgent.Resume();
                    if (navMeshAgent.remainingDistance > distanceToWalk && run)
                    {
                        CrossFade("Run");
                        navMeshAgent.speed = runSpeed;
                    }
                    else
                    {
                        CrossFade("Walk");
                        navMeshAgent.speed = defaultSpeed;
                    }
                }
                else if (!usesGuns)
                {
                    // Melee in range: the agent stops and a strike starts, guarded by isAttacking.
                    navMeshAgent.Stop();
                    StartCoroutine(DoAttack());
                }
                else
                {
                    transform.LookAt(objectToAttack.transform.position);
                    WeaponSyncSP wp = gameObject.transform.GetComponentInChildren<WeaponSyncSP>();
                    wp.firePoint.transform.LookAt(objectToAttack.transform.position);

                    Physics.Raycast(wp.firePoint.transform.position, wp.firePoint.transform.forward, out var hit2,
                        (float) (navMeshAgent.stoppingDistance + GetComponentInChildren<BoxCollider>().bounds.extents
                            .magnitude + 1.0));
                    if (hit2.transform)
                    {
                        navMeshAgent.stoppingDistance = orignStopDist;
                        // In the full scene, a hit on the root of the targeted vehicle also
                        // counts, besides Player-tagged roots.
                        if (hit2.transform.root.gameObject.CompareTag("Player") ||
                            (AmmoDisplaySP.instance.CurrentVehicle == objectToAttack &&
                             hit2.transform.root == AmmoDisplaySP.instance.CurrentVehicle.transform))
                        {
                            navMeshAgent.Stop();
                            StartCoroutine(DoAttack());
                        }
                    }
                    else
                    {
                        navMeshAgent.stoppingDistance = 1;
                    }
                }
            }
        }
    }

    /**
	 * Plays a randomly selected attack clip and deals damage if the target is still in range
	 **/
    private IEnumerator DoAttack()
    {
        if (!objectToAttack)
            yield break;


        if (!isAttacking)
        {
            isAttacking = true;
            // Clearing the clip makes the CrossFade("Attack") below pick a fresh clip and set
            // secondsToDoAttack. That must happen before ToggleAttack, Escape and the wait below
            // read those values.
            attackClip = null;

            // Gun attacks hand the whole cycle to Fire, which clears isAttacking after reloading.
            if (usesGuns)
            {
                CrossFade("Attack");
                StartCoroutine(Fire());
            }
            else
            {
                CrossFade("Attack");
                // ToggleAttack ends the cycle after the clip plays. Escape breaks it off early if
                // the target leaves range during the wait.
                StartCoroutine(ToggleAttack());
                StartCoroutine(Escape());
                // With secondsToDoAttack at 0.6, the hit is judged 0.6 s after the swing starts.
                yield return new WaitForSeconds(secondsToDoAttack);

                if (navMeshAgent.isOnNavMesh)
                {
                    if (AmmoDisplaySP.instance)
                    {
                        // A hit on a target on foot lands only if the enemy is still in Attack, is
                        // still attacking, and is within stopping distance by both path and
                        // straight line.
                        if (state == States.Attack &&
                            AmmoDisplaySP.instance.CurrentVehicle == null &&
                            navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance &&
                            isAttacking)
                        {
                            AudioSP.instance.PlaySound(attackSound, soundVolume, this.transform.position);
                            if (objectToAttack && Vector3.Distance(this.transform.position, objectToAttack.transform.position) <
                                navMeshAgent.stoppingDistance)
                            {
                                // The target must carry a SinglePlayerDamageSP component.
                                objectToAttack.GetComponent<SinglePlayerDamageSP>().DoDamage(damage);
                            }
                        }
                        else if (state == States.Attack &&
                                 AmmoDisplaySP.instance.CurrentVehicle != null &&
                                 Vector3.Distance(this.transform.position,
                                     AmmoDisplaySP.instance.CurrentVehicle.GetComponentInChildren<BoxCollider>()
                                         .ClosestPointOnBounds(this.transform.position)) <= navMeshAgent.stoppingDistance &&
                                 isAttacking)
                        {
                            // Against a vehicle, range is measured to the vehicle's BoxCollider
                            // surface. The damage goes to objectToAttack's SinglePlayerDamageSP.
                            AudioSP.instance.PlaySound(attackSound, soundVolume, this.transform.position);
                            if (objectToAttack &&
                                Vector3.Distance(this.transform.position,
                                    AmmoDisplaySP.instance.CurrentVehicle.GetComponentInChildren<BoxCollider>()
                                        .ClosestPointOnBounds(this.transform.position)) <= navMeshAgent.stoppingDistance)
                            {
                                objectToAttack.GetComponent<SinglePlayerDamageSP>().DoDamage(damage);
                            }
                        }
                        else
                        {
                            // Clearing the flag lets the next OnUpdateAttack start a new swing
                            // right away.
                            isAttacking = false;
                        }
                    }
                    else
                    {
                        // Without AmmoDisplaySP the swing deals no damage and only resets the
                        // flag.
                        isAttacking = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fires a burst, plays the reload clip, then waits. Three shots, a 2 s reload clip at speed 1
    /// and the fixed 2 s give about 4.3 s between bursts.
    /// </summary>
    private IEnumerator Fire()
    {
        WeaponSyncSP ws = gameObject.transform.GetComponentInChildren<WeaponSyncSP>();
        for (int i = 0; i < bulletsPerSpree; i++)
        {
            ws.Fire(true);
            yield return new WaitForSeconds(0.1f);
        }

        CrossFade("Reload");
        // Dividing by the clip's speed gives its real play time. At speed 2 a 2 s clip takes 1 s.
        yield return new WaitForSeconds(GetClip("Reload").animationClip.length / GetClip("Reload").speed);
        yield return new WaitForSeconds(2);
        isAttacking = false;
    }


    /// <summary>
    /// Checks range 30 times across secondsToDoAttack, every 0.02 s when that is 0.6. It clears
    /// isAttacking when the state leaves Attack, AmmoDisplaySP or the target is gone, or neither
    /// the on-foot nor the vehicle range test passes. At 0 seconds the loop never runs.
    /// </summary>
    private IEnumerator Escape()
    {
        float secs = secondsToDoAttack;
        for (float i = 0; i < secs; i += secs / 30)
        {
            yield return new WaitForSeconds(secs / 30);

            if (navMeshAgent.isOnNavMesh)
            {
                if (state == States.Attack &&
                    AmmoDisplaySP.instance &&
                    objectToAttack)
                {
                    if (AmmoDisplaySP.instance.CurrentVehicle == null && navMeshAgent.remainingDistance < navMeshAgent.stoppingDistance)
                    {
                    }
                    else
                    {
                        if (AmmoDisplaySP.instance && AmmoDisplaySP.instance.CurrentVehicle && navMeshAgent &&
                            AmmoDisplaySP.instance.CurrentVehicle.GetComponentInChildren<BoxCollider>() &&
                            Vector3.Distance(this.transform.position,
                                AmmoDisplaySP.instance.CurrentVehicle.GetComponentInChildren<BoxCollider>()
                                    .ClosestPointOnBounds(this.transform.position)) <=
                            navMeshAgent.stoppingDistance)
                        {
                        }
                        else
                        {
                            isAttacking = false;
                        }
                    }
                }
                else
                {
                    isAttacking = false;
                }
            }
        }
    }

    /// <summary>
    /// Waits the attack clip's raw length plus 0.1 s. If that is shorter than secondsToDoAttack,
    /// DoAttack's later check sees isAttacking false and deals no damage.
    /// </summary>
    private IEnumerator ToggleAttack()
    {
        yield return new WaitForSeconds(GetClip("Attack").animationClip.length + 0.1f);
        isAttacking = false;
    }

    public static void RandomPointOnNavMesh(Vector3 center, float range, out Vector3 result)
    {
        // onUnitSphere gives a random direction that can point up or down, so the test point lies
        // exactly range units from center. With range 10 it is 10 units away before it is snapped
        // to the NavMesh.
        var randomPoint = center + UnityEngine.Random.onUnitSphere.normalized * range;
        var navHit = new NavMeshHit();
        // When no NavMesh lies within 1 unit, the point stays at the center, so the caller picks
        // again on its next update.
        if (NavMesh.SamplePosition(randomPoint, out navHit, 1.0f, NavMesh.AllAreas))
            result = navHit.position;
        else
            result = center;
    }

    #region Anim
    /// <summary>
    /// Attack, Walk and Idle come from their own arrays. Any other id, such as Run, Reload or
    /// React, is found by name in clips. An unknown id is logged and then throws
    /// IndexOutOfRangeException.
    /// </summary>
    private ClipSP GetClip(string id)
    {
        if (id == "Attack")
        {
            // One clip is drawn per attack (DoAttack clears it), so the damage delay, the clip
            // played and its speed all come from that clip.
            if (attackClip == null)
            {
                attackClip = attackClips[UnityEngine.Random.Range(0, attackClips.Length)];
                secondsToDoAttack = attackClip.secondsToDoAttack;
            }
            return attackClip;
        }

        if (id == "Walk")
        {
            if (walkClip == null)
            {
                walkClip = walkClips[UnityEngine.Random.Range(0, walkClips.Length)];
                defaultSpeed = walkClip.walkSpeed;
                return walkClip;
            }

            return walkClip;
        }

        // Unlike Walk and Attack, Idle draws a new random clip on every call.
        if (id == "Idle") return idleClips[UnityEngine.Random.Range(0, idleClips.Length)];

        foreach (var clip in clips)
            if (clip.name == id)
                return clip;
        Debug.Log(id);
        throw new IndexOutOfRangeException();
    }

    /// <summary>
    /// Sets wrap mode and speed on the AnimationState named after the clip, so that clip must
    /// already belong to the Animation component. Repeat calls for the same clip keep fading toward
    /// it.
    /// </summary>
    private void CrossFade(string clipName)
    {
        //Animation
        ClipSP clip = GetClip(clipName);
        animation[clip.animationClip.name].wrapMode = clip.wrapMode;
        animation[clip.animationClip.name].speed = clip.speed;
        animation.CrossFade(clip.animationClip.name);
    }
    #endregion

    #region Combat/Event

    /// <summary>
    /// Targeting happens before the health check. An enemy with no target takes the root object of
    /// AmmoDisplaySP.instance as its target and switches to Attack.
    /// </summary>
    public void ApplyDamage(int dmg)
    {
        if(!objectToAttack)
        {
            state = States.Attack;
            objectToAttack = AmmoDisplaySP.instance.transform.root.gameObject;
            OnStartAttack();
            navMeshAgent.stoppingDistance = orignStopDist;
        }

        // Damage after death is ignored, so each kill is counted only once.
        if (health <= 0) return;

        // spd exists only after Update has found the player.
        if (spd) spd.fadeValue = 1;

        // With health 100 and dmg 130, health becomes -30 and the death branch runs.
        health -= dmg;

        if (health <= 0)
        {
            DalvoMex.Utilities.Unity.Singleton.SingletonSP<AiSpawnerSP>.Instance.kills++;
            StartCoroutine(Die());

            // Seconds since DateTime.MinValue act as a clock. More than 40 s since the last kill
            // resets the streak to 1 and plays KillSpreeClips[0].
            if (DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds - SinglePlayerGameManagerSP.Instance.timeLastKill > 40)
            {
                SinglePlayerGameManagerSP.Instance.killstreak = 1;

                // The text is switched off and on. The DisableAfterXSecondsSP component then has
                // its coroutines stopped and its OnEnable called by hand.
                SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(false);
                AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[0], 1f, Vector3.zero);
                SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                    GameResourcesSP.instance.KillSpreeClips[0].name;
                SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.GetComponent<DisableAfterXSecondsSP>()
                    .StopAllCoroutines();
                SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.GetComponent<DisableAfterXSecondsSP>()
                    .OnEnable();
            }
            else
            {
                SinglePlayerGameManagerSP.Instance.killstreak++;

                // A streak of n from 2 to 10 plays KillSpreeClips[n-1] and shows that clip's name,
                // so at least 10 clips are needed. Above 10 the text is left as it was.
                switch (SinglePlayerGameManagerSP.Instance.killstreak)
                {
                    case 2:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[1], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[1].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 3:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[2], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[2].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 4:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[3], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[3].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 5:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[4], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[4].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 6:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[5], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[5].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 7:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[6], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[6].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 8:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[7], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[7].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 9:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[8], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[8].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                    case 10:
                        AudioSP.instance.PlaySound(GameResourcesSP.instance.KillSpreeClips[9], 1f, Vector3.zero);
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.text =
                            GameResourcesSP.instance.KillSpreeClips[9].name;
                        SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(true);
                        break;
                }

                SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.GetComponent<DisableAfterXSecondsSP>()
                    .StopAllCoroutines();
                SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.GetComponent<DisableAfterXSecondsSP>()
                    .OnEnable();
            }

            // Streaks above 40 hide the text.
            if (SinglePlayerGameManagerSP.Instance.killstreak > 40)
                SinglePlayerGameManagerSP.Instance.killingSpreeText.gameObject.SetActive(false);

            // Saves the time of this kill for the 40-second test on the next one.
            SinglePlayerGameManagerSP.Instance.timeLastKill = DateTime.Now.Subtract(DateTime.MinValue).TotalSeconds;

            // enemyType "Zombies" increments the zombie count and any other value increments the
            // soldier count. Each count is written to PlayerPrefs at once.
            if (ConnectMenuSP.instance.enemyType == "Zombies")
            {
                AuthenticationSP.instance.MyAccount.KillZombieSp++;
                PlayerPrefs.SetInt("KillZombie", AuthenticationSP.instance.MyAccount.KillZombieSp);
            }
            else
            {
                AuthenticationSP.instance.MyAccount.KillSoldierSp++;
                PlayerPrefs.SetInt("KillSoldier", AuthenticationSP.instance.MyAccount.KillSoldierSp);
            }
        }
    }

    #endregion

    #region Affecting

    /// <summary>
    /// nul is used only by React to pause both update handlers.
    /// </summary>
    public enum States
    {
        Idle,
        Attack,
        nul
    }

    public void React()
    {
        // health is an int, so 0.1f > health means health is 0 or below.
        if (0.1f > health || reactedOnce) return;
        prevStat = state;
        // Update's switch skips nul, so nothing moves or attacks until WaitForReact restores the
        // saved state.
        state = States.nul;
        animation.Stop();
        navMeshAgent.Stop();
        CrossFade("React");
        if (player)
            transform.LookAt(player.transform);
        AudioSP.instance.PlaySound(hitReactSound, soundVolume, transform.position);
        reactedOnce = true;
        StartCoroutine(WaitForReact());
    }

    private IEnumerator WaitForReact()
    {
        // Waits the React clip's length divided by its speed. A 1.2 s clip at speed 1.5 waits 0.8
        // s.
        yield return new WaitForSeconds(GetClip("React").animationClip.length / GetClip("React").speed);
        state = prevStat;
        navMeshAgent.Resume();
    }

    #endregion

    #region effects

    /// <summary>
    /// Set on arrival at a patrol point. OnUpdateIdle then starts the idle pause and clears it.
    /// </summary>
    private bool pauseOnNewPatrolPoint;
    private bool once2;

    /// <summary>
    /// Reads the texture index before destroying the enemy. Destroy takes effect later in the
    /// frame, so the transform can still be read to place the ragdoll.
    /// </summary>
    private IEnumerator Die()
    {
        var i = 0;

        if (GetComponent<randomTextureSP>())
            i = gameObject.GetComponent<randomTextureSP>().activeTexture;

        yield return new WaitForEndOfFrame();
        Destroy(gameObject);
        var go = Instantiate(ragdoll, transform.position, transform.rotation);

        // The ragdoll prefab must also carry randomTextureSP. The enemy's activeTexture index is
        // passed to applyNewTexture on it.
        if (GetComponent<randomTextureSP>())
            go.GetComponent<randomTextureSP>().applyNewTexture(i);
    }
    #endregion
}
