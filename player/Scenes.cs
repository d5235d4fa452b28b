// The example's scenes: each set-up makes the objects the game's scripts use, named after the
// fields that hold them, and wires the buttons as the editor would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PlayerHost
{
    /// <summary>
    /// Each builder runs when EngineHost loads its scene name and makes every object from nothing.
    /// Script fields are filled right after each object is made, and panels made through Panel
    /// start hidden unless told otherwise.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The connect menu lists these maps and the campaign cycles through them. Each name also
        /// has a builder in Register.
        /// </summary>
        public static readonly string[] Maps = { "SpEmpire", "SpDesert" };

        public static void Register()
        {
            EngineHost.RegisterScene("LOGIN", Login);
            EngineHost.RegisterScene("Main", Lobby);
            EngineHost.RegisterScene("Singleplayer menu", SingleplayerMenu);
            EngineHost.RegisterScene("CampaignMenu", Campaign);
            // SpEmpire names SpDesert as the map after it. SpDesert passes an empty name.
            EngineHost.RegisterScene("SpEmpire", () => Map("SpDesert"));
            EngineHost.RegisterScene("SpDesert", () => Map(""));
        }

        /// <summary>The objects that live through scene loads, made the first time LOGIN opens.</summary>
        static void Persistent()
        {
            // LOGIN is the only builder that calls this method. Each entry gets a name and a setup
            // that adds its component.
            Ui.Persistent("Authentication", go =>
            {
                // AuthenticationSP gets these five names as its possible player names.
                go.AddComponent<AuthenticationSP>().possiblePlayerNames = new List<string> { "Hunter", "Ranger", "Viper", "Falcon", "Nomad" };
            });
            Ui.Persistent("ConnectMenu", go =>
            {
                ConnectMenuSP connect = go.AddComponent<ConnectMenuSP>();
                foreach (string map in Maps)
                {
                    // Each map gets a preview picture named after it, such as "SpEmpirePreview".
                    connect.allMaps.Add(new MapSP { mapName = map, mapPreview = Ui.Picture(map + "Preview") });
                }
            });
            Ui.Persistent("GameResources", go =>
            {
                GameResourcesSP resources = go.AddComponent<GameResourcesSP>();
                // This is the same list object Prefabs holds, so weapon indices agree everywhere:
                // 0 is Knife and 10 is ZombieClaws.
                resources.GameWeapons = Prefabs.Weapons;
                var spree = new List<AudioClip>();
                // Ten kill-spree sounds, each 1.5 long and named after its announcement, are
                // stored in this order.
                foreach (string name in new[] { "FIRST BLOOD", "DOUBLE KILL", "TRIPLE KILL", "MULTI KILL", "KILLING SPREE", "RAMPAGE", "DOMINATING", "UNSTOPPABLE", "MONSTER KILL", "GODLIKE" })
                {
                    spree.Add(Ui.Sound(name, 1.5f));
                }
                resources.KillSpreeClips = spree.ToArray();
                var ranks = new List<Sprite>();
                // Ten rank sprites, Rank1 to Rank10, so index 0 holds Rank1.
                for (int i = 1; i <= 10; i++)
                {
                    ranks.Add(Ui.Sprite("Rank" + i));
                }
                resources.rankSprites = ranks.ToArray();
            });
            Ui.Persistent("Popups", go =>
            {
                FeedbackSP feedback = go.AddComponent<FeedbackSP>();
                // The popup and loading texts start hidden. FeedbackSP holds the popup both as its
                // Text and as its GameObject.
                feedback.PopupText = Ui.Text("Popup", go.transform, "", false);
                feedback.Popup = feedback.PopupText.gameObject;
                feedback.Loading = Ui.Text("Loading", go.transform, "Loading...", false).gameObject;
            });
            Ui.Persistent("Audio", go => go.AddComponent<AudioSP>());
            Ui.Persistent("AudioManager", go => go.AddComponent<AudioManagerSP>());
            Ui.Persistent("MenuButtonHandler", go => go.AddComponent<MenuButtonHandlerSP>());
        }

        static Transform Canvas()
        {
            // Every scene gets its own EventSystem object, which Host's pointer events look up.
            Ui.Add<EventSystem>("EventSystem");
            return Ui.Obj("Canvas").transform;
        }

        static void Login()
        {
            // The persistent objects come first, so authentication, resources and audio exist
            // before the login interface is built.
            Persistent();
            Transform canvas = Canvas();

            LoginInterfaceSP login = Ui.Add<LoginInterfaceSP>("LoginInterface", canvas);
            Transform root = login.transform;
            login.Feedback = Ui.Text("Feedback", root);
            // Main is the only login sub-panel made active. Register, Recover,
            // keepOrResetStatsPanel and loadSavePanel start hidden.
            login.Main = Ui.Obj("Main", root);
            login.Username = Ui.Field("Username", login.Main.transform);
            login.Password = Ui.Field("Password", login.Main.transform);
            // The login buttons carry only their action. Which script reacts to an action is
            // outside this file.
            Ui.Button(ButtonActionSP.Login, login.Main.transform);
            Ui.Button(ButtonActionSP.ShowRegister, login.Main.transform);
            Ui.Button(ButtonActionSP.Recover, login.Main.transform);
            Ui.Button(ButtonActionSP.PlayAsGuest, login.Main.transform);
            login.Register = Ui.Obj("Register", root, false);
            login.RegisterUsername = Ui.Field("RegisterUsername", login.Register.transform);
            login.RegisterPassword = Ui.Field("RegisterPassword", login.Register.transform);
            login.RegisterPasswordConfirm = Ui.Field("RegisterPasswordConfirm", login.Register.transform);
            Ui.Button(ButtonActionSP.Register, login.Register.transform);
            Ui.Button(ButtonActionSP.GoLoginMain, login.Register.transform);
            login.Recover = Ui.Obj("Recover", root, false);
            login.RecoverUsername = Ui.Field("RecoverUsername", login.Recover.transform);
            Ui.Button(ButtonActionSP.DoRecover, login.Recover.transform);
            Ui.Button(ButtonActionSP.GoLoginMain, login.Recover.transform);
            login.keepOrResetStatsPanel = Ui.Obj("keepOrResetStatsPanel", root, false);
            Ui.Text("Question", login.keepOrResetStatsPanel.transform, "Keep the progress on this device for the new account?");
            Ui.Button(ButtonActionSP.KeepStats, login.keepOrResetStatsPanel.transform);
            Ui.Button(ButtonActionSP.ResetStats, login.keepOrResetStatsPanel.transform);
            login.loadSavePanel = Ui.Obj("loadSavePanel", root, false);
            // The save list fills its Content object with rows made from the SaveSlot prefab.
            SaveGameHandlerSP saves = Ui.Add<SaveGameHandlerSP>("Saves", login.loadSavePanel.transform);
            saves.RankingScrollRectContent = Ui.Obj("Content", saves.transform).transform;
            saves.saveSlot = Prefabs.SaveSlot;
            // The profile panel hangs under the canvas, not under LoginInterface, so a path to it
            // starts at the canvas.
            login.profileSingleplayerPanel = Ui.Obj("profileSingleplayerPanel", canvas, false);
            Ui.Text("Title", login.profileSingleplayerPanel.transform, "Your single-player profile");

            Transform menu = Ui.Obj("Menu", canvas).transform;
            // Screen numbers are passed to SetScreen as they stand, through the interface's static
            // instance.
            Ui.Click("LoadGame", menu, () => LoginInterfaceSP.instance.SetScreen(4));
            Ui.Click("ProfileSp", menu, () => LoginInterfaceSP.instance.SetScreen(5));
            Ui.Click("LeaderboardSp", menu, () => LoginInterfaceSP.instance.SetScreen(6));
            Ui.Click("SubmitScores", menu, login.SubmitScores);
            Ui.Button(ButtonActionSP.LogOut, menu);
            Ui.Button(ButtonActionSP.Exit, menu);
            Ui.Button(ButtonActionSP.CreateAccountFirstScene, menu);

            // Leaderboard rows are made from the RankingSlot prefab inside Rows.
            LeaderboardSp board = Ui.Add<LeaderboardSp>("SpLeaderboard", canvas);
            board.RankingSlot = Prefabs.RankingSlot;
            board.content = Ui.Obj("Rows", board.transform).transform;

            WelcomeWindowBehaviourSP welcome = Ui.Add<WelcomeWindowBehaviourSP>("Welcome", canvas);
            // The welcome window starts hidden, holding its username, level and experience texts.
            welcome.window = Ui.Obj("Window", welcome.transform, false);
            welcome.Username = Ui.Text("Username", welcome.window.transform);
            welcome.Level = Ui.Text("Level", welcome.window.transform);
            welcome.Experience = Ui.Text("Experience", welcome.window.transform);

            Link link = Ui.Add<Link>("Links", canvas);
            Ui.Click("OpenPaco", link.transform, link.OpenPaco);
            Ui.Click("Opencrazy", link.transform, link.Opencrazy);
            Ui.Click("OpenKizi10", link.transform, link.OpenKizi10);
            Ui.Click("OpenYoutube", link.transform, link.OpenYoutube);
            Ui.Click("OpenAppFacebook", link.transform, link.OpenAppFacebook);
            Ui.Click("OpenDiscord", link.transform, link.OpenDiscord);
            Ui.Click("OpenPlayStore", link.transform, link.OpenPlayStore);
            Ui.Button(ButtonActionSP.OpenMoreGames, link.transform);
            Ui.Button(ButtonActionSP.OpenDeveloperGames, link.transform);
            Ui.Button(ButtonActionSP.OpenPlayStoreDiana, link.transform);
            Ui.Button(ButtonActionSP.OpenPlayStoreTata, link.transform);

            // DataManagerExample sits on its own root object, outside the canvas.
            GameObject portal = Ui.Obj("ExampleObjectForSdkInteraction");
            portal.AddComponent<DataManagerExample>();
        }

        /// <summary>
        /// Panels are hidden by default. An optional child named "Label" holds the text, so many
        /// panels share that child name and Show prints them as paths such as "Credits/Label".
        /// </summary>
        static GameObject Panel(string name, Transform parent, string label = null, bool active = false)
        {
            GameObject panel = Ui.Obj(name, parent, active);
            if (label != null) Ui.Text("Label", panel.transform, label);
            return panel;
        }

        /// <summary>The settings controls of the lobby and of the match: quality, sensitivity, keys and volume.</summary>
        static void SettingsControls(Transform panel, Slider sensitivity, Text quality, bool inGame)
        {
            // SettingsSP sits on the panel itself. IsInGame separates the lobby's copy from the
            // match's copy.
            SettingsSP settings = panel.gameObject.AddComponent<SettingsSP>();
            settings.IsInGame = inGame;
            // Each settings action is its own object carrying a SettingsModifierSP of the matching
            // type. The sensitivity slider gets the SetSensitivity modifier directly.
            Ui.Obj("PrevQual", panel).AddComponent<SettingsModifierSP>().type = SettingsModifierTypeSP.PrevQual;
            Ui.Obj("NextQual", panel).AddComponent<SettingsModifierSP>().type = SettingsModifierTypeSP.NextQual;
            sensitivity.gameObject.AddComponent<SettingsModifierSP>().type = SettingsModifierTypeSP.SetSensitivity;
            Ui.Obj("SetStyleWASD", panel).AddComponent<SettingsModifierSP>().type = SettingsModifierTypeSP.SetStyleWASD;
            Ui.Obj("SetStyleZQSD", panel).AddComponent<SettingsModifierSP>().type = SettingsModifierTypeSP.SetStyleZQSD;
            // Volume runs from 0 to 1. The listener ignores the value it receives and calls
            // SetVolume, so a `slide Volume 0.5` command reaches it.
            Slider volume = Ui.Slider("Volume", panel, 0, 1);
            AudioSettingSP audio = volume.gameObject.AddComponent<AudioSettingSP>();
            volume.onValueChanged.AddListener(v => audio.SetVolume());
        }

        static void Lobby()
        {
            Transform canvas = Canvas();
            LobbyInterfaceSP lobby = Ui.Add<LobbyInterfaceSP>("Lobby", canvas);
            Transform root = lobby.transform;

            // The profile group is active and shows the name, experience bar, level, rank and the
            // player and room counts.
            Transform profile = Ui.Obj("Profile", root).transform;
            lobby.PlayerName = Ui.Field("PlayerName", profile);
            lobby.ExperienceBar = Ui.Slider("ExperienceBar", profile, 0, 1);
            Ui.Text("Experience", lobby.ExperienceBar.transform);
            lobby.Level = Ui.Text("Level", profile);
            lobby.Rank = Ui.Text("Rank", profile);
            lobby.RankSprite = Ui.Add<Image>("RankSprite", profile);
            lobby.PlayersPlaying = Ui.Text("PlayersPlaying", profile);
            lobby.playersOnline = Ui.Text("playersOnline", profile);
            lobby.openRooms = Ui.Text("openRooms", profile);

            // The lobby's screens are hidden panels that carry their own labels. LobbyInterfaceSP
            // holds each one.
            lobby.Loadout = Panel("Loadout", root, "Your weapons");
            lobby.Character = Panel("Character", root, "Choose your character");
            lobby.TeamAbuton = Panel("TeamAbuton", root, "Team A");
            lobby.TeamBbuton = Panel("TeamBbuton", root, "Team B");
            lobby.TeamZombiesButton = Panel("TeamZombiesButton", root, "Zombies");
            lobby.HowToPlay = Panel("HowToPlay", root, "Move with WASD, aim with the mouse, fire with the left button.");
            lobby.Credits = Panel("Credits", root, "Made with Unity.");
            lobby.ChangeRegion = Panel("ChangeRegion", root, "Choose a region");
            // The region panel has one button each for the US, EU and AS regions.
            Ui.Button(ButtonActionSP.JoinRegionUS, lobby.ChangeRegion.transform);
            Ui.Button(ButtonActionSP.JoinRegionEU, lobby.ChangeRegion.transform);
            Ui.Button(ButtonActionSP.JoinRegionAS, lobby.ChangeRegion.transform);
            lobby.Login = Panel("Login", root, "To see Leader Board you need to login to your account");
            Ui.Button(ButtonActionSP.GoToFirstMenu, lobby.Login.transform);

            // The find screen holds the info text, the match list's content and a refresh button.
            lobby.Find = Panel("Find", root);
            lobby.LobbyInfo = Ui.Text("LobbyInfo", lobby.Find.transform);
            lobby.FindMatchScrollRectContent = Ui.Obj("Matches", lobby.Find.transform).transform;
            Ui.Button(ButtonActionSP.RefreshServerList, lobby.Find.transform);

            lobby.Players = Panel("Players", root);
            Ui.Button(ButtonActionSP.OpenKillDeathLeaderboard, lobby.Players.transform);
            Ui.Button(ButtonActionSP.OpenWinLooseLeaderboard, lobby.Players.transform);
            Ui.Button(ButtonActionSP.GetTop, lobby.Players.transform);
            Ui.Button(ButtonActionSP.GetWorst, lobby.Players.transform);
            // The two leaderboards sit inside Players, each with its own Rows object.
            lobby.killDeathLeaderboard = Panel("killDeathLeaderboard", lobby.Players.transform, "Kills and deaths");
            lobby.killDeathLeaderboardContent = Ui.Obj("Rows", lobby.killDeathLeaderboard.transform).transform;
            lobby.winLossLeaderboard = Panel("winLossLeaderboard", lobby.Players.transform, "Wins and losses");
            lobby.winLossLeaderboardContent = Ui.Obj("Rows", lobby.winLossLeaderboard.transform).transform;
            // The ranking content is the same object as the kill/death rows, not a separate list.
            lobby.RankingScrollRectContent = lobby.killDeathLeaderboardContent;
            lobby.RankingSlot = Prefabs.RankingSlot;

            lobby.Settings = Panel("Settings", root);
            lobby.QualityLevel = Ui.Text("QualityLevel", lobby.Settings.transform);
            // The lobby's sensitivity slider ranges from 0.1 to 10, the same range as in the
            // match.
            lobby.Sensitivity = Ui.Slider("Sensitivity", lobby.Settings.transform, 0.1f, 10);
            SettingsControls(lobby.Settings.transform, lobby.Sensitivity, lobby.QualityLevel, false);

            // Create is the only lobby panel made active, so it is the screen showing when the
            // lobby opens.
            lobby.Create = Panel("Create", root, null, true);
            Transform create = lobby.Create.transform;
            foreach (string mode in new[] { "TDM", "DM", "Zombies", "WaveZombies", "YouVsSoldier", "YouVsZombie", "GunGame", "FindObject", "PropHunt" })
            {
                // Each mode button has ShowLogin as its action, "Lobby mode" as its group and the
                // mode string as its name. Its check mark starts hidden.
                MenuButtonSP button = Ui.Button(ButtonActionSP.ShowLogin, create, "Lobby mode", mode);
                SetGameModeButtonSP setMode = button.gameObject.AddComponent<SetGameModeButtonSP>();
                setMode.ModeToSet = mode;
                setMode.check = Ui.Obj("check", button.transform, false);
                setMode.check.AddComponent<Image>().sprite = Ui.Sprite("Check");
            }
            foreach (string option in new[] { "MaxZombiePerTeamTdmDm", "MaxBotSoldierPerTeamTdmDm", "YouVsSoldierMaxBotSoldierPerPlayer", "YouVsZombieMaxZombiePerPlayer",
                "YouZombieMaxZombiePerPlayer", "WaveMaxZombiePerPlayer", "MaxPlayersTdmDmYouZombie", "MaxPlayersWave", "MaxPlayersYouVsSoldier", "MaxPlayersYouVsZombie",
                "MaxPlayersPropHunt", "TimePropHunt", "TimeYouZombie", "ObjectFind", "TdmKillNumber", "DmKilNumber", "BotKillNumber", "ZmKillNumber" })
            {
                // Reflection assigns each panel to the public LobbyInterfaceSP field of the same
                // name. A name that is not such a field makes GetField return null, and SetValue
                // then throws. Each panel shows its own name as its label.
                typeof(LobbyInterfaceSP).GetField(option).SetValue(lobby, Panel(option, create, option));
            }
            // RoundTime is an integer setting of type TimePlay that writes its value to the
            // Minutes text.
            lobby.RoundTime = Ui.Add<IntegerSettingControllerSP>("RoundTime", create);
            lobby.RoundTime.type = IntegerSettingTypeSP.TimePlay;
            lobby.RoundTime.valueText = Ui.Text("Minutes", lobby.RoundTime.transform);
            lobby.MatchName = Ui.Field("MatchName", create);
            lobby.MatchPassword = Ui.Field("MatchPassword", create);
            lobby.MapName = Ui.Text("MapName", create);
            lobby.MapPreview = Ui.Add<Image>("MapPreview", create);
            // The map arrows call the lobby's NextMap and PreviousMap. The map name and preview
            // show the result.
            Ui.Click("NextMap", create, lobby.NextMap);
            Ui.Click("PreviousMap", create, lobby.PreviousMap);
            Ui.Button(ButtonActionSP.CreateRoom, create);

            lobby.LoginPrompt = Panel("LoginPrompt", root, "Log in with your saved account?");
            // The login prompt answers true for Yes and false for No.
            Ui.Click("Yes", lobby.LoginPrompt.transform, () => lobby.LoginPromptResponed(true));
            Ui.Click("No", lobby.LoginPrompt.transform, () => lobby.LoginPromptResponed(false));

            Transform menu = Ui.Obj("Menu", root).transform;
            // The lobby menu gets one button for each action, in this order.
            foreach (ButtonActionSP action in new[] { ButtonActionSP.ShowLoadout, ButtonActionSP.ShowCreate, ButtonActionSP.ShowFind, ButtonActionSP.ShowPlayers,
                ButtonActionSP.OpenMenuSettings, ButtonActionSP.OpenChangeRegion, ButtonActionSP.HowToPlay, ButtonActionSP.Credits, ButtonActionSP.Character,
                ButtonActionSP.TeamAbuton, ButtonActionSP.TeamBbuton, ButtonActionSP.TeamZombiesButton, ButtonActionSP.LogOut })
            {
                Ui.Button(action, menu);
            }

            ServerChoseSP server = Ui.Add<ServerChoseSP>("ServerChose", canvas);
            // ServerChoseSP holds the lobby object and a server dialog panel, which starts hidden.
            server.lob = lobby.gameObject;
            server.serverdialog = Panel("serverdialog", canvas, "Connection lost. Choose a server.");
        }

        static void SingleplayerMenu()
        {
            Transform canvas = Canvas();
            SingleplayerCreateMenuSP menu = Ui.Add<SingleplayerCreateMenuSP>("SingleplayerMenu", canvas);
            // The main screen is active and the maps screen starts hidden.
            menu.mainScreen = Ui.Obj("mainScreen", menu.transform);
            Transform main = menu.mainScreen.transform;
            foreach (ButtonActionSP action in new[] { ButtonActionSP.FightAgainstZombies, ButtonActionSP.FightAgainstSoldiers, ButtonActionSP.ImZombie })
            {
                // The three enemy buttons share the group "spEnemy", and each has
                // SetSelectedOnStart set.
                Ui.Button(action, main, "spEnemy").SetSelectedOnStart = true;
            }
            foreach (ButtonActionSP action in new[] { ButtonActionSP.FindObject, ButtonActionSP.KillANumberOfZombies, ButtonActionSP.TimeToSurvive, ButtonActionSP.WaveSystem })
            {
                // The four game-mode buttons share the group "Game mode".
                Ui.Button(action, main, "Game mode");
            }
            Ui.Button(ButtonActionSP.ChooseMapSp, main);
            menu.mapsScreen = Ui.Obj("mapsScreen", menu.transform, false);
            // The map list's ScrollRect carries a scrollpos that points back at it. Its Content is
            // filled from the MapSlot prefab.
            ScrollRect list = Ui.Add<ScrollRect>("MapList", menu.mapsScreen.transform);
            scrollpos scroll = list.gameObject.AddComponent<scrollpos>();
            scroll.myScrollRect = list;
            menu.mapsContent = Ui.Obj("Content", list.transform).transform;
            menu.mapSlot = Prefabs.MapSlot;
            Ui.Button(ButtonActionSP.LoadMapSp, menu.mapsScreen.transform);
            // Back saves the list's scroll position before switching to the main screen.
            Ui.Click("Back", menu.mapsScreen.transform, () =>
            {
                scroll.SaveScroll();
                menu.SetScreen(SingleplayerCreateMenuSP.SingleplayerCreateMenuScreens.Main);
            });
        }

        static void Campaign()
        {
            Transform canvas = Canvas();
            Transform map = Ui.Obj("Map", canvas).transform;
            Mission first = null;
            // Each mission's mode is chosen by its index: Mission1 is SpFind, Mission2 SpKill and
            // Mission3 SpTime.
            string[] modes = { "SpFind", "SpKill", "SpTime" };
            for (int i = 1; i <= 3; i++)
            {
                Mission mission = Ui.Add<Mission>("Mission" + i, map);
                mission.m_id = i.ToString();
                // Missions chain by id: 1 leads to "2", 2 leads to "3", and 3 gets an empty next
                // id.
                mission.m_nextMissionID = i < 3 ? (i + 1).ToString() : "";
                mission.isDefault = i == 1;
                // Only Mission1 is unlocked and marked default; the other two start locked.
                mission.m_state = i == 1 ? Mission.State.Unlocked : Mission.State.Locked;
                // Each mode string must be a member of PrincipleModNames, or Enum.Parse throws.
                mission.PrinincipleMod = (Mission.PrincipleModNames)System.Enum.Parse(typeof(Mission.PrincipleModNames), modes[i - 1]);
                mission.EnemyType = i == 3 ? Mission.EnemyTypes.Humans : Mission.EnemyTypes.Zombies;
                // Maps cycle by index: i = 1 gives Maps[0] SpEmpire, i = 2 gives Maps[1] SpDesert,
                // and i = 3 gives (3 - 1) % 2 = 0, SpEmpire again.
                mission.m_sceneToLoad = Maps[(i - 1) % Maps.Length];
                mission.m_icon = Ui.Add<Image>("Icon", mission.transform);
                mission.m_unlockedIcon = Ui.Sprite("Unlocked");
                mission.m_lockedIcon = Ui.Sprite("Locked");
                mission.m_completedIcon = Ui.Sprite("Completed");
                mission.rotateCircle = Ui.Obj("rotateCircle", mission.transform);
                mission.rotateCircle.AddComponent<Image>().sprite = Ui.Sprite("RotateCircle");
                mission.m_whiteCircle = Ui.Obj("whiteCircle", mission.transform, false);
                mission.m_whiteCircle.AddComponent<Image>().sprite = Ui.Sprite("WhiteCircle");
                // first keeps Mission1 for the reset button below.
                first = first ?? mission;
            }
            Ui.Click("ResetAllMissions", canvas, first.ResetAllMissions);
        }

        /// <summary>
        /// The player: body and motor, the camera, the weapons under its WeaponManager (every
        /// weapon of the catalogue, the first five held), pick-ups and the ammo display.
        /// </summary>
        public static GameObject Player()
        {
            GameObject player = Ui.Obj("Player");
            player.tag = "Player";
            FPScontroller motor = player.AddComponent<FPScontroller>();
            // Shots count against objects tagged "Enemy" or "Head", which are the two tags Prefabs
            // gives its enemies.
            motor.tagsToShoot = new List<string> { "Enemy", "Head" };
            // The body turns on the mouse's X axis and the camera tilts on its Y axis.
            player.AddComponent<FPSMouseLook>().axes = FPSMouseLook.RotationAxes.MouseX;
            player.AddComponent<SinglePlayerDamageSP>();
            GameObject camera = Ui.Obj("MainCamera", player.transform);
            camera.tag = "MainCamera";
            // The camera sits 0.6 above the body's origin and carries the player's AudioListener.
            camera.transform.localPosition = new Vector3(0, 0.6f, 0);
            camera.AddComponent<Camera>();
            camera.AddComponent<FPSMouseLook>().axes = FPSMouseLook.RotationAxes.MouseY;
            camera.AddComponent<AudioListener>();
            // The weapons hang under the camera, so they turn with the view.
            WeaponManager manager = Ui.Add<WeaponManager>("Weapons", camera.transform);
            manager.gameObject.AddComponent<WalkSway>();
            manager.takeInAudio = Ui.Sound("TakeIn");
            foreach (WeaponSP weapon in Prefabs.Weapons)
            {
                // Instantiate adds "(Clone)" to the name. Resetting it keeps plain weapon names
                // for Find and Show.
                GameObject held = Object.Instantiate(weapon.Prefab, manager.transform);
                held.name = weapon.Prefab.name;
                // Every catalogue weapon is placed under the manager, but only indices 0 to 4 go
                // into allWeapons.
                if (weapon.AddOnStart) manager.allWeapons.Add(held.GetComponent<WeaponScript>());
            }
            WeaponPickUp pickUp = player.AddComponent<WeaponPickUp>();
            pickUp.weapManager = manager;
            pickUp.spawnObject = Ui.Obj("ThrowPoint", player.transform).transform;
            // The throw point sits 1.5 ahead of the player and 0.5 up.
            pickUp.spawnObject.localPosition = new Vector3(0, 0.5f, 1.5f);
            // The pick-up list is Prefabs.Items, which is in catalogue order.
            pickUp.weapons = Prefabs.Items;
            AmmoDisplaySP ammo = player.AddComponent<AmmoDisplaySP>();
            ammo.weaponSlotPrefab = Prefabs.WeaponSlot;
            ammo.weaponSelectedSprite = Ui.Sprite("Selected");
            ammo.weaponNotSelectedSprite = Ui.Sprite("NotSelected");
            return player;
        }

        /// <summary>
        /// A map: the game manager and its HUD, the spawner, the room, the pause menu, the player,
        /// weapons on the ground and the collectibles' places. In a lobby mode the room's screens
        /// come instead of the pause menu, and the player joins from the team picker.
        /// </summary>
        static void Map(string nextMap)
        {
            // The check is a case-sensitive substring test. A mode string such as "TDM" contains
            // no "Sp", so the map is built as a room.
            bool room = !ConnectMenuSP.instance.gameMode.Contains("Sp");
            Transform canvas = Canvas();
            Transform hud = Ui.Obj("Hud", canvas).transform;

            SinglePlayerGameManagerSP game = Ui.Add<SinglePlayerGameManagerSP>("GameManager");
            // In a room the single-player manager is still built, because its HUD objects are
            // shared, but it is disabled.
            game.enabled = !room;
            game.nextMap = nextMap;
            game.hpText = Ui.Text("hpText", hud);
            game.ammoText = Ui.Text("ammoText", hud);
            game.grenadeCountText = Ui.Text("grenadeCountText", hud);
            game.interactionText = Ui.Text("interactionText", hud);
            game.upgradePointsText = Ui.Text("upgradePointsText", hud);
            game.timeText = Ui.Obj("timeText", hud);
            // The experience-for-kill text, the killing-spree text and the regen countdown start
            // hidden.
            game.expForKillText = Ui.Text("expForKillText", hud, "", false);
            game.killingSpreeText = Ui.Text("killingSpreeText", hud, "", false);
            game.killingSpreeText.gameObject.AddComponent<DisableAfterXSecondsSP>();
            game.healthRegenCountdown = Ui.Text("healthRegenCountdown", hud, "", false).gameObject;
            game.healthRegenCountdown.AddComponent<TimerSP>();
            game.weaponsAvailableGrid = Ui.Obj("weaponsAvailableGrid", hud);
            game.VehicleCrosshair = Ui.Add<Image>("VehicleCrosshair", hud);
            game.VehicleCrosshair.enabled = false;
            game.ReloadingSprite = Ui.Add<Image>("ReloadingSprite", hud);
            game.winSound = Ui.Sound("Win", 2);
            game.looseSound = Ui.Sound("Lose", 2);
            game.unlockedMessage = Panel("unlockedMessage", canvas, "New content unlocked!");
            Camera roomCam = Ui.Add<Camera>("roomCam");
            // The room camera and its AudioListener both start disabled.
            roomCam.enabled = false;
            game.roomCam = roomCam;
            game.roomAL = roomCam.gameObject.AddComponent<AudioListener>();
            game.roomAL.enabled = false;
            // These buy panels go to both the manager and the room menu. In a room, RoomScreens
            // later gives the room menu its own panels.
            game.buyMenu = Panel("buyMenu", canvas, "Buy health and ammo");
            game.buyGunMenu = Panel("buyGunMenu", canvas, "Buy guns");
            Ui.Add<SingleplayerBuyHpAndAmmoMenu>("SingleplayerBuyHpAndAmmoMenu", canvas).buyMenu = game.buyMenu;
            Ui.Add<SingleplayerBuyGunMenu>("SingleplayerBuyGunMenu", canvas).buyMenu = game.buyGunMenu;

            SingleplayerWinScreenSP results = Ui.Add<SingleplayerWinScreenSP>("Results", canvas);
            // The win screen starts hidden inside Results, along with the win and lose icons.
            game.winScreen = Ui.Obj("winScreen", results.transform, false);
            results.bestTimeText = Ui.Text("bestTimeText", results.transform).gameObject;
            results.killsText = Ui.Text("killsText", results.transform).gameObject;
            results.winIon = Ui.Obj("winIon", results.transform, false);
            results.winIon.AddComponent<Image>().sprite = Ui.Sprite("Win");
            results.looseIcon = Ui.Obj("looseIcon", results.transform, false);
            results.looseIcon.AddComponent<Image>().sprite = Ui.Sprite("Lose");
            // The end screen: the win screen in a campaign with a mission to come, else the
            // unlocked message; each has the buttons.
            foreach (GameObject end in new[] { game.winScreen, game.unlockedMessage })
            {
                // Both end screens get the same three buttons, so Show tells them apart by their
                // parent's name.
                Ui.Button(ButtonActionSP.ContinueToNextMap, end.transform);
                Ui.Button(ButtonActionSP.RestartSp, end.transform);
                Ui.Button(ButtonActionSP.IngameDisconnect, end.transform);
            }

            game.collectibleObjects = new[] { Prefabs.Collectible };
            Transform places = Ui.Obj("CollectiblePlaces").transform;
            // Three collectible places sit at x = 6 × (i − 1), that is −6, 0 and 6, all at z = 6.
            game.collectibleObjectsSpawnPoints = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                game.collectibleObjectsSpawnPoints[i] = Ui.Obj("Place" + (i + 1), places).transform;
                game.collectibleObjectsSpawnPoints[i].position = new Vector3(6 * (i - 1), 0, 6);
            }

            AiSpawnerSP spawner = Ui.Add<AiSpawnerSP>("AiSpawner");
            spawner.zombiePrefabs = new[] { Prefabs.Zombie };
            spawner.soldierPrefabs = new[] { Prefabs.Soldier };
            spawner.spawnPoints = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                spawner.spawnPoints[i] = Ui.Obj("SpawnPoint" + (i + 1), spawner.transform).transform;
                // Three spawn points sit at x = −10, 0 and 10, all at z = 20.
                spawner.spawnPoints[i].position = new Vector3(10 * (i - 1), 0, 20);
            }
            spawner.findObjectModeUI = Ui.Obj("findObjectModeUI", hud, false);
            Ui.Text("Hint", spawner.findObjectModeUI.transform, "Objects are hidden in the map");
            Ui.Text("Goal", spawner.findObjectModeUI.transform);
            spawner.objectsRemainingText = Ui.Text("objectsRemainingText", hud);
            spawner.waveText = Ui.Text("waveText", hud);
            // Two waves are defined: wave 2 brings 2 zombies and 1 soldier, and wave 3 brings 3
            // zombies and 1 soldier. Each entry is stored as a JSON string.
            foreach (int wave in new[] { 2, 3 })
            {
                spawner.waves.Add(new XmlSaveWavesSP("Wave: " + wave + " zombies and soldiers", new[]
                {
                    JsonUtility.ToJson(new XmlWaveAiSP("Zombie", wave)),
                    JsonUtility.ToJson(new XmlWaveAiSP("Soldier", 1))
                }));
            }

            // The room menu shares the weapons grid, the buy menus and the objects-remaining text
            // with the single-player side.
            RoomMultiplayerMenuSP roomMenu = Ui.Add<RoomMultiplayerMenuSP>("Room");
            roomMenu.weaponsAvailableGrid = game.weaponsAvailableGrid;
            roomMenu.buyMenu = game.buyMenu;
            roomMenu.buyGunMenu = game.buyGunMenu;
            roomMenu.objectsRemainingText = spawner.objectsRemainingText;

            // The in-match settings panel starts hidden. Its sensitivity slider (0.1 to 10) is
            // wired to UpdateSensitivity, so a slide command reaches that method.
            GameObject settings = Panel("settingsMenu", canvas);
            game.settingsMenu = settings;
            SettingSP setting = settings.AddComponent<SettingSP>();
            setting.senseSlider = Ui.Slider("senseSlider", settings.transform, 0.1f, 10);
            setting.senseSlider.onValueChanged.AddListener(setting.UpdateSensitivity);
            setting.qualityText = Ui.Text("qualityText", settings.transform);
            Ui.Click("PreviousQuality", settings.transform, setting.SetPreviousQualityLevel);
            Ui.Click("NextQuality", settings.transform, setting.SetNextQualityLevel);

            // The pause menu offers Resume, Settings, Leave and a restart button.
            tabmenuspSP tab = Ui.Add<tabmenuspSP>("tabmenu", canvas);
            Ui.Text("Paused", tab.transform, "Paused");
            Ui.Click("Resume", tab.transform, tab.Resume);
            Ui.Click("Settings", tab.transform, tab.OpenSettings);
            Ui.Click("Leave", tab.transform, tab.IngameDisconnect);
            Ui.Button(ButtonActionSP.RestartSp, tab.transform);
            if (room)
            {
                // Room modes build the room's screens and spawn no player here; the room's prefab
                // is used instead.
                RoomScreens(canvas, roomMenu);
            }
            else
            {
                // Single-player puts the player straight into the scene and adds a pause button to
                // the HUD.
                Player();
                // The touch pause button goes down before it is released, as mobile players expect.
                GameObject pause = Ui.Obj("PauseButton", hud);
                pause.AddComponent<PressHandler>().OnPress.AddListener(() => tabmenuspSP.Instance.Show());
            }

            Transform ground = Ui.Obj("Ground").transform;
            foreach (var item in new[] { ("AK47", new Vector3(0, 0, 3)), ("M4", new Vector3(3, 0, 0)) })
            {
                // Items.Find looks up each item by name. The copy is renamed so it has no
                // "(Clone)" suffix.
                GameObject lying = Object.Instantiate(Prefabs.Items.Find(i => i.name == item.Item1), item.Item2, Quaternion.identity);
                lying.name = item.Item1;
                // Passing true keeps the world position, so AK47 stays at (0, 0, 3) and M4 at (3,
                // 0, 0) under Ground.
                lying.transform.SetParent(ground, true);
            }
        }

        /// <summary>The room's objects: its screens, scoreboards, team picker and buy menus, and the player it spawns.</summary>
        static void RoomScreens(Transform canvas, RoomMultiplayerMenuSP roomMenu)
        {
            // The player prefab and two team spawns at x = −5 and x = 5 go to the room menu.
            roomMenu.playerPrefab = Prefabs.RoomPlayer;
            roomMenu.team1Spawn = Ui.Obj("Team1Spawn").transform;
            roomMenu.team1Spawn.position = new Vector3(-5, 0, 0);
            roomMenu.team2Spawn = Ui.Obj("Team2Spawn").transform;
            roomMenu.team2Spawn.position = new Vector3(5, 0, 0);
            // One zombie copy named "Zombie" stands at (0, 0, 25).
            Object.Instantiate(Prefabs.Zombie, new Vector3(0, 0, 25), Quaternion.identity).name = "Zombie";

            IngameInterfaceSP ingame = Ui.Add<IngameInterfaceSP>("Ingame", canvas);
            Transform root = ingame.transform;
            ingame.upgradePointsText = Ui.Text("upgradePointsText", root);
            ingame.expForKillText = Ui.Text("expForKillText", root, "", false);
            ingame.VehicleCrosshair = Ui.Add<Image>("VehicleCrosshair", root);
            ingame.VehicleCrosshair.enabled = false;

            ingame.Menu = Panel("Menu", root);
            // The in-match menu gets one button for each action, in this order.
            foreach (ButtonActionSP action in new[] { ButtonActionSP.IngameResume, ButtonActionSP.IngameSettings, ButtonActionSP.IngameDisconnect, ButtonActionSP.MyWeapons, ButtonActionSP.Join })
            {
                Ui.Button(action, ingame.Menu.transform);
            }
            ingame.Scores = Panel("Scores", ingame.Menu.transform);
            ingame.ScoreBoard = Ui.Add<ScoreBoardSP>("ScoreBoard", ingame.Scores.transform);
            ingame.ScoreBoard.TeamAName = Ui.Text("TeamAName", ingame.ScoreBoard.transform);
            ingame.ScoreBoard.TeamBName = Ui.Text("TeamBName", ingame.ScoreBoard.transform);
            ingame.ScoreBoard.TeamAContent = Ui.Obj("TeamAContent", ingame.ScoreBoard.transform).transform;
            ingame.ScoreBoard.TeamBContent = Ui.Obj("TeamBContent", ingame.ScoreBoard.transform).transform;
            // Both scoreboards build their rows from the ScorePlayerSlot prefab.
            ingame.ScoreBoard.ScorePlayerSlot = Prefabs.ScorePlayerSlot;
            ingame.ScoresDM = Panel("ScoresDM", ingame.Menu.transform);
            ingame.DMBoard = Ui.Add<ScoreboardDMSP>("DMBoard", ingame.Scores.transform);
            ingame.DMBoard.ScrollContent = Ui.Obj("ScrollContent", ingame.DMBoard.transform).transform;
            ingame.DMBoard.ScorePlayerSlot = Prefabs.ScorePlayerSlot;
            ingame.Settings = Panel("Settings", root);
            ingame.QualityLevel = Ui.Text("QualityLevel", ingame.Settings.transform);
            ingame.Sensitivity = Ui.Slider("Sensitivity", ingame.Settings.transform, 0.1f, 10);
            SettingsControls(ingame.Settings.transform, ingame.Sensitivity, ingame.QualityLevel, true);
            ingame.MyWeapons = Panel("MyWeapons", root, "Your weapons");
            ingame.WinScreen = Ui.Add<InGameWinScreenSP>("WinScreen", root, false);
            ingame.WinText = Ui.Text("WinText", ingame.WinScreen.transform, "The match is over");
            // Reflection assigns each chooser panel to the IngameInterfaceSP field of the same
            // name. A name with no such public field makes SetValue throw.
            foreach (string chooser in new[] { "InitalCharacterChooserZombies", "InitalCharacterChooserZombiesTeamHumans", "InitalCharacterChooserZombiesTeamZombies", "InitalCharacterChooserWeapons" })
            {
                typeof(IngameInterfaceSP).GetField(chooser).SetValue(ingame, Panel(chooser, root));
            }

            ingame.Character = Panel("Character", root, "Pick a team");
            foreach (ButtonActionSP action in new[] { ButtonActionSP.TeamAbuton, ButtonActionSP.TeamBbuton, ButtonActionSP.TeamZombiesButton })
            {
                Ui.Button(action, ingame.Character.transform);
            }
            TeamButtonSP teams = Ui.Add<TeamButtonSP>("TeamPicker", root);
            // The chained assignment makes one panel serve as both the picker's team and the
            // interface's team button.
            teams.TeamA = ingame.TeamAbuton = Panel("TeamAbuton", teams.transform, "Team A");
            teams.TeamB = ingame.TeamBbuton = Panel("TeamBbuton", teams.transform, "Team B");
            teams.Zombies = Panel("TeamZombies", teams.transform, "Zombies");
            // Each team panel gets a characters group with a JoinTeam button. Team A gets TeamID
            // 0, and both Team B and Zombies get 1.
            foreach (var team in new[] { (teams.TeamA, "CharactersA", 0), (teams.TeamB, "CharactersB", 1), (teams.Zombies, "CharactersZ", 1) })
            {
                Transform characters = Ui.Obj(team.Item2, team.Item1.transform).transform;
                Ui.Button(ButtonActionSP.JoinTeam, characters).gameObject.AddComponent<TeamPickerSP>().TeamID = team.Item3;
            }

            BuyVehicleMenu vehicles = Ui.Add<BuyVehicleMenu>("BuyVehicleMenu", root);
            vehicles.buyMenu = Panel("buyVehicleMenu", vehicles.transform, "Buy vehicles");
            MultiplayerBuyGunMenuSP guns = Ui.Add<MultiplayerBuyGunMenuSP>("MultiplayerBuyGunMenu", root);
            // These assignments replace the buy panels the room menu received in Map, so in a room
            // they point at these panels.
            guns.buyMenu = roomMenu.buyGunMenu = Panel("buyGunMenu", guns.transform, "Buy guns");
            MultiplayerBuyAmmoAndHpSP ammo = Ui.Add<MultiplayerBuyAmmoAndHpSP>("MultiplayerBuyAmmoAndHp", root);
            ammo.buyMenu = roomMenu.buyMenu = Panel("buyMenu", ammo.transform, "Buy health and ammo");
        }
    }
}
