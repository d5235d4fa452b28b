// The example's scenes: each set-up makes the objects the game's scripts use, named after the
// fields that hold them, and wires the buttons as the editor would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PlayerHost
{
    public static class Scenes
    {
        public static readonly string[] Maps = { "SpEmpire", "SpDesert" };

        public static void Register()
        {
            EngineHost.RegisterScene("LOGIN", Login);
            EngineHost.RegisterScene("Main", Lobby);
            EngineHost.RegisterScene("Singleplayer menu", SingleplayerMenu);
            EngineHost.RegisterScene("CampaignMenu", Campaign);
            EngineHost.RegisterScene("SpEmpire", () => Map("SpDesert"));
            EngineHost.RegisterScene("SpDesert", () => Map(""));
        }

        /// <summary>The objects that live through scene loads, made the first time LOGIN opens.</summary>
        static void Persistent()
        {
            Ui.Persistent("Authentication", go =>
            {
                go.AddComponent<AuthenticationSP>().possiblePlayerNames = new List<string> { "Hunter", "Ranger", "Viper", "Falcon", "Nomad" };
            });
            Ui.Persistent("ConnectMenu", go =>
            {
                ConnectMenuSP connect = go.AddComponent<ConnectMenuSP>();
                foreach (string map in Maps)
                {
                    connect.allMaps.Add(new MapSP { mapName = map, mapPreview = Ui.Picture(map + "Preview") });
                }
            });
            Ui.Persistent("GameResources", go =>
            {
                GameResourcesSP resources = go.AddComponent<GameResourcesSP>();
                resources.GameWeapons = Prefabs.Weapons;
                var spree = new List<AudioClip>();
                foreach (string name in new[] { "FIRST BLOOD", "DOUBLE KILL", "TRIPLE KILL", "MULTI KILL", "KILLING SPREE", "RAMPAGE", "DOMINATING", "UNSTOPPABLE", "MONSTER KILL", "GODLIKE" })
                {
                    spree.Add(Ui.Sound(name, 1.5f));
                }
                resources.KillSpreeClips = spree.ToArray();
                var ranks = new List<Sprite>();
                for (int i = 1; i <= 10; i++)
                {
                    ranks.Add(Ui.Sprite("Rank" + i));
                }
                resources.rankSprites = ranks.ToArray();
            });
            Ui.Persistent("Popups", go =>
            {
                FeedbackSP feedback = go.AddComponent<FeedbackSP>();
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
            Ui.Add<EventSystem>("EventSystem");
            return Ui.Obj("Canvas").transform;
        }

        static void Login()
        {
            Persistent();
            Transform canvas = Canvas();

            LoginInterfaceSP login = Ui.Add<LoginInterfaceSP>("LoginInterface", canvas);
            Transform root = login.transform;
            login.Feedback = Ui.Text("Feedback", root);
            login.Main = Ui.Obj("Main", root);
            login.Username = Ui.Field("Username", login.Main.transform);
            login.Password = Ui.Field("Password", login.Main.transform);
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
            SaveGameHandlerSP saves = Ui.Add<SaveGameHandlerSP>("Saves", login.loadSavePanel.transform);
            saves.RankingScrollRectContent = Ui.Obj("Content", saves.transform).transform;
            saves.saveSlot = Prefabs.SaveSlot;
            login.profileSingleplayerPanel = Ui.Obj("profileSingleplayerPanel", canvas, false);
            Ui.Text("Title", login.profileSingleplayerPanel.transform, "Your single-player profile");

            Transform menu = Ui.Obj("Menu", canvas).transform;
            Ui.Click("LoadGame", menu, () => LoginInterfaceSP.instance.SetScreen(4));
            Ui.Click("ProfileSp", menu, () => LoginInterfaceSP.instance.SetScreen(5));
            Ui.Click("LeaderboardSp", menu, () => LoginInterfaceSP.instance.SetScreen(6));
            Ui.Click("SubmitScores", menu, login.SubmitScores);
            Ui.Button(ButtonActionSP.LogOut, menu);
            Ui.Button(ButtonActionSP.Exit, menu);
            Ui.Button(ButtonActionSP.CreateAccountFirstScene, menu);

            LeaderboardSp board = Ui.Add<LeaderboardSp>("SpLeaderboard", canvas);
            board.RankingSlot = Prefabs.RankingSlot;
            board.content = Ui.Obj("Rows", board.transform).transform;

            WelcomeWindowBehaviourSP welcome = Ui.Add<WelcomeWindowBehaviourSP>("Welcome", canvas);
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

            GameObject portal = Ui.Obj("ExampleObjectForSdkInteraction");
            portal.AddComponent<DataManagerExample>();
        }

        static void Lobby()
        {
        }

        static void SingleplayerMenu()
        {
        }

        static void Campaign()
        {
        }

        static void Map(string nextMap)
        {
        }
    }
}
