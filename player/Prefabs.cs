// The example's prefabs: trees built outside every scene, as the editor's prefabs are. Pictures,
// sounds and animations are blank placeholders with a name and a length.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace PlayerHost
{
    /// <summary>
    /// Each property builds its object once through EngineHost.Prefab, keeps it in a static field,
    /// and hands the same prefab to every scene that asks afterwards. Items depend on Weapons,
    /// which creates the shared bullet prefabs on first use.
    /// </summary>
    public static class Prefabs
    {
        static GameObject saveSlot, rankingSlot, mapSlot, scoreSlot, weaponSlot, collectible, zombie, soldier, bullet;
        static List<WeaponSP> weapons;
        static List<GameObject> items;

        /// <summary>
        /// All prefabs go through EngineHost.Prefab, which builds them outside every scene.
        /// </summary>
        static GameObject Make(System.Func<GameObject> build) { return EngineHost.Prefab(build); }

        public static GameObject SaveSlot
        {
            get
            {
                // The first read builds and stores the prefab; each later read returns the stored
                // one.
                return saveSlot ?? (saveSlot = Make(() =>
                {
                    GameObject go = Ui.Obj("SaveSlot");
                    go.AddComponent<Image>();
                    SaveSlotSP slot = go.AddComponent<SaveSlotSP>();
                    slot.enemy = Ui.Text("enemy", go.transform);
                    slot.mod = Ui.Text("mod", go.transform);
                    slot.datetime = Ui.Text("datetime", go.transform);
                    // The button calls the slot's Load with 0 as its argument, wired the way the
                    // editor would store the listener.
                    go.AddComponent<Button>().onClick.AddPersistentListener<int>(slot.Load, 0);
                    return go;
                }));
            }
        }

        public static GameObject RankingSlot
        {
            get
            {
                return rankingSlot ?? (rankingSlot = Make(() =>
                {
                    GameObject go = Ui.Obj("RankingSlot");
                    RankingPlayerSpotSP spot = go.AddComponent<RankingPlayerSpotSP>();
                    spot.Position = Ui.Text("Position", go.transform);
                    spot.Playername = Ui.Text("Playername", go.transform);
                    spot.Level = Ui.Text("Level", go.transform);
                    spot.Kills = Ui.Text("Kills", go.transform);
                    spot.Deaths = Ui.Text("Deaths", go.transform);
                    spot.GamesPlayed = Ui.Text("GamesPlayed", go.transform);
                    spot.GamesWon = Ui.Text("GamesWon", go.transform);
                    return go;
                }));
            }
        }

        public static GameObject MapSlot
        {
            get
            {
                return mapSlot ?? (mapSlot = Make(() =>
                {
                    GameObject go = Ui.Obj("MapSlot");
                    go.AddComponent<Text>();
                    go.AddComponent<Button>();
                    return go;
                }));
            }
        }

        public static GameObject ScorePlayerSlot
        {
            get
            {
                return scoreSlot ?? (scoreSlot = Make(() =>
                {
                    GameObject go = Ui.Obj("ScorePlayerSlot");
                    ScorePlayerSlotSP slot = go.AddComponent<ScorePlayerSlotSP>();
                    slot.Playername = Ui.Text("Playername", go.transform);
                    slot.Kills = Ui.Text("Kills", go.transform);
                    slot.Deaths = Ui.Text("Deaths", go.transform);
                    slot.Ping = Ui.Text("Ping", go.transform);
                    slot.RankSprite = Ui.Add<Image>("RankSprite", go.transform);
                    return go;
                }));
            }
        }

        /// <summary>A weapon-grid slot: child 0 the icon, child 1 the selection mark.</summary>
        public static GameObject WeaponSlot
        {
            get
            {
                return weaponSlot ?? (weaponSlot = Make(() =>
                {
                    // The slot is a menu button whose action is SwapWeaponUiButton. Icon is added
                    // before Selection, so Icon comes first in the child order the summary
                    // describes.
                    MenuButtonSP button = Ui.Button(ButtonActionSP.SwapWeaponUiButton, null, "weapon", "WeaponSlot");
                    button.gameObject.AddComponent<WeaponSlotSP>();
                    Ui.Add<Image>("Icon", button.transform);
                    Ui.Add<Image>("Selection", button.transform);
                    return button.gameObject;
                }));
            }
        }

        public static GameObject Collectible
        {
            get { return collectible ?? (collectible = Make(() => Ui.Obj("Collectible"))); }
        }

        /// <summary>
        /// Each call makes a separate prefab. The values are captured by the builder.
        /// </summary>
        static GameObject Bullet(string name, int damage, float speed, float lifeTime)
        {
            return Make(() =>
            {
                Bullet b = Ui.Add<Bullet>(name);
                b.damage = damage;
                b.speed = speed;
                b.lifeTime = lifeTime;
                return b.gameObject;
            });
        }

        /// <summary>
        /// The weapon catalogue, GameResourcesSP.GameWeapons: eleven weapons, the first five handed
        /// out at the start, the last the ImZombie's claws.
        /// </summary>
        public static List<WeaponSP> Weapons
        {
            get
            {
                if (weapons != null) return weapons;
                // Damage 34, speed 300 and a one-second life. This bullet is shared by Pistol, M4,
                // AK47, Uzi, Sniper and Minigun, and it is kept in a field.
                bullet = Bullet("Bullet", 34, 300, 1);
                // The pellet goes only to Shotgun, and the cut goes to Knife and ZombieClaws.
                GameObject pellet = Bullet("Pellet", 15, 200, 0.5f);
                GameObject cut = Bullet("KnifeCut", 50, 60, 0.05f);
                // A single grenade prefab serves as the projectile for both GrenadeLauncher and
                // RocketLauncher.
                Rigidbody grenade = Make(() =>
                {
                    GameObject go = Ui.Obj("Grenade");
                    go.AddComponent<SphereCollider>().radius = 0.1f;
                    go.AddComponent<Projectile>();
                    return go;
                }).GetComponent<Rigidbody>();
                // List position is the weapon's index everywhere the catalogue is used. The
                // AddOnStart flag is true for indices 0 to 4, and index 10 is the claws.
                weapons = new List<WeaponSP>
                {
                    Weapon("Knife", WeaponScript.gunType.KNIFE, cut, 0, 0, true),
                    Weapon("Pistol", WeaponScript.gunType.MACHINE_GUN, bullet, 0.3f, 12, true),
                    Weapon("M4", WeaponScript.gunType.MACHINE_GUN, bullet, 0.1f, 30, true),
                    Weapon("Shotgun", WeaponScript.gunType.SHOTGUN, pellet, 1, 8, true),
                    Weapon("GrenadeLauncher", WeaponScript.gunType.GRENADE_LAUNCHER, null, 0, 0, true, grenade),
                    Weapon("AK47", WeaponScript.gunType.MACHINE_GUN, bullet, 0.1f, 30, false),
                    Weapon("Uzi", WeaponScript.gunType.MACHINE_GUN, bullet, 0.05f, 25, false),
                    Weapon("Sniper", WeaponScript.gunType.MACHINE_GUN, bullet, 1.5f, 5, false),
                    Weapon("Minigun", WeaponScript.gunType.MACHINE_GUN, bullet, 0.03f, 100, false),
                    Weapon("RocketLauncher", WeaponScript.gunType.GRENADE_LAUNCHER, null, 0, 0, false, grenade),
                    Weapon("ZombieClaws", WeaponScript.gunType.KNIFE, cut, 0, 0, false)
                };
                return weapons;
            }
        }

        /// <summary>
        /// Every weapon gets settings for the machine gun, shotgun, grenade launcher and knife
        /// alike, and GunType picks which one is used. A null shot leaves every bullet field null.
        /// </summary>
        static WeaponSP Weapon(string name, WeaponScript.gunType type, GameObject shot, float fireRate, int perClip, bool onStart, Rigidbody projectile = null)
        {
            GameObject prefab = Make(() =>
            {
                GameObject go = Ui.Obj(name);
                WeaponScript w = go.AddComponent<WeaponScript>();
                w.weaponName = name;
                w.GunType = type;
                w.firePoint = Ui.Obj("FirePoint", go.transform).transform;
                w.firePoint.localPosition = new Vector3(0, 0, 1);
                w.machineGun.bullet = shot ? shot.transform : null;
                w.machineGun.fireRate = fireRate;
                w.machineGun.bulletsPerClip = perClip;
                // Spare clips are three times the clip size. Example: Pistol with 12 gets 36,
                // while the shotgun block gets twice the clip size, so Shotgun with 8 gets 16.
                w.machineGun.clips = perClip * 3;
                w.machineGun.reloadTime = 1.5f;
                w.machineGun.fireSound = Ui.Sound(name + "Fire", 0.2f);
                w.machineGun.reloadSound = Ui.Sound(name + "Reload", 1.5f);
                w.ShotGun.bullet = shot ? shot.transform : null;
                w.ShotGun.bulletsPerClip = perClip;
                w.ShotGun.clips = perClip * 2;
                w.grenadeLauncher.projectile = projectile;
                w.grenadeLauncher.ammoCount = 3;
                w.knife.bullet = shot ? shot.transform : null;
                w.knife.delayTime = 0.2f;
                // Only the two KNIFE-type weapons, Knife and ZombieClaws, fire a single shot.
                w.singleFire = type == WeaponScript.gunType.KNIFE;
                w.Recoil = true;
                go.AddComponent<Animation>();
                WeaponAnimation animation = go.AddComponent<WeaponAnimation>();
                // The placeholder animation clips last 0.2 and 1, matching the fire sound and
                // reload length.
                animation.fireAnimation = new AnimationClip(name + "Fire", 0.2f);
                animation.reloadAnimation = new AnimationClip(name + "Reload", 1);
                go.AddComponent<WeaponSync_Catcher>();
                return go;
            });
            // Each icon is a placeholder sprite named after the weapon, such as "PistolIcon".
            return new WeaponSP { Prefab = prefab, Icon = Ui.Sprite(name + "Icon"), AddOnStart = onStart };
        }

        /// <summary>Weapons lying on the ground, each named after its weapon.</summary>
        public static List<GameObject> Items
        {
            get
            {
                // Reading Weapons here builds the catalogue first if it does not exist yet.
                if (items != null) return items;
                items = new List<GameObject>();
                foreach (WeaponSP weapon in Weapons)
                {
                    items.Add(Make(() =>
                    {
                        // Each item takes its weapon's prefab name, which is how Scenes.Map finds
                        // "AK47" and "M4" by name.
                        GameObject go = Ui.Obj(weapon.Prefab.name);
                        go.AddComponent<WeaponItem>();
                        BoxCollider box = go.AddComponent<BoxCollider>();
                        // A 1.5 × 2 × 1.5 trigger is what pick-up detection meets. Gravity is off,
                        // so the item is not pulled down from where it is placed.
                        box.isTrigger = true;
                        box.size = new Vector3(1.5f, 2, 1.5f);
                        go.AddComponent<Rigidbody>().useGravity = false;
                        return go;
                    }));
                }
                return items;
            }
        }

        static ClipSP Clip<T>(string name, float length) where T : ClipSP, new()
        {
            // Returning T lets callers cast the result to WalkClipSP or AttackClipSP. Every clip
            // loops at speed 1.
            return new T { name = name, animationClip = new AnimationClip(name, length), speed = 1, wrapMode = WrapMode.Loop };
        }

        static GameObject Enemy(string name, bool usesGuns)
        {
            // The ragdoll is built first so the enemy's AiConfigureSP can point at it.
            GameObject ragdoll = Make(() =>
            {
                GameObject go = Ui.Obj(name + "Ragdoll");
                go.AddComponent<randomTextureSP>().textures = new[] { Ui.Picture(name + "Skin1"), Ui.Picture(name + "Skin2") };
                return go;
            });
            return Make(() =>
            {
                GameObject go = Ui.Obj(name);
                go.tag = "Enemy";
                NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
                agent.speed = 3.5f;
                // Gun users stop at 12 units and walkers stop at 1.5, so soldiers keep their
                // distance while zombies close in to melee range.
                agent.stoppingDistance = usesGuns ? 12 : 1.5f;
                BoxCollider body = go.AddComponent<BoxCollider>();
                // The body box spans y = 0 to 1.6, and the child head box spans 1.6 to 2.0 under
                // the "Head" tag. The player's tagsToShoot lists both "Enemy" and "Head".
                body.center = new Vector3(0, 0.8f, 0);
                body.size = new Vector3(0.8f, 1.6f, 0.8f);
                GameObject head = Ui.Obj("Head", go.transform);
                head.tag = "Head";
                BoxCollider headBox = head.AddComponent<BoxCollider>();
                headBox.center = new Vector3(0, 1.8f, 0);
                headBox.size = new Vector3(0.4f, 0.4f, 0.4f);
                go.AddComponent<Animation>();
                go.AddComponent<randomTextureSP>().textures = new[] { Ui.Picture(name + "Skin1"), Ui.Picture(name + "Skin2") };
                if (usesGuns)
                {
                    // Only gun users get a "Gun" child with a fire point at chest height in front
                    // of them.
                    WeaponSyncSP gun = Ui.Add<WeaponSyncSP>("Gun", go.transform);
                    gun.firePoint = Ui.Obj("FirePoint", gun.transform).transform;
                    gun.firePoint.localPosition = new Vector3(0, 1.5f, 0.6f);
                    gun.fireSound = Ui.Sound(name + "Shot", 0.2f);
                }
                AiConfigureSP config = go.AddComponent<AiConfigureSP>();
                config.usesGuns = usesGuns;
                config.health = 100;
                // A soldier's shot does 5 damage and a zombie's hit does 20, against 100 health
                // for each.
                config.damage = usesGuns ? 5 : 20;
                config.ragdoll = ragdoll;
                config.hitReactSound = Ui.Sound(name + "Hit");
                config.attackSounds = new[] { Ui.Sound(name + "Attack") };
                config.aggroSounds = new[] { Ui.Sound(name + "Aggro", 1) };
                config.clips = new[] { Clip<ClipSP>("Run", 1), Clip<ClipSP>("React", 0.5f), Clip<ClipSP>("Reload", 1) };
                config.idleClips = new[] { Clip<ClipSP>("Idle", 2) };
                config.walkClips = new[] { (WalkClipSP)Clip<WalkClipSP>("Walk", 1) };
                config.attackClips = new[] { (AttackClipSP)Clip<AttackClipSP>("Attack", 1), (AttackClipSP)Clip<AttackClipSP>("Bite", 0.8f) };
                // The two timings match the two attack clips by index, Attack first and then Bite.
                config.attackClips[0].secondsToDoAttack = 0.5f;
                config.attackClips[1].secondsToDoAttack = 0.3f;
                return go;
            });
        }

        static GameObject roomPlayer;

        /// <summary>The player a room spawns when it joins a team.</summary>
        public static GameObject RoomPlayer { get { return roomPlayer ?? (roomPlayer = Make(Scenes.Player)); } }

        /// <summary>
        /// The zombie is made without guns and the soldier with them, each once.
        /// </summary>
        public static GameObject Zombie { get { return zombie ?? (zombie = Enemy("Zombie", false)); } }
        public static GameObject Soldier { get { return soldier ?? (soldier = Enemy("Soldier", true)); } }
    }
}
