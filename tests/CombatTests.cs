/*
 * Drives a scripted match through Session commands (click, key, hold, axis, wait, show) and checks
 * the results in component fields and in the text that Show returns. Quiet starts every case the
 * same way: a guest login, a 30-second time mode with no spawns, then the SpEmpire level. Enemy
 * places a zombie or soldier at a chosen distance along the z axis, which is the axis W moves the
 * player along. Held reads the weapon at the manager's current index, so it follows every switch a
 * test makes. Each case owns its session and disposes it at the end of its using block.
 */
using System;
using System.Linq;
using PlayerHost;
using UnityEngine;
using Xunit;

public class CombatTests
{
    /// <summary>A time match with no spawns, so the test places the enemies.</summary>
    static Session Quiet()
    {
        var s = new Session();
        s.Run("click PlayAsGuest");
        // These settings are made between the guest click and the level load, so the match that
        // the load starts uses them.
        ConnectMenuSP.instance.gameMode = "SpTime";
        ConnectMenuSP.instance.MatchTime = 30;
        ConnectMenuSP.instance.maxAi = 0;
        // Pressing O after the load leaves auto fire off, which is the first thing
        // AutoFireTogglesAndShootsAnEnemyInSight reads.
        s.Run("load SpEmpire", "key O");
        return s;
    }

    static AISP Enemy(float z, GameObject prefab = null)
    {
        // The enemy is placed at x 0 and ground height with no rotation, and the zombie prefab is
        // used when no other prefab is given.
        return UnityEngine.Object.Instantiate(prefab ?? Prefabs.Zombie, new Vector3(0, 0, z), Quaternion.identity).GetComponent<AISP>();
    }

    static GameObject Player() { return GameObject.FindGameObjectWithTag("Player"); }

    static WeaponScript Held() { return WeaponManager.i.allWeapons[WeaponManager.i.index]; }

    [Fact]
    public void ThePlayerMovesRunsAndLooks()
    {
        using (var s = Quiet())
        {
            // A one-second walk should cover 5 to 7 units. The shift-run that follows, with the
            // Vertical axis held, should add 9 to 11.
            s.Run("hold W 1");
            float walked = Player().transform.position.z;
            Assert.InRange(walked, 5, 7);
            s.Run("axis Vertical 1", "hold LeftShift 1", "axis Vertical 0");
            Assert.InRange(Player().transform.position.z - walked, 9, 11);
            // Holding Mouse X at 1 for one second should turn the player by about 90 degrees.
            s.Run("axis \"Mouse X\" 1", "wait 1", "axis \"Mouse X\" 0");
            Assert.InRange(Player().transform.eulerAngles.y, 85, 95);
            // Aiming with Mouse1 halves the M4's starting sensitivity at once, and after a further
            // second the camera has zoomed to a field of view of about 45.
            s.Run("key 3", "wait 1", "key Mouse1");
            Assert.True(Held().aimed);
            Assert.Equal(Held().startSens / 2, RoomMultiplayerMenuSP.sens);
            s.Run("wait 1");
            Assert.InRange(Camera.main.fieldOfView, 45, 46);
        }
    }

    [Fact]
    public void TheMachineGunFiresReloadsAndShowsItsAmmo()
    {
        using (var s = Quiet())
        {
            // Key 3 selects the M4, which starts with 30 rounds loaded and 90 spare. The line
            // after the M4's icon shows that its slot is selected.
            Assert.Contains("ammoText: 30 | 90", s.Run("key 3", "wait 1", "show"));
            Assert.Contains("Selection: Selected", s.Show().Split("M4Icon")[1].Split('\n')[1]);
            s.Run("hold Mouse0 1", "wait 0.1");
            WeaponScript m4 = Held();
            // One second of fire spends about 8 to 12 rounds.
            Assert.InRange(m4.machineGun.bulletsLeft, 18, 22);
            Assert.Contains("ammoText: " + m4.machineGun.bulletsLeft + " | 90", s.Show());
            int left = m4.machineGun.bulletsLeft;
            s.Run("key R", "wait 2");
            Assert.Equal(30, m4.machineGun.bulletsLeft);
            // A reload moves only the missing rounds from the spare ones. For example, with 20
            // loaded the reload refills 10, and the spare count drops from 90 to 80.
            Assert.Equal(90 - (30 - left), m4.machineGun.clips);
            // Four seconds of fire empties the magazine, yet it is full again after the wait, so
            // an empty magazine reloads without pressing R.
            s.Run("hold Mouse0 4", "wait 3");
            Assert.Equal(30, m4.machineGun.bulletsLeft);

            m4.machineGun.clips = 5;
            m4.machineGun.bulletsLeft = 12;
            // With only 5 spare rounds and 12 loaded, the reload can add just those 5, giving 17
            // loaded and 0 spare.
            s.Run("key R", "wait 2");
            Assert.Equal(17, m4.machineGun.bulletsLeft);
            Assert.Equal(0, m4.machineGun.clips);
        }
    }

    [Fact]
    public void TheShotgunTheGrenadeAndTheKnifeHurtEnemies()
    {
        using (var s = Quiet())
        {
            AISP near = Enemy(5);
            // Key 4 is the shotgun, and one shot leaves 7 shells. A health of at most 70 means at
            // least two pellets of 15 damage hit the enemy 5 units away.
            s.Run("key 4", "wait 1", "key Mouse0", "wait 0.1");
            Assert.Equal(7, Held().ShotGun.bulletsLeft);
            Assert.InRange(near.health, -100, 100 - 2 * 15);
            UnityEngine.Object.Destroy(near.gameObject);

            AISP far = Enemy(8);
            // A short press of 0.05 seconds fires one grenade, and the count drops from 3 to 2.
            // The blast may destroy the enemy, and a destroyed Unity object tests false, so either
            // outcome passes.
            s.Run("key 5", "wait 1", "hold Mouse0 0.05", "wait 1");
            Assert.Equal(2, Held().grenadeLauncher.ammoCount);
            Assert.True(!far || far.health < 100);
            Assert.Contains("ammoText: 2", s.Show());
            if (far) UnityEngine.Object.Destroy(far.gameObject);

            AISP close = Enemy(2);
            // Key 1 is the knife, which shows infinite ammo and takes 50 health from an enemy 2
            // units away.
            s.Run("key 1", "wait 1", "key Mouse0", "wait 0.5");
            Assert.Contains("ammoText: ∞", s.Show());
            Assert.Equal(50, close.health);
        }
    }

    [Fact]
    public void ShotgunWithoutSpareShellsDoesNotStartAReload()
    {
        using (var s = Quiet())
        {
            s.Run("key 4", "wait 1");
            WeaponScript shotgun = Held();
            // With no spare shells the R press is ignored: no reload starts and the 3 loaded
            // shells stay.
            shotgun.ShotGun.clips = 0;
            shotgun.ShotGun.bulletsLeft = 3;
            s.Run("key R", "wait 3");
            Assert.False(shotgun.isReload);
            Assert.Equal(3, shotgun.ShotGun.bulletsLeft);
        }
    }

    [Fact]
    public void AutoFireTogglesAndShootsAnEnemyInSight()
    {
        using (var s = Quiet())
        {
            Assert.Contains("GUI: Auto fire off", s.Show());
            // The auto fire message is gone 1.5 seconds after it appears.
            Assert.DoesNotContain("GUI: Auto fire", s.Run("wait 1.5", "show"));
            AISP enemy = Enemy(10);
            s.Run("key 3", "wait 1");
            Assert.Equal(100, enemy.health);
            // Turning auto fire on with an enemy 10 units ahead should wound or kill it within a
            // second, with no fire button pressed.
            Assert.Contains("GUI: Auto fire on", s.Run("key O", "show"));
            s.Run("wait 1");
            Assert.True(!enemy || enemy.health < 100);
        }
    }

    [Fact]
    public void WeaponsSwitchByKeysScrollAndTheGrid()
    {
        using (var s = Quiet())
        {
            s.Run("key 3", "wait 1");
            Assert.Equal("M4", Held().weaponName);
            // Scrolling up moves to the next weapon (M4 to Shotgun) and N moves to the previous
            // one. Both wrap around: N from the knife gives the grenade launcher, and scrolling
            // from it gives the knife.
            s.Run("axis \"Mouse ScrollWheel\" 1", "axis \"Mouse ScrollWheel\" 0", "wait 1");
            Assert.Equal("Shotgun", Held().weaponName);
            s.Run("hold N 0.02", "wait 1");
            Assert.Equal("M4", Held().weaponName);
            s.Run("key 1", "wait 1", "hold N 0.02", "wait 1");
            Assert.Equal("GrenadeLauncher", Held().weaponName);
            s.Run("axis \"Mouse ScrollWheel\" 1", "axis \"Mouse ScrollWheel\" 0", "wait 1");
            Assert.Equal("Knife", Held().weaponName);
            // The first slot in the grid is the knife's, so clicking it leaves the knife held and
            // marks its icon as selected.
            s.Run("click weaponsAvailableGrid/WeaponSlot(Clone)", "wait 1");
            Assert.Equal("Knife", Held().weaponName);
            Assert.Contains("Selection: Selected", s.Show().Split("KnifeIcon")[1].Split('\n')[1]);
        }
    }

    [Fact]
    public void ASlotTheRoomDoesNotListShowsTheMessageAndTheTenthNeedsThePortal()
    {
        using (var s = Quiet())
        {
            // Key 6 with no sixth weapon only shows the disabled message and throws nothing. Key 2
            // then gives the pistol.
            string shown = s.Run("key 6", "show", "wait 1", "key 2", "wait 1");
            Assert.Contains("GUI: This Weapon Is Disabled In This Room !!!", shown);
            Assert.DoesNotContain("Exception", shown);
            Assert.Equal("Pistol", Held().weaponName);
            s.Run("key 1", "wait 1");
            // Once the room lists only WEP01, WEP03 and WEP10, key 2 shows the message and the
            // knife stays in hand.
            RoomMultiplayerMenuSP.instance.allowedWeapons = "[WEP01][WEP03][WEP10]";
            Assert.Contains("GUI: This Weapon Is Disabled In This Room !!!", s.Run("key 2", "show"));
            Assert.Equal("Knife", Held().weaponName);
            WeaponManager.i.HoldLoadout(GameResourcesSP.instance.GameWeapons.Take(10).ToList());
            // Even with ten weapons held, key 0 leaves the held index at 0.
            s.Run("wait 1", "key 0", "wait 1");
            Assert.Equal(0, WeaponManager.i.index);
        }
    }

    [Fact]
    public void EnemiesChaseHitAndDieIntoTheirRagdoll()
    {
        using (var s = Quiet())
        {
            AISP zombie = Enemy(10);
            SinglePlayerDamageSP health = Player().GetComponent<SinglePlayerDamageSP>();
            AttackClipSP played = null;
            float started = 0, until = Time.time + 20;
            // The loop polls in 10 ms steps until the player first loses health, giving up after
            // 20 seconds. It notes the moment the zombie starts playing one of its attack clips.
            // That clip's secondsToDoAttack must then match the delay before the hit to within 50
            // ms.
            while (health.health == 100 && Time.time < until)
            {
                s.Run("wait 0.01");
                if (played == null && (played = zombie.attackClips.FirstOrDefault(c => c.animationClip.name == zombie.animation.playing)) != null)
                    started = Time.time;
            }
            Assert.InRange(Time.time - started - played.secondsToDoAttack, -0.05f, 0.05f);
            Assert.Equal(AISP.States.Attack, zombie.state);
            // One zombie hit takes 20 health and starts a 10-second regeneration countdown.
            Assert.Contains("hpText: 80", s.Show());
            Assert.Contains("healthRegenCountdown: 10", s.Show());

            int texture = zombie.GetComponent<randomTextureSP>().activeTexture;
            zombie.React();
            // A 60-damage hit after React leaves the zombie alive, with its state set to nul. The
            // second hit kills it, and within 0.1 seconds it is replaced by a single ragdoll that
            // keeps the same texture index. The zombie kill is also counted in PlayerPrefs.
            zombie.ApplyDamage(60);
            Assert.Equal(AISP.States.nul, zombie.state);
            zombie.React();
            zombie.ApplyDamage(60);
            s.Run("wait 0.1");
            Assert.False(zombie);
            randomTextureSP ragdoll = UnityEngine.Object.FindObjectsOfType<randomTextureSP>().Single();
            Assert.Equal("ZombieRagdoll(Clone)", ragdoll.name);
            Assert.Equal(texture, ragdoll.activeTexture);
            Assert.Equal(1, PlayerPrefs.GetInt("KillZombie"));
        }
    }

    [Fact]
    public void SoldiersFireAtThePlayerAndPatrolInTheHuntingModes()
    {
        using (var s = Quiet())
        {
            Enemy(15, Prefabs.Soldier);
            SinglePlayerDamageSP health = Player().GetComponent<SinglePlayerDamageSP>();
            Play.Until(s, () => health.health < 100, 10);
            // Soldier damage lands in steps of 5.
            Assert.Equal(0, health.health % 5);
        }
        using (var s = new Session())
        {
            s.Run("click PlayAsGuest");
            ConnectMenuSP.instance.gameMode = "SpFind Object";
            ConnectMenuSP.instance.maxAi = 0;
            s.Run("load SpEmpire");
            AISP patrolling = Enemy(80);
            // In the SpFind Object mode a spawned enemy patrols and has a steering target within 2
            // seconds. The mode is read when the enemy spawns, so switching to SpTime afterwards
            // makes only later spawns stop patrolling.
            Assert.True(patrolling.patrol);
            s.Run("wait 2");
            Assert.NotEqual(Vector3.zero, patrolling.GetComponent<UnityEngine.AI.NavMeshAgent>().steeringTarget);
            ConnectMenuSP.instance.gameMode = "SpTime";
            Assert.False(Enemy(80).patrol);
        }
    }

    [Fact]
    public void AKillPaysItsRewardAndAHeadshotMore()
    {
        using (var s = Quiet())
        {
            AISP body = Enemy(6);
            // One second of M4 fire kills an enemy 6 units away. The reward of 100 raises the
            // upgrade points from 1000 to 1100, and the first kill shows FIRST BLOOD, which is
            // gone 3.5 seconds later.
            s.Run("key 3", "wait 1", "hold Mouse0 1", "wait 0.1");
            Assert.False(body);
            string shown = s.Show();
            Assert.Contains("expForKillText: +$100", shown);
            Assert.Contains("upgradePointsText: $ 1100", shown);
            Assert.Contains("killingSpreeText: FIRST BLOOD", shown);
            Assert.DoesNotContain("killingSpree", s.Run("wait 3.5", "show"));

            AISP head = Enemy(6);
            // The headshot flag raises the reward for the same kill from 100 to 130, and a second
            // kill in the streak shows DOUBLE KILL.
            Bullet.Hit(head, 200, true);
            Assert.Contains("expForKillText: +$130<color=red> HEADSHOT !!!</color>", s.Run("wait 0.1", "show"));
            Assert.Contains("killingSpreeText: DOUBLE KILL", s.Show());
        }
    }

    [Fact]
    public void TheStreakStartsAgainAfterFortySeconds()
    {
        using (var s = Quiet())
        {
            Enemy(30).ApplyDamage(200);
            Enemy(30).ApplyDamage(200);
            Assert.Equal(2, SinglePlayerGameManagerSP.Instance.killstreak);
            // Moving the last kill time 41 seconds into the past makes the next kill start the
            // streak again at 1.
            SinglePlayerGameManagerSP.Instance.timeLastKill -= 41;
            Enemy(30).ApplyDamage(200);
            Assert.Equal(1, SinglePlayerGameManagerSP.Instance.killstreak);
            Assert.Contains("killingSpreeText: FIRST BLOOD", s.Run("show"));
        }
    }

    [Fact]
    public void HealthComesBackTenSecondsAfterTheLastHit()
    {
        using (var s = Quiet())
        {
            SinglePlayerDamageSP health = Player().GetComponent<SinglePlayerDamageSP>();
            health.DoDamage(30);
            s.Run("wait 4");
            // The second hit, 4 seconds after the first, resets the countdown to 10. Health then
            // stays at 60 for 7 seconds, with 3 or 4 seconds left on the countdown. After 3.5 more
            // seconds it is back to full and the countdown is hidden.
            health.DoDamage(10);
            Assert.Contains("healthRegenCountdown: 10\n", s.Show());
            Assert.Contains("hpText: 60", s.Run("wait 7", "show"));
            Assert.Matches("healthRegenCountdown: [34]\n", s.Show());
            Assert.Contains("hpText: 100", s.Run("wait 3.5", "show"));
            Assert.DoesNotContain("healthRegenCountdown", s.Show());
        }
    }

    [Fact]
    public void APlayerKilledLosesTheMatchAndIsOutOfPlay()
    {
        using (var s = Quiet())
        {
            GameObject player = Player();
            SinglePlayerDamageSP health = player.GetComponent<SinglePlayerDamageSP>();
            AISP zombie = Enemy(2);
            // A zombie 2 units away should kill the player within 30 seconds. The lost match is
            // saved to PlayerPrefs and the lose icon is shown.
            Play.Until(s, () => health.health == 0, 30);
            string lost = s.Run("wait 0.1", "show");
            Assert.True(SinglePlayerGameManagerSP.Instance.gameOver);
            Assert.False(SinglePlayerGameManagerSP.Instance.wonGame);
            Assert.Equal(1, PlayerPrefs.GetInt("GamesLost"));
            Assert.Contains("hpText: 0", lost);
            Assert.Contains("looseIcon: Lose", lost);
            Assert.DoesNotContain("winIon", lost);
            Vector3 position = player.transform.position;
            int zombieHealth = zombie.health;
            int index = WeaponManager.i.index;
            // After death, moving, firing and switching weapons change nothing. The upgrade points
            // stay at 1000 and no kill is recorded.
            string shown = s.Run("hold W 1", "hold Mouse0 2", "key 3", "wait 1", "show");
            Assert.Equal(position, player.transform.position);
            Assert.Equal(zombieHealth, zombie.health);
            Assert.Equal(index, WeaponManager.i.index);
            Assert.Contains("upgradePointsText: $ 1000", shown);
            Assert.Equal(0, PlayerPrefs.GetInt("KillZombie"));
        }
    }

    [Fact]
    public void WeaponsArePickedUpAndHeldOnesRefilled()
    {
        using (var s = Quiet())
        {
            // A 0.4-second walk reaches the AK47 item and its pick-up prompt. By default F swaps
            // it in for the knife, which is dropped as an item named Knife.
            Assert.Contains("GUI: Press `Action` to pick  |  AK47", s.Run("hold W 0.4", "wait 0.5", "show"));
            s.Run("key F", "wait 1");
            Assert.Contains("AK47", WeaponManager.i.allWeapons.Select(w => w.weaponName));
            Assert.DoesNotContain("Knife", WeaponManager.i.allWeapons.Select(w => w.weaponName));
            Assert.Contains("GUI: Picked | AK47", s.Show());
            Assert.Contains("Knife", UnityEngine.Object.FindObjectsOfType<WeaponItem>().Select(i => i.name));

            WeaponScript m4 = WeaponManager.i.allWeapons.Single(w => w.weaponName == "M4");
            m4.machineGun.clips = 70;
            // Standing over the M4 item while holding an M4 refills its spare rounds, from 70 to
            // 100 here.
            GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(3, 0, 0);
            s.Run("wait 0.2");
            Assert.Equal(100, m4.machineGun.clips);
            Assert.Contains("GUI: Picked ammo for | M4", s.Show());
        }
        using (var s = Quiet())
        {
            // With the Add style the AK47 becomes a sixth weapon and is selected, and key 6
            // selects it again. Stepping onto the M4 item then leaves the M4's 90 spare rounds
            // unchanged.
            Player().GetComponent<WeaponPickUp>().pickUpStyle = WeaponPickUp.PickUpStyle.Add;
            s.Run("hold W 0.4", "wait 0.5", "key F", "wait 1");
            Assert.Equal(6, WeaponManager.i.allWeapons.Count);
            Assert.Equal("AK47", Held().weaponName);
            s.Run("key 1", "wait 1", "key 6", "wait 1");
            Assert.Equal("AK47", Held().weaponName);

            WeaponScript m4 = WeaponManager.i.allWeapons.Single(w => w.weaponName == "M4");
            GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(3, 0, 0);
            s.Run("wait 0.2");
            Assert.Equal(90, m4.machineGun.clips);
        }
        using (var s = Quiet())
        {
            // After the M4 item is renamed Crate, pressing F while standing on it picks nothing
            // up, and the renamed item stays in the scene.
            UnityEngine.Object.FindObjectsOfType<WeaponItem>().Single(i => i.name == "M4").name = "Crate";
            s.Run("hold W 0.4", "wait 0.5");
            GameObject.FindGameObjectWithTag("Player").transform.position = new Vector3(3, 0, 0);
            s.Run("wait 0.2", "key F", "wait 1");
            Assert.DoesNotContain("AK47", WeaponManager.i.allWeapons.Select(w => w.weaponName));
            Assert.Contains("Crate", UnityEngine.Object.FindObjectsOfType<WeaponItem>().Select(i => i.name));
        }
    }

    [Fact]
    public void OneShotSoundsRemoveThemselves()
    {
        using (var s = Quiet())
        {
            // The sound plays from a temporary object named after its clip. With a 0.5-second
            // clip, the object still exists at 0.1 seconds and is gone by 0.7.
            AudioSP.instance.PlaySound(new AudioClip("Boom", 0.5f), 1, Vector3.zero);
            s.Run("wait 0.1");
            Assert.NotNull(GameObject.Find("SOUND_Boom"));
            s.Run("wait 0.6");
            Assert.Null(GameObject.Find("SOUND_Boom"));
        }
    }
}
