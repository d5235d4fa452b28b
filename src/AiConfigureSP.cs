/*
 * Inspector-facing enemy configuration: on Awake it attaches a new AISP component to the same
 * GameObject and copies these settings onto it, choosing whether it patrols from the current game
 * mode. AddComponent runs AISP's own Awake immediately on an active object, before any of these
 * values are copied, so only AISP's later callbacks see them. The fields set here are AISP's only
 * source for these values, so a setting added here must also be copied below to take effect.
 */
using System.Collections.Generic;
using UnityEngine;

public class AiConfigureSP : MonoBehaviour
{
    public bool attackInTestScene;
    public bool usesGuns;
    public bool isBoss;
    public int health=100;
    public GameObject ragdoll;
    public int damage;
    public int killMoneyReward = 100;
    public int killXpReward = 30;
    public int killHeadshotMoneyReward = 130;
    public int killHeadshotXpReward = 100;
    public bool run;
    public float defaultSpeed = 4f;
    public float runSpeed = 5f;
    public AudioClip hitReactSound;
    public AudioClip[] attackSounds;
    public AudioClip[] aggroSounds;
    public float distanceToWalk = 20f;
    public int distanceToNextPatrolPoint = 60;
    public float soundVolume = 0.4f;
    public float aggroSoundDistance = 30f;
    public GameObject objectToAttack;
    public List<GameObject> floaters = new List<GameObject>();
    
    public ClipSP[] clips;
    public ClipSP[] idleClips;
    public WalkClipSP[] walkClips;
    public AttackClipSP[] attackClips;

    public int bulletsPerSpree = 3;
    public float idleTime=3f;

    public void Awake()
    {
        AISP newAI = gameObject.AddComponent<AISP>();

        // Patrol is on when no ConnectMenuSP instance exists or the mode is one of the two named
        // single-player modes; any other mode turns it off.
        if(ConnectMenuSP.instance == null || ConnectMenuSP.instance.gameMode == "SpFind Object" || ConnectMenuSP.instance.gameMode == "SpKill a number of zombies")
        {
            newAI.patrol = true;
        }
        else
        {
            newAI.patrol = false;
        }

        newAI.usesGuns = usesGuns;
        newAI.health = health;
        newAI.isBoss = isBoss;
        newAI.ragdoll = ragdoll;
        newAI.damage = damage;
        newAI.KillReward = killMoneyReward;
        newAI.HeadshotReward = killHeadshotMoneyReward;
        newAI.run = run;
        newAI.runSpeed = runSpeed;
        newAI.distanceToWalk = distanceToWalk;
        newAI.distanceToNextPatrolPoint = distanceToNextPatrolPoint;
        newAI.soundVolume = soundVolume;
        newAI.AggroRadius = aggroSoundDistance;
        newAI.hitReactSound = hitReactSound;
        newAI.attackSounds = attackSounds;
        newAI.aggroSounds = aggroSounds;
        newAI.objectToAttack = objectToAttack;

        // Arrays and the floaters list are assigned by reference, so AISP shares these collections
        // with this component rather than holding copies.
        newAI.clips = clips;
        newAI.walkClips = walkClips;
        newAI.attackClips = attackClips;
        newAI.floaters = floaters;
        newAI.bulletsPerSpree = bulletsPerSpree;
        newAI.idleTime = idleTime;
        newAI.idleClips = idleClips;
        newAI.attackInTestScene = attackInTestScene;

    }
}
