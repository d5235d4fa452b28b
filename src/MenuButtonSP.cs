/*
 * Drives the menu and in-game buttons: each button carries one ButtonActionSP, and a pointer click
 * first decides whether the button may become the selected one, then runs that action's case in a
 * single switch. Selecting goes through MenuButtonHandlerSP.SetButton, while SetButtonSelected and
 * SetButtonUnSelected only pick the target colour that Update blends toward each frame.
 * Single-player choices are saved in PlayerPrefs ("LastSpEnemy", "LastSpMode"), and Start reads
 * them back by simulating a click on the matching button. The mission chain kept in
 * MissionHandler's static fields is advanced by the ContinueToNextMap action, and
 * _IngameDisconnect uses it to pick which scene to return to.
 */
using UnityEngine;
using System.Collections;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Every value picks one case in OnPointerClick's switch. Some values have an empty case or no case
/// at all, so clicking them only changes which button is selected.
/// </summary>
public enum ButtonActionSP
{
    GoLoginMain,
    ShowRegister,
    Login,
    Register,
    Recover,
    DoRecover,
    PlayAsGuest,
    JoinRegionUS,
    JoinRegionEU,
    JoinRegionAS,
    ShowLoadout,
    ShowCreate,
    ShowFind,
    ShowPlayers,
    GetTop,
    GetWorst,
    CreateRoom,
    OpenMenuSettings,
    OpenChangeRegion,
    IngameResume,
    IngameChangeTeam,
    IngameSettings,
    IngameDisconnect,
    HowToPlay,
    Credits,
    Join,
    JoinTeam,
    TeamAbuton,
    TeamZombiesButton,
    MyWeapons,
    ShowLogin,
    TeamBbuton,
    RefreshServerList,
    ShowFaction,
    MyCharacter,
    Character,
    OpenMoreGames,
    OpenDeveloperGames,
    OpenPlayStoreTata,
    OpenPlayStoreDiana,
    GoToFirstMenu,
    CreateAccountFirstScene,
    LogOut,
    KeepStats,
    ResetStats,
    OpenWinLooseLeaderboard,
    OpenKillDeathLeaderboard,
    FightAgainstZombies,
    FightAgainstSoldiers,
    ImZombie,
    FindObject,
    KillANumberOfZombies,
    WaveSystem,
    TimeToSurvive,
    LoadMapSp,
    ChooseMapSp,
    RestartSp,
    SwapWeaponUiButton,
    Exit,
    ContinueToNextMap,
}
/// <summary>
/// Must sit on an object with an Image, because Awake and Update read and write that Image's
/// colour.
/// </summary>
public class MenuButtonSP : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Chosen per button in the inspector. It picks both the unlock check and the switch case in
    /// OnPointerClick.
    /// </summary>
    public ButtonActionSP action;
    /// <summary>
    /// Taken from the Image in Awake, so the inspector colour of the Image is the unselected look.
    /// </summary>
    private Color NormalColor;
    /// <summary>
    /// A value left fully transparent in the inspector is replaced by white in Awake.
    /// </summary>
    public Color SelectedColor;
    /// <summary>
    /// Target colour that Update blends toward. Only SetButtonSelected and SetButtonUnSelected
    /// change it.
    /// </summary>
    private Color curColor;
    /// <summary>
    /// Group tag. "spEnemy" and "Game mode" change how Start and OnPointerClick treat the button,
    /// and any other value gets the default handling.
    /// </summary>
    public string kind;
    /// <summary>
    /// When true, Start may select this button and run its action with a simulated click, but only
    /// in the three menu scenes listed there.
    /// </summary>
    public bool SetSelectedOnStart;
    /// <summary>
    /// Resting scale, recorded in Awake. Update pulls the scale back to it after a click shrinks
    /// the button.
    /// </summary>
    private Vector3 originalScale;
    private bool oncePerLoad;
    /// <summary>
    /// Shared by every instance. OnLevelWasLoaded clears it on each scene load.
    /// </summary>
    public static bool once = false;
    /// <summary>
    /// Per-instance guard, so the find-object mission panel is set up on this button's first team
    /// join only.
    /// </summary>
    private bool joinedTeamOnce;

    void Awake()
    {
        // Recorded before any click can shrink the transform, so a later resize animation cannot
        // end up in the saved scale.
        originalScale = transform.localScale;
        NormalColor = GetComponent<Image>().color;
        // A Color field that was never set is (0,0,0,0), so an alpha of zero is treated as "not
        // set" and white is used instead.
        if (SelectedColor.a <= 0.0f) { SelectedColor = Color.white; }
    }



    public void OnEnable()
    {
        // Hides the continue button at the end of a mission that has no next map. Because it runs
        // on every enable, each time the button is shown this way also adds one to gamesPlayed and
        // saves it to PlayerPrefs.
        if (action == ButtonActionSP.ContinueToNextMap)
        {
            if (!string.IsNullOrEmpty(MissionHandler.m_curMissionID) && string.IsNullOrEmpty(SinglePlayerGameManagerSP.Instance.nextMap))
            {
                gameObject.SetActive(false);
                AuthenticationSP.instance.MyAccount.gamesPlayed++;
                PlayerPrefs.SetInt("GamesPlayed", AuthenticationSP.instance.MyAccount.gamesPlayed);
            }
        }
    }

    void Start()
    {
        // Starts every button at its normal colour. Any later SetButton call may then switch one
        // of them to the selected colour.
        SetButtonUnSelected();
        if (SetSelectedOnStart)
        {
            // Enemy buttons restore only the enemy saved in "LastSpEnemy". Each of the three
            // branches fires for just the one button whose action matches the saved value.
            if (kind == "spEnemy")
            {
                if (Application.loadedLevelName == "Singleplayer menu" || Application.loadedLevelName == "Main" || Application.loadedLevelName == "LOGIN")
                {
                    if (PlayerPrefs.GetString("LastSpEnemy") == "Zombies" && action == ButtonActionSP.FightAgainstZombies)
                    {
                        MenuButtonHandlerSP.instance.SetButton(this);
                        // The event is built by hand and its clickTime stays 0. Because of that,
                        // the enemy and mode cases in OnPointerClick apply the choice without
                        // reloading "Singleplayer menu", which avoids a reload loop on every
                        // start.
                        OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
                    }
                    else if (PlayerPrefs.GetString("LastSpEnemy") == "Humans" && action == ButtonActionSP.FightAgainstSoldiers)
                    {
                        MenuButtonHandlerSP.instance.SetButton(this);
                        OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
                    }
                    else if (PlayerPrefs.GetString("LastSpEnemy") == "ImZombie" && action == ButtonActionSP.ImZombie)
                    {
                        MenuButtonHandlerSP.instance.SetButton(this);
                        OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
                    }
                }
            }

            // Any button that is not an enemy button and has SetSelectedOnStart set selects itself
            // and runs its action in these scenes. If several such buttons exist, their Start
            // order decides which one ends up selected.
            if (kind != "spEnemy")
            {
                if (Application.loadedLevelName == "Singleplayer menu" || Application.loadedLevelName == "Main" || Application.loadedLevelName == "LOGIN")
                {
                    MenuButtonHandlerSP.instance.SetButton(this);
                    OnPointerClick(new PointerEventData(FindObjectOfType<EventSystem>()));
                }
            }
        }
    }


    void Update()
    {
        // Moves 25·Δt of the remaining distance per frame. At 60 fps that is about 0.42 of the gap
        // each frame, so the colour settles in a few frames.
        GetComponent<Image>().color = Color.Lerp(GetComponent<Image>().color, curColor, 25 * Time.deltaTime);
        // Springs the scale back toward originalScale at 15·Δt per frame. This undoes the shrink
        // applied at the start of each click.
        transform.localScale = Vector3.Lerp(transform.localScale, originalScale, 15 * Time.deltaTime);
    }

    public void SetButtonSelected()
    {
        curColor = SelectedColor;
    }

    public void SetButtonUnSelected()
    {
        curColor = NormalColor;
    }

    public void OnPointerClick(PointerEventData data)
    {
        // Takes 0.5 off every axis of the current scale, so a button at scale 1 drops to 0.5 and
        // Update eases it back. Every click does this, including the simulated click from Start.
        transform.localScale += new Vector3(-0.5f, -0.5f, -0.5f);
        // Selection gate. Enemy buttons and "Game mode" buttons become selected only when their
        // name is in the matching unlocked list. Every other button is always selected. The switch
        // below still runs either way.
        if (action == ButtonActionSP.ImZombie)
        {
            if (SingleplayerCreateMenuSP.Instance.unlockedEnemys.Contains("ImZombie"))
            {
                MenuButtonHandlerSP.instance.SetButton(this);
            }
        }
        else if (action == ButtonActionSP.FightAgainstSoldiers)
        {
            if (SingleplayerCreateMenuSP.Instance.unlockedEnemys.Contains("Humans"))
            {
                MenuButtonHandlerSP.instance.SetButton(this);
            }
        }
        else if (action == ButtonActionSP.FightAgainstZombies)
        {
            if (SingleplayerCreateMenuSP.Instance.unlockedEnemys.Contains("Zombies"))
            {
                MenuButtonHandlerSP.instance.SetButton(this);
            }
        }
        else if (kind == "Game mode")
        {
            if (action == ButtonActionSP.FindObject)
            {
                if (SingleplayerCreateMenuSP.Instance.unlockedGameModes.Contains("SpFind Object"))
                {
                    MenuButtonHandlerSP.instance.SetButton(this);
                }
            }
            if (action == ButtonActionSP.KillANumberOfZombies)
            {
                if (SingleplayerCreateMenuSP.Instance.unlockedGameModes.Contains("SpKill a number of zombies"))
                {
                    MenuButtonHandlerSP.instance.SetButton(this);
                }
            }
            if (action == ButtonActionSP.TimeToSurvive)
            {
                if (SingleplayerCreateMenuSP.Instance.unlockedGameModes.Contains("SpTime"))
                {
                    MenuButtonHandlerSP.instance.SetButton(this);
                }
            }
            if (action == ButtonActionSP.WaveSystem)
            {
                if (SingleplayerCreateMenuSP.Instance.unlockedGameModes.Contains("SpWave"))
                {
                    MenuButtonHandlerSP.instance.SetButton(this);
                }
            }
        }
        else
        {
            MenuButtonHandlerSP.instance.SetButton(this);
        }


        switch (action)
        {
            

            case ButtonActionSP.GoLoginMain:
                // Login screens are chosen by integer index here (0, and 2 for Recover) and by
                // enum name for the register screen.
                LoginInterfaceSP.instance.SetScreen(0);
                break;

            case ButtonActionSP.ShowRegister:
                LoginInterfaceSP.instance.SetScreen(LoginInterfaceSP.LoginScreens.RegisterScreen);
                break;

            case ButtonActionSP.Register:
                // Reads the three text fields at click time. Any checking of the fields is done by
                // AuthenticationSP.Register.
                AuthenticationSP.instance.Register(LoginInterfaceSP.instance.RegisterUsername.text, LoginInterfaceSP.instance.RegisterPassword.text, LoginInterfaceSP.instance.RegisterPasswordConfirm.text);
                break;

            case ButtonActionSP.Login:
                AuthenticationSP.instance.Login(LoginInterfaceSP.instance.Username.text, LoginInterfaceSP.instance.Password.text);
                break;

            case ButtonActionSP.Recover:
                LoginInterfaceSP.instance.SetScreen(2);
                break;

            case ButtonActionSP.DoRecover:
                AuthenticationSP.instance.Recover(LoginInterfaceSP.instance.RecoverUsername.text);
                break;

            case ButtonActionSP.PlayAsGuest:
                // Creates the guest account first, so SetUserInfo receives the username,
                // experience and level of the new account.
                AccountUtilitySP.GenerateGuest();
                WelcomeWindowBehaviourSP.instance.SetUserInfo(AuthenticationSP.instance.MyAccount.username, AuthenticationSP.instance.MyAccount.experience, AuthenticationSP.instance.MyAccount.level);
                break;

            case ButtonActionSP.JoinRegionUS:
                // A region join without a username first creates a guest account. The three region
                // cases differ only in the region name they store.
                if (string.IsNullOrEmpty(AuthenticationSP.instance.MyAccount.username))
                {
                    AccountUtilitySP.GenerateGuest();
                }
                FeedbackSP.ShowPopup("Connecting to region", 1000);
                FeedbackSP.instance.Loading.SetActive(true);
                ConnectMenuSP.instance.regionConnected = "USA";
                break;

            case ButtonActionSP.JoinRegionEU:
                if (string.IsNullOrEmpty(AuthenticationSP.instance.MyAccount.username))
                {
                    AccountUtilitySP.GenerateGuest();
                }
                FeedbackSP.ShowPopup("Connecting to region", 1000);
                FeedbackSP.instance.Loading.SetActive(true);
                ConnectMenuSP.instance.regionConnected = "Europe";
                break;

            case ButtonActionSP.JoinRegionAS:
                if (string.IsNullOrEmpty(AuthenticationSP.instance.MyAccount.username))
                {
                    AccountUtilitySP.GenerateGuest();
                }
                FeedbackSP.ShowPopup("Connecting to region", 1000);
                FeedbackSP.instance.Loading.SetActive(true);
                ConnectMenuSP.instance.regionConnected = "Asia";
                break;

            case ButtonActionSP.ShowLoadout:
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.Loadout);
                break;

            case ButtonActionSP.ShowCreate:
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.Create);
                // The create screen is switched to before its map preview is refreshed.
                LobbyInterfaceSP.instance.UpdateMapPreview();
                break;

            case ButtonActionSP.ShowFind:
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.Find);
                LobbyInterfaceSP.instance.FeedMatchList();
                break;

            case ButtonActionSP.ShowPlayers:
                // Guests and signed-in accounts are sent to different best-player screens.
                if (AuthenticationSP.instance.MyAccount.IsGuest)
                {
                    LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.BestPlayersGuest);
                }
                else
                {
                    LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.BestPlayers);
                }
                break;

            case ButtonActionSP.GetTop:
                AuthenticationSP.instance.GetBestPlayers();
                break;

            case ButtonActionSP.GetWorst:
                AuthenticationSP.instance.GetWorstPlayers();
                break;

            case ButtonActionSP.CreateRoom:
                FeedbackSP.instance.Loading.SetActive(true);
                ConnectMenuSP.instance.CreateRoom();
                break;

            case ButtonActionSP.OpenMenuSettings:
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.MenuSettings);
                break;
            case ButtonActionSP.OpenChangeRegion:
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.ChangeRegion);
                // Calls ServerChoseSP.chooseserverondisconect right after the change-region screen
                // is switched to.
                ServerChoseSP.chooseserverondisconect();
                break;

            case ButtonActionSP.IngameResume:
                // Turns the weapon grid back on and clears the in-game overlay, which returns the
                // player to play.
                RoomMultiplayerMenuSP.instance.weaponsAvailableGrid.SetActive(true);
                IngameInterfaceSP.instance.SetScreen(IngameInterfaceSP.IngameScreens.Blank);
                break;

            case ButtonActionSP.IngameChangeTeam:
                break;

            case ButtonActionSP.IngameSettings:
                IngameInterfaceSP.instance.SetScreen(IngameInterfaceSP.IngameScreens.Settings);
                break;

            case ButtonActionSP.IngameDisconnect:
                FeedbackSP.ShowPopup("LOADING", 10);
                FeedbackSP.instance.Loading.SetActive(true);
                // The popup and loading indicator are turned on before the coroutine starts its
                // one-second wait.
                StartCoroutine(_IngameDisconnect());
                break;

            case ButtonActionSP.JoinTeam:

                // If the button's grandparent is the object held in TeamButtonSP.CharacterZ, this
                // works like Resume: the overlay closes and nothing is spawned.
                if (TeamButtonSP.instance.CharacterZ == transform.parent.parent.gameObject)
                {
                    RoomMultiplayerMenuSP.instance.weaponsAvailableGrid.SetActive(true);
                    IngameInterfaceSP.instance.SetScreen(IngameInterfaceSP.IngameScreens.Blank);
                    return;
                }
                // A TeamPickerSP with TeamID 0 joins team_1. Any other ID, or no picker at all,
                // joins team_2. Either way, IsDisbalanced can refuse the join, and then nothing is
                // spawned.
                if (gameObject.GetComponent<TeamPickerSP>() && gameObject.GetComponent<TeamPickerSP>().TeamID == 0)
                {
                    if (!RoomMultiplayerMenuSP.instance.IsDisbalanced(RoomMultiplayerMenuSP.instance.team_1.teamName))
                    {
                        RoomMultiplayerMenuSP.instance.SpawnPlayer(RoomMultiplayerMenuSP.instance.team_1.teamName);
                        RoomMultiplayerMenuSP.instance.gameObject.SendMessage("PlayerJoinedTeam", RoomMultiplayerMenuSP.instance.team_1.teamName, SendMessageOptions.DontRequireReceiver);

                        // When SpawnPlayer leaves no Player, SwapTeams is called with the same
                        // team name.
                        if (!RoomMultiplayerMenuSP.instance.Player)
                        {
                            RoomMultiplayerMenuSP.instance.SwapTeams(RoomMultiplayerMenuSP.instance.team_1.teamName);
                        }
                      RoomMultiplayerMenuSP.instance._team2Count--;
                     RoomMultiplayerMenuSP.instance._team1Count++;
                    RoomMultiplayerMenuSP.instance.SyncTeamCountValues();

                    }
                }
                else
                {

                    if (!RoomMultiplayerMenuSP.instance.IsDisbalanced(RoomMultiplayerMenuSP.instance.team_2.teamName))
                    {
                        RoomMultiplayerMenuSP.instance.SpawnPlayer(RoomMultiplayerMenuSP.instance.team_2.teamName);
                        RoomMultiplayerMenuSP.instance.gameObject.SendMessage("PlayerJoinedTeam", RoomMultiplayerMenuSP.instance.team_2.teamName, SendMessageOptions.DontRequireReceiver);
                        if (!RoomMultiplayerMenuSP.instance.Player)
                        {
                            RoomMultiplayerMenuSP.instance.SwapTeams(RoomMultiplayerMenuSP.instance.team_2.teamName);
                        }
                    }
                }
                // This block runs after either branch, whether or not the join went through. In
                // FindObject mode it hides child 0 of the panel and writes the goal into child 1.
                // For example, 5 collectibles gives "Find 5 Objects Hidded In Map To Complete
                // Mission."
                if (!joinedTeamOnce)
                {
                    if (RoomMultiplayerMenuSP.instance.gameMode == "FindObject")
                    {
                        joinedTeamOnce = true;
                        RoomMultiplayerMenuSP.instance.objectsRemainingText.gameObject.SetActive(true);
                        SingletonSP<AiSpawnerSP>.Instance.findObjectModeUI.SetActive(true);
                        SingletonSP<AiSpawnerSP>.Instance.findObjectModeUI.transform.GetChild(0).gameObject.SetActive(false);
                        SingletonSP<AiSpawnerSP>.Instance.findObjectModeUI.transform.GetChild(1).GetComponent<Text>().text = "Find " + RoomMultiplayerMenuSP.instance.numberOfCollectibleObjectsToSpawn + " Objects Hidded In Map To Complete Mission.";
                    }
                }
                break;

            case ButtonActionSP.HowToPlay:
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.HowToPlay);
                break;

            case ButtonActionSP.Character:
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.Factions);
                break;


            case ButtonActionSP.Join:
                IngameInterfaceSP.instance.SetScreen(IngameInterfaceSP.IngameScreens.TeamPicker);
                break;

            case ButtonActionSP.MyCharacter:
                break;

            case ButtonActionSP.TeamAbuton:
                // Outside the "Main" scene the team screen belongs to TeamButtonSP. In "Main" it
                // belongs to the lobby. The B and zombie team buttons follow the same rule.
                Debug.Log(" a Character On" + ButtonActionSP.TeamAbuton);                if (SceneManager.GetActiveScene().name != "Main")
                {
                    TeamButtonSP.instance.SetScreen(TeamButtonSP.TeamScreen.TeamA);
                }
                else
                {
                    LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.TeamA);
                }
               
                
                    break;

            case ButtonActionSP.TeamBbuton:
                Debug.Log(" b Character On" + ButtonActionSP.TeamBbuton);
                if (SceneManager.GetActiveScene().name != "Main")
                {
                    TeamButtonSP.instance.SetScreen(TeamButtonSP.TeamScreen.TeamB);
                }
                else
                {
                    LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.TeamB);
                }
                
                break;

            case ButtonActionSP.TeamZombiesButton:
                if (SceneManager.GetActiveScene().name != "Main")
                {
                    TeamButtonSP.instance.SetScreen(TeamButtonSP.TeamScreen.ZombieScreen);
                }
                else
                {
                    LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.TeamZombans);
                }
                break;

            case ButtonActionSP.MyWeapons:
                // Shows only the weapons panel and turns off the board, character, scores and menu
                // panels.
                IngameInterfaceSP.instance.MyWeapons.SetActive(true);
                IngameInterfaceSP.instance.DMBoard.gameObject.SetActive(false);
                IngameInterfaceSP.instance.Character.SetActive(false);
                IngameInterfaceSP.instance.Scores.SetActive(false);
                IngameInterfaceSP.instance.Menu.SetActive(false);
                break;

            case ButtonActionSP.Credits:
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.Credits);
                break;

            case ButtonActionSP.RefreshServerList:
				LobbyInterfaceSP.instance.FeedMatchList ();
				break;

			case ButtonActionSP.OpenMoreGames:
                Application.OpenURL("http://www.games-portal.example/links/more-games.php?more");
                break;

            case ButtonActionSP.OpenDeveloperGames:
                Application.OpenURL("http://www.developer-games.example/");
                break;

            case ButtonActionSP.OpenPlayStoreDiana:
                Application.ExternalEval("window.open(\"https://play.google.com/store/apps/developer?id=ExampleDeveloperOne\")");
                break;

            case ButtonActionSP.OpenPlayStoreTata:
                Application.ExternalEval(
                    "window.open('https://play.google.com/store/apps/developer?id=ExampleDeveloperTwo','_blank')");
                break;
            case ButtonActionSP.KeepStats:
                // Both stats buttons set the keepStats flag and close the same panel. They differ
                // only in the flag value.
                AuthenticationSP.instance.keepStats = true;
                LoginInterfaceSP.instance.keepOrResetStatsPanel.SetActive(false);
                break;
            case ButtonActionSP.ResetStats:
                AuthenticationSP.instance.keepStats = false;
                LoginInterfaceSP.instance.keepOrResetStatsPanel.SetActive(false);
                break;
            case ButtonActionSP.OpenWinLooseLeaderboard:
                // The win-loss and kill-death buttons open the same leaderboard screen. The only
                // difference is the id string stored on the lobby interface.
                LobbyInterfaceSP.instance.activeLeaderboardId = "WLR";
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.LeaderBoard);
                break;
            case ButtonActionSP.OpenKillDeathLeaderboard:
                LobbyInterfaceSP.instance.activeLeaderboardId = "KDR";
                LobbyInterfaceSP.instance.SetScreen(LobbyInterfaceSP.LobbyScreens.LeaderBoard);
                break;
            case ButtonActionSP.ShowLogin:

                break;
            case ButtonActionSP.GoToFirstMenu:
                // The ConnectMenuSP object is destroyed before "LOGIN" loads. LogOut below does
                // the same with the AuthenticationSP object.
                Destroy(ConnectMenuSP.instance.gameObject);
                Application.LoadLevel("LOGIN");
                break;
            case ButtonActionSP.CreateAccountFirstScene:
                LoginInterfaceSP.instance.SetScreen(LoginInterfaceSP.LoginScreens.RegisterScreen);
                break;
            case ButtonActionSP.LogOut:
                Destroy(AuthenticationSP.instance.gameObject);
                FeedbackSP.ShowPopup("LOADING", 10);
                Application.LoadLevel("LOGIN");
                break;
            case ButtonActionSP.FightAgainstZombies:
                // Acts only when the chosen enemy changes. It saves the enemy for Start to
                // restore, resets the saved mode to find-object, and seeds that enemy type's
                // unlocked-modes key when the key is missing. Clicking the enemy that is already
                // active does nothing.
                if (ConnectMenuSP.instance.enemyType != "Zombies")
                {
                    SingleplayerCreateMenuSP.Instance.SetEnemy("Zombies");
                    PlayerPrefs.SetString("LastSpEnemy", "Zombies");
                    PlayerPrefs.SetString("LastSpMode", "SpFind Object");

                    if (!PlayerPrefs.HasKey(ConnectMenuSP.instance.enemyType + "UnlockedGameModes"))
                    {
                        PlayerPrefs.SetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes", "SpFind Object;");
                    }
                    // Skipped for the simulated click from Start, whose clickTime is 0. A real
                    // click reloads the single-player menu so it shows the new choice.
                    if (data.clickTime != 0)
                        Application.LoadLevel("Singleplayer menu");
                }
                break;

            case ButtonActionSP.FightAgainstSoldiers:
                // Locked enemies show a popup and change nothing. The soldiers and ImZombie cases
                // share this structure and the same message.
                if (SingleplayerCreateMenuSP.Instance.unlockedEnemys.Contains("Humans"))
                {
                    if (ConnectMenuSP.instance.enemyType != "Humans")
                    {
                        SingleplayerCreateMenuSP.Instance.SetEnemy("Humans");
                        PlayerPrefs.SetString("LastSpEnemy", "Humans");
                        PlayerPrefs.SetString("LastSpMode", "SpFind Object");

                        if (!PlayerPrefs.HasKey(ConnectMenuSP.instance.enemyType + "UnlockedGameModes"))
                        {
                            PlayerPrefs.SetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes", "SpFind Object;");
                        }
                        if (data.clickTime != 0)
                            Application.LoadLevel("Singleplayer menu");
                    }
                }
                else
                {
                    FeedbackSP.ShowPopup("To unlock this enemy type you need to complete all maps for all modes", 4);
                }
                break;

            case ButtonActionSP.ImZombie:
                if (SingleplayerCreateMenuSP.Instance.unlockedEnemys.Contains("ImZombie"))
                {
                    if (ConnectMenuSP.instance.enemyType != "ImZombie")
                    {
                        SingleplayerCreateMenuSP.Instance.SetEnemy("ImZombie");
                        PlayerPrefs.SetString("LastSpEnemy", "ImZombie");
                        PlayerPrefs.SetString("LastSpMode", "SpFind Object");

                        if (!PlayerPrefs.HasKey(ConnectMenuSP.instance.enemyType + "UnlockedGameModes"))
                        {
                            PlayerPrefs.SetString(ConnectMenuSP.instance.enemyType + "UnlockedGameModes", "SpFind Object;");
                        }
                        if (data.clickTime != 0)
                            Application.LoadLevel("Singleplayer menu");
                    }
                }
                else
                {
                    FeedbackSP.ShowPopup("To unlock this enemy type you need to complete all maps for all modes", 4);
                }
                break;
            case ButtonActionSP.FindObject:
                // Find-object is set without an unlock check. The three modes after it each
                // require the previous mode's maps to be complete, in the order find, kills, time
                // survival, wave, as their popups state.
                SingleplayerCreateMenuSP.Instance.SetGameMode("SpFind Object");
                PlayerPrefs.SetString("LastSpMode", "SpFind Object");
                if (data.clickTime != 0)
                    Application.LoadLevel("Singleplayer menu");
                break;

            case ButtonActionSP.KillANumberOfZombies:
                if (SingleplayerCreateMenuSP.Instance.unlockedGameModes.Contains("SpKill a number of zombies"))
                {
                    SingleplayerCreateMenuSP.Instance.SetGameMode("SpKill a number of zombies");
                    PlayerPrefs.SetString("LastSpMode", "SpKill a number of zombies");
                    if (data.clickTime != 0)
                        Application.LoadLevel("Singleplayer menu");
                }
                else
                {
                    FeedbackSP.ShowPopup("You must complete every map for the find object game mode before you unlock this game mode.", 4);
                }
                break;

            case ButtonActionSP.TimeToSurvive:
                if (SingleplayerCreateMenuSP.Instance.unlockedGameModes.Contains("SpTime"))
                {
                    SingleplayerCreateMenuSP.Instance.SetGameMode("SpTime");
                    PlayerPrefs.SetString("LastSpMode", "SpTime");
                    if (data.clickTime != 0)
                        Application.LoadLevel("Singleplayer menu");
                }
                else
                {
                    FeedbackSP.ShowPopup("You must complete every map for the kills game mode before you unlock this game mode.", 4);
                }
                break;

            case ButtonActionSP.WaveSystem:
                if (SingleplayerCreateMenuSP.Instance.unlockedGameModes.Contains("SpWave"))
                {
                    SingleplayerCreateMenuSP.Instance.SetGameMode("SpWave");
                    PlayerPrefs.SetString("LastSpMode", "SpWave");
                    if (data.clickTime != 0)
                        Application.LoadLevel("Singleplayer menu");
                }
                else
                {
                    FeedbackSP.ShowPopup("You must complete every map for the time survival game mode before you unlock this game mode.", 4);
                }
                break;

            case ButtonActionSP.LoadMapSp:
                FeedbackSP.ShowPopup("LOADING", 1000);
                FeedbackSP.instance.Loading.SetActive(true);

                // Loads the map held in SingleplayerCreateMenuSP.selectedMap asynchronously,
                // behind the loading popup.
                SceneManager.LoadSceneAsync(SingleplayerCreateMenuSP.Instance.selectedMap);
                break;
            case ButtonActionSP.ChooseMapSp:
                SingleplayerCreateMenuSP.Instance.SetScreen(SingleplayerCreateMenuSP.SingleplayerCreateMenuScreens.Maps);
                break;
            case ButtonActionSP.RestartSp:
                SinglePlayerGameManagerSP.Instance.Restart();
                break;

            case ButtonActionSP.SwapWeaponUiButton:
                // Weapon swaps happen only while the ammo display is in PLAY mode.
                if (AmmoDisplaySP.instance.mode == AmmoDisplayModeSP.PLAY)
                {
                    // The weapon slot is the button's index among its siblings. For example, the
                    // third child of its parent switches to weapon 2.
                    for (int i = 0; i < transform.parent.childCount; i++)
                    {
                        if (transform.parent.GetChild(i).gameObject == gameObject)
                        {
                            WeaponManager.i.TouchSwitchWeapon(i);
                            break;
                        }
                    }
                }
                break;

            case ButtonActionSP.Exit:
                Application.Quit();
                break;

            case ButtonActionSP.ContinueToNextMap:
                // Walks the mission list to find the entry whose id matches the next mission. That
                // entry becomes the current mission, its own successor becomes the next one, and
                // its mode and enemy are copied into ConnectMenuSP before its scene loads. If the
                // next id is empty or no entry matches, the code falls through to the save-based
                // path.
                if (!string.IsNullOrEmpty(MissionHandler.m_nextMissionID))
                {
                    foreach (var item in MissionHandler.m_missions)
                    {
                        if (item.m_id == MissionHandler.m_nextMissionID)
                        {
                            MissionHandler.m_curMissionID = item.m_id;
                            MissionHandler.m_nextMissionID = item.m_nextMissionId;
                            ConnectMenuSP.instance.gameMode = item.m_principleMod;
                            ConnectMenuSP.instance.enemyType = item.m_enemyType;
                            if (SaveSP.Instance)
                                Destroy(SaveSP.Instance);
                            Application.LoadLevel(item.m_sceneName);
                            return;
                        }
                    }
                }
                if (SaveSP.Instance)
                {
                    // Copies the saved match settings into ConnectMenuSP and the AI spawner, then
                    // destroys the SaveSP instance.
                    ConnectMenuSP.instance.zombiesToKill = SaveSP.Instance.aiToKill;
                    // MatchTime is in minutes, so a saved 300 seconds becomes 5.
                    ConnectMenuSP.instance.MatchTime = SaveSP.Instance.matchTimeInSeconds / 60;
                    AiSpawnerSP.Instance.matchTimeInSeconds = SaveSP.Instance.matchTimeInSeconds;
                    ConnectMenuSP.instance.maxAi = SaveSP.Instance.maxAi;
                    ConnectMenuSP.instance.objectsToFind = SaveSP.Instance.numberOfCollectibleObjectsToSpawn;
                    Destroy(SaveSP.Instance);
                }

                // With no next map, the click ends here with the settings copied and no scene
                // loaded.
                if (!string.IsNullOrEmpty(SinglePlayerGameManagerSP.Instance.nextMap))
                {
                    Application.LoadLevel(SinglePlayerGameManagerSP.Instance.nextMap);
                }
                break;
        }
    }

    /// <summary>
    /// Static coroutine, so it runs on the MonoBehaviour that started it. The one-second wait lets
    /// the loading popup appear before the scene changes.
    /// </summary>
    public static IEnumerator _IngameDisconnect()
    {
        yield return new WaitForSeconds(1);
        // A single-player manager means a single-player match. If a mission is active, the
        // ConnectMenuSP object is destroyed and "LOGIN" loads. Otherwise the single-player menu
        // loads. With no manager at all, the code goes back to "Main".
        if (SinglePlayerGameManagerSP.Instance)
        {
            if (!string.IsNullOrEmpty(MissionHandler.m_curMissionID))
            {
                Destroy(ConnectMenuSP.instance.gameObject);
                Application.LoadLevel("LOGIN");
            }
            else
            {
                Application.LoadLevel("Singleplayer menu");
            }
        }
        else
        {
            Application.LoadLevel("Main");
        }
    }

    void OnLevelWasLoaded(int level)
    {
        // Resets both static flags on every scene load, so they only carry across calls within one
        // scene.
        once = false;
        WeaponSlotSP.once = false;
    }
}
