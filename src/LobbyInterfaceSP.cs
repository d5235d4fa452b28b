/*
 * Drives the lobby menu: SetScreen(int) switches among the lobby panels by turning each one on or
 * off, and the other methods fill those panels with data from the AuthenticationSP, ConnectMenuSP
 * and GameResourcesSP singletons. On Start the profile header is fed, and a guest may get a login
 * prompt; answering it either opens screen 11 and logs in with the remembered credentials or wipes
 * them. The leaderboard screen picks which scroll content RankingScrollRectContent points at
 * before asking AuthenticationSP for that board, and FeedRanking fills whatever content
 * SetScreen(2) last chose. Map browsing moves ConnectMenuSP's selectedMap index, which
 * UpdateMapPreview then reads to show the map name and picture.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LobbyInterfaceSP : MonoBehaviour {

    /// <summary>
    /// The screens of SetScreen(int); BestPlayers and LeaderBoard are both the leaderboards, and a
    /// guest's BestPlayersGuest is the login screen.
    /// </summary>
    public enum LobbyScreens
    {
        Loadout = -1,
        Create = 0,
        Find = 1,
        LeaderBoard = 2,
        BestPlayers = 2,
        MenuSettings = 3,
        ChangeRegion = 4,
        HowToPlay = 5,
        Credits = 6,
        /// <summary>
        /// Factions (7) and TeamA (8) show the same panels in SetScreen: the character with only
        /// the team A button.
        /// </summary>
        Factions = 7,
        TeamA = 8,
        TeamB = 9,
        TeamZombans = 10,
        /// <summary>
        /// Its value 11 opens the Login panel, and LoginPromptResponed uses the raw number 11 for
        /// the same screen.
        /// </summary>
        BestPlayersGuest = 11
    }

    /// <summary>
    /// Refreshed through its Feed() each time the Create screen opens.
    /// </summary>
    public IntegerSettingControllerSP RoundTime;
    public GameObject MaxZombiePerTeamTdmDm;
    public GameObject MaxBotSoldierPerTeamTdmDm;
    public GameObject YouVsSoldierMaxBotSoldierPerPlayer;
    public GameObject YouVsZombieMaxZombiePerPlayer;
    public GameObject YouZombieMaxZombiePerPlayer;
    public GameObject WaveMaxZombiePerPlayer;
    public GameObject MaxPlayersTdmDmYouZombie;
    public GameObject MaxPlayersWave;
    public GameObject MaxPlayersYouVsSoldier;
    public GameObject MaxPlayersYouVsZombie;
    public GameObject MaxPlayersPropHunt;
    public GameObject TimePropHunt;
    public GameObject TimeYouZombie;
    public GameObject ObjectFind;
    public GameObject TdmKillNumber;
    public GameObject DmKilNumber;
    public GameObject BotKillNumber;
    public GameObject ZmKillNumber;
    /// <summary>
    /// Set in Awake; it is the static handle other scripts use to reach the lobby, and a second
    /// lobby waking up replaces it.
    /// </summary>
    public static LobbyInterfaceSP instance;
    /// <summary>
    /// Mode preselected on the Create screen when PlayerPrefs holds no LastSelectedGameMode; it
    /// must equal some button's ModeToSet, or no mode gets clicked.
    /// </summary>
    public string defaultGameMode = "DM";
    public GameObject Loadout;
    public GameObject Character;
    public GameObject TeamAbuton;
    public GameObject TeamBbuton;
    public GameObject TeamZombiesButton;
    public GameObject Create;
    public GameObject Find;
    public GameObject Login;
    public GameObject Players;
    public GameObject Settings;
    public GameObject ChangeRegion;
    public GameObject HowToPlay;
    public GameObject LoginPrompt;
    public GameObject Credits;
    public InputField PlayerName;
    public Slider ExperienceBar;
    public Text Level;
    public Text Rank;
    public Text PlayersPlaying;
    public Text playersOnline;
    public Text openRooms;
    public Text LobbyInfo;
    public GameObject MatchSlot;
    /// <summary>
    /// Its child rows are destroyed by FeedMatchList each time the Find screen opens.
    /// </summary>
    public Transform FindMatchScrollRectContent;
    public GameObject RankingSlot;
    /// <summary>
    /// Reassigned by SetScreen(2) to the content of the WLR or KDR board, so FeedRanking fills
    /// whichever board was chosen last; before that it holds the inspector value.
    /// </summary>
    public Transform RankingScrollRectContent;
    public InputField MatchName;
    public InputField MatchPassword;
    public Text MapName;
    public Image MapPreview;
    /// <summary>
    /// Last value passed to SetScreen, even one that no case handles; Update reads it to tell when
    /// the Find screen (1) is open.
    /// </summary>
    int curScreen;
    public Text QualityLevel;
    public Slider Sensitivity;
    public Image RankSprite;
    /// <summary>
    /// Chooses the board SetScreen(2) shows and requests, "WLR" or "KDR"; any other value opens
    /// Players without showing or requesting either board.
    /// </summary>
    public string activeLeaderboardId = "KDR";

    public GameObject winLossLeaderboard;
    public Transform winLossLeaderboardContent;
    public GameObject killDeathLeaderboard;
    public Transform killDeathLeaderboardContent;

    // Use this for initialization
    void Awake()
    {
        // Unity runs Awake on every object in a scene before any Start, so the handle is set
        // before other Start methods use it.
        instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        // Turning each of these on and then off lets Unity run its components' Awake and OnEnable,
        // which need an active object, yet leaves all four hidden until screens 7 to 10 show them.
        Character.SetActive(true);
        TeamAbuton.SetActive(true);
        TeamBbuton.SetActive(true);
        TeamZombiesButton.SetActive(true);
        Character.SetActive(false);
        TeamAbuton.SetActive(false);
        TeamBbuton.SetActive(false);
        TeamZombiesButton.SetActive(false);
        // A guest on a device where an account logged in before is asked once to log in with it.
        if (PlayerPrefs.GetInt ("PromptLogin") == 1 && AuthenticationSP.instance.MyAccount.IsGuest && !ConnectMenuSP.instance.promptLoginOnce) {
            // The flag lives on ConnectMenuSP, so later Start calls skip the prompt while that
            // object keeps it set.
            ConnectMenuSP.instance.promptLoginOnce = true;
            LoginPrompt.SetActive (true);
        }
        // The player's profile shows as soon as the lobby opens.
        Feed();
    }

    /// <summary>
    /// Prompt player to decide in logging in or not, based on how the player started the game.
    /// </summary>
    public void LoginPromptResponed(bool login) {
        // Yes opens the Login panel and logs in with the remembered credentials, leaving
        // PromptLogin as it is.
        if (login) {
            SetScreen (11);
            AuthenticationSP.instance.Login(PlayerPrefs.GetString ("RememberedUsername"), PlayerPrefs.GetString ("RememberedPassword"));
            LoginPrompt.SetActive (false);
        }
        else {
            // No sets PromptLogin to 0 and empties the remembered credentials, so the check in
            // Start fails until something sets PromptLogin back to 1.
            LoginPrompt.SetActive (false);
            PlayerPrefs.SetInt ("PromptLogin", 0);
            PlayerPrefs.SetString ("RememberedUsername", string.Empty);
            PlayerPrefs.SetString ("RememberedPassword", string.Empty); 
        }
    }

    public void ChangePlayerName()
    {
    }

    /// <summary>
    /// Fills the profile header from AuthenticationSP.instance.MyAccount; each call overwrites the
    /// name, bar, rank text and rank sprite.
    /// </summary>
    public void Feed()
    {
        // A stored non-empty CustomName wins only for a non-guest account; a guest always sees its
        // username.
        if (PlayerPrefs.HasKey("CustomName") && !string.IsNullOrEmpty(PlayerPrefs.GetString("CustomName")) && !AuthenticationSP.instance.MyAccount.IsGuest)
        {
            PlayerName.text = PlayerPrefs.GetString("CustomName");
        }
        else
        {
            // Keeps the text before the first '@': "abc@def" gives "abc", and a username with no
            // '@' is kept whole, since Split then returns one element.
            PlayerName.text = AuthenticationSP.instance.MyAccount.username.Split("@".ToCharArray())[0];
        }
        // The bar's full length is baseExp times level: with baseExp 100 at level 3 the max is
        // 300, so 150 experience fills half the bar, and the Slider clamps any experience above
        // the max.
        ExperienceBar.maxValue = GameResourcesSP.instance.baseExp * AuthenticationSP.instance.MyAccount.level;
        ExperienceBar.value = AuthenticationSP.instance.MyAccount.experience;
        ExperienceBar.transform.Find("Experience").gameObject.GetComponent<Text>().text = "Experiance: " + AuthenticationSP.instance.MyAccount.experience.ToString();
        // The rank number shown is the account level, and the rank sprite is picked from that same
        // level.
        Rank.text = "Rank: #" + AuthenticationSP.instance.MyAccount.level.ToString();
        RankSprite.sprite = GameResourcesSP.instance.GetRankSpriteByLevel(AuthenticationSP.instance.MyAccount.level);
    }

    /// <summary>
    /// Rebuilds the ranking list under RankingScrollRectContent, one RankingSlot row per account in
    /// array order.
    /// </summary>
    public void FeedRanking(AccountSP[] accounts)
    {
        foreach (Transform child in RankingScrollRectContent)
        {
            // Destroy takes effect later in the frame, so the old rows still sit in the hierarchy
            // while the new ones are added after them.
            Destroy(child.gameObject);
        }
        foreach (AccountSP account in accounts)
        {
            GameObject spot = Instantiate(RankingSlot, Vector3.zero, Quaternion.identity);
            spot.transform.SetParent( RankingScrollRectContent.transform);
            // Appending each row last keeps the list in the order of the accounts array.
            spot.transform.SetAsLastSibling();
            spot.GetComponent<RankingPlayerSpotSP>().account = account;
            // The account is set before Feed so the row draws from this account.
            spot.GetComponent<RankingPlayerSpotSP>().Feed();
        }
    }
    void LateUpdate()
    {
        // LateUpdate runs after every Update of the frame, so whatever set the flag earlier in the
        // frame, it ends each frame false while this lobby is enabled.
        GameResourcesSP.instance.CursorLocked = false;
    }
    
    /// <summary>
    /// Seconds spent on the Find screen: Update adds each frame's deltaTime while curScreen is 1
    /// and zeroes it on any other screen.
    /// </summary>
    float ServerListTimer;
    void Update()
    {
        if (curScreen == 1)
        {
            ServerListTimer += Time.deltaTime;
        }
        else
        {
            ServerListTimer = 0;
        }
    }

    /// <summary>
    /// Clears the match rows and writes the connected region into LobbyInfo; for region "us" the
    /// text reads "&gt; Lobby -&gt; us".
    /// </summary>
    public void FeedMatchList()
    {
        // Any exception in the block is swallowed, so the calling SetScreen(1) still finishes.
        try
        {
            foreach (Transform child in FindMatchScrollRectContent.transform)
                Destroy(child.gameObject);

            LobbyInfo.text = "> Lobby -> " + ConnectMenuSP.instance.regionConnected;
        }
        catch { }
    }

    /// <summary>
    /// Lets a button pass a LobbyScreens value; after the cast, LeaderBoard and BestPlayers both
    /// reach case 2.
    /// </summary>
    public void SetScreen(LobbyScreens screen)
    {
        SetScreen((int)screen);
    }

    /// <summary>
    /// Every handled case sets each screen panel on or off, so the result does not depend on the
    /// previous screen; a value with no case, such as 12, only changes curScreen and leaves the
    /// panels as they were.
    /// </summary>
    public void SetScreen(int i)
    {
        curScreen = i;
        switch (i)
        {
            case -1:
                
                Loadout.SetActive(true);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                break;
            case 0:
                
                Loadout.SetActive(false);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                // Reselects the mode saved in LastSelectedGameMode, or else defaultGameMode: the
                // first Create child button whose ModeToSet matches gets a simulated click with an
                // empty PointerEventData and is flagged SetSelectedOnStart, and with no match
                // nothing is clicked.
                if (PlayerPrefs.HasKey ("LastSelectedGameMode")) {
                    SetGameModeButtonSP [] gamemodeButtons = Create.transform.GetComponentsInChildren<SetGameModeButtonSP> ();
                    foreach (SetGameModeButtonSP gametMode in gamemodeButtons) {
                        if (gametMode.ModeToSet == PlayerPrefs.GetString ("LastSelectedGameMode")) {
                            gametMode.OnPointerClick (new PointerEventData(null));
                            gametMode.gameObject.GetComponent<MenuButtonSP> ().SetSelectedOnStart = true;
                            break;
                        }
                    }
                } else {
                    SetGameModeButtonSP [] gamemodeButtons = Create.transform.GetComponentsInChildren<SetGameModeButtonSP> ();
                    foreach (SetGameModeButtonSP gametMode in gamemodeButtons) {
                        if (gametMode.ModeToSet == defaultGameMode) {
                            gametMode.OnPointerClick (new PointerEventData(null));
                            gametMode.gameObject.GetComponent<MenuButtonSP> ().SetSelectedOnStart = true;
                            break;
                        }
                    }
                }
                // Create is shown only after the mode is reselected, and the match name is reset
                // to ConnectMenuSP's newRoomName each time, replacing any name typed before.
                Create.SetActive(true);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                MatchName.text = ConnectMenuSP.instance.newRoomName;
                RoundTime.Feed();
                break;
            case 1:
                
                Loadout.SetActive(false);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(true);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                // The match list and header are rebuilt each time the Find screen opens, and from
                // here Update starts counting ServerListTimer.
                FeedMatchList();
                break;
            case 2:
                
                Loadout.SetActive(false);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(true);
                Login.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                // The chosen board's content becomes RankingScrollRectContent before the request
                // goes out, so FeedRanking fills the board that is visible.
                if (activeLeaderboardId == "WLR") {
                    RankingScrollRectContent = winLossLeaderboardContent;
                    winLossLeaderboard.SetActive (true);
                    killDeathLeaderboard.SetActive (false);
                    AuthenticationSP.instance.GetLeaderboard ("WLR");
                } else if (activeLeaderboardId == "KDR") {
                    RankingScrollRectContent = killDeathLeaderboardContent;
                    winLossLeaderboard.SetActive (false);
                    killDeathLeaderboard.SetActive (true);
                    AuthenticationSP.instance.GetLeaderboard ("KDR");
                }

                break;
            case 3:
                
                Loadout.SetActive(false);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(true);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                break;
            case 4:
                
                Loadout.SetActive(false);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(true);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                break;
            case 5:
                
                Loadout.SetActive(false);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(true);
                Credits.SetActive(false);
                Login.SetActive(false);
                break;
            case 6:
                
                Loadout.SetActive(false);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(true);
                Login.SetActive(false);
                break;
            case 7:
                
                // Shows the same panels as TeamA (8): the character and the team A button only.
                Loadout.SetActive(false);
                Character.SetActive(true);
                TeamAbuton.SetActive(true);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                break;
            case 8:
                
                Loadout.SetActive(false);
                Character.SetActive(true);
                TeamAbuton.SetActive(true);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                break;
            case 9:
                
                Loadout.SetActive(false);
                Character.SetActive(true);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(true);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                break;
            case 10:
                
                Loadout.SetActive(false);
                // Screens 9 and 10 differ from 8 only in which team button shows beside the
                // character.
                Character.SetActive(true);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(true);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                Login.SetActive(false);
                break;
            case 11:
                
                // Shows the Login panel, which LoginPromptResponed opens with the raw value 11.
                Loadout.SetActive(false);
                Character.SetActive(false);
                TeamAbuton.SetActive(false);
                TeamBbuton.SetActive(false);
                TeamZombiesButton.SetActive(false);
                Create.SetActive(false);
                Find.SetActive(false);
                Players.SetActive(false);
                Login.SetActive(true);
                Settings.SetActive(false);
                ChangeRegion.SetActive(false);
                HowToPlay.SetActive(false);
                Credits.SetActive(false);
                break;
        }
    }

    public void NextMap()
    {
        // Steps forward through ConnectMenuSP.allMaps and wraps around: with 3 maps, index 2 goes
        // back to 0.
        if (ConnectMenuSP.instance.selectedMap + 1 < ConnectMenuSP.instance.allMaps.Count)
            ConnectMenuSP.instance.selectedMap++;
        else
            ConnectMenuSP.instance.selectedMap = 0;
        UpdateMapPreview();
    }
    public void PreviousMap()
    {
        // Steps back and wraps around: with 3 maps, index 0 goes to 2.
        if (ConnectMenuSP.instance.selectedMap - 1 >= 0)
            ConnectMenuSP.instance.selectedMap--;
        else
            ConnectMenuSP.instance.selectedMap = ConnectMenuSP.instance.allMaps.Count - 1;
        UpdateMapPreview();
    }
    public void UpdateMapPreview()
    {
        // Reads the selected map's name and preview texture, so selectedMap must be a valid index
        // into allMaps.
        MapName.text = "Map: " + ConnectMenuSP.instance.allMaps[ConnectMenuSP.instance.selectedMap].mapName;
        // Wraps the whole texture, from (0,0) to its width and height, in a new Sprite with its
        // pivot at the bottom-left corner; a fresh Sprite is made on every call.
        Sprite s = Sprite.Create(ConnectMenuSP.instance.allMaps[ConnectMenuSP.instance.selectedMap].mapPreview, new Rect(0, 0, ConnectMenuSP.instance.allMaps[ConnectMenuSP.instance.selectedMap].mapPreview.width, ConnectMenuSP.instance.allMaps[ConnectMenuSP.instance.selectedMap].mapPreview.height), Vector2.zero);
        MapPreview.sprite = s;
    }
}
