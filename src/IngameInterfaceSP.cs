/*
 * Drives the in-game HUD and menu screens: it switches which panels are active through SetScreen,
 * opens and closes the scoreboard with Tab, keeps scoreboard rows in step with player joins,
 * kills, deaths and departures, and shows upgrade-point gains as a short popup. Screen changes
 * also set the pause flag on RoomMultiplayerMenuSP and the cursor lock on GameResourcesSP, so the
 * HUD and game state change together. Awake must run first, because it publishes the static
 * instance and turns the component off in "Sp" modes. Which scoreboard gets used depends on the
 * gameMode string, checked against fixed lists of mode names.
 */
using System.Collections.Generic;
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.UI;

public class IngameInterfaceSP : MonoBehaviour
{
    /// <summary>
    /// The screens of SetScreen(int) that buttons name.
    /// </summary>
    public enum IngameScreens
    {
        /// <summary>
        /// Each value is cast to int and passed to SetScreen(int), so it must match a case label
        /// there: -1 hides the panels, 2 is settings and 8 is team select.
        /// </summary>
        Blank = -1,
        Settings = 2,
        TeamPicker = 8
    }

    public ScoreBoardSP ScoreBoard;
    public ScoreboardDMSP DMBoard;
    public GameObject TDMCharacterSelect;
    public Text bestTeamTDMText;
    public Text TDMBestTeamKills;
    public GameObject bestTeamTDMContainer;
    public Text dmScoreboardTitle;
    public Text expForKillText;
    public Text upgradePointsText;
    public List<GameObject> objectsToDisableFromTabMenuWaveZombies = new List<GameObject>();
    public bool headshot = false;
    /// <summary>
    /// Assigned in Awake by the most recently woken instance, with no check for an earlier one.
    /// </summary>
    public static IngameInterfaceSP instance;
    public InGameWinScreenSP WinScreen;
    public GameObject Menu;
    public GameObject Scores;
    public GameObject ScoresDM;
    public GameObject Settings;
    public GameObject TeamAbuton;
    public GameObject TeamBbuton;
    public GameObject Character;
    public GameObject InitalCharacterChooserZombies;
    public GameObject InitalCharacterChooserZombiesTeamHumans;
    public GameObject InitalCharacterChooserZombiesTeamZombies;
    public GameObject InitalCharacterChooserWeapons;
    public GameObject MyWeapons;
    public GameObject TimeAndScoresTDM;
    public GameObject TimeAndScoresDM;
    public Text Time;
    public Text TeamAScore;
    public Text TeamBScore;
    public Text TimeDM;
    public Text BestPlayerScore;
    public Text BestPlayerKills;
    public Text QualityLevel;
    public Slider Sensitivity;
    public Text WinText;
    public AudioClip WinSound;
    public AudioClip LoseSound;
    public AudioClip DrawSound;
    public AudioClip firstZombieSound;
    public Image VehicleCrosshair;
    public Image ReloadingSprite;

    /// <summary>
    /// Public, so the Inspector or other code can write it directly; that skips the upgradePoints
    /// setter and gives no popup or label refresh.
    /// </summary>
    public int _upgradePoints = 1000;
    public Image VehicleScope;

    [HideInInspector]
    public int curScreen = -1;

    public GameObject waveModeUiParent;

    public int upgradePoints
    {
        get { return _upgradePoints; }
        set
        {
            // Only a rise gives the popup; spending points just refreshes the label below. For
            // example, going from 1000 to 1150 shows "+$150", or "+$150 HEADSHOT !!!" when
            // headshot was set.
            if (value > _upgradePoints)
            {
                if (headshot)
                {
                    expForKillText.text = "+$" + (value - _upgradePoints).ToString()+"<color=red> HEADSHOT !!!</color>";
                    // The headshot flag is used up by one gain, so the next kill shows the plain
                    // text unless the flag is set again.
                    headshot = false;
                }
                else
                {
                    expForKillText.text = "+$" + (value - _upgradePoints).ToString();
                }
                expForKillText.gameObject.SetActive(true);
                // Hands HideExpForKillPopup and the value 2 to
                // SinglePlayerGameManagerSP.WaitForSecondsRealtime so the popup is hidden again;
                // each gain starts its own coroutine.
                StartCoroutine(
                    SinglePlayerGameManagerSP.WaitForSecondsRealtime(2, HideExpForKillPopup));
            }

            upgradePointsText.text = "$ " + value.ToString();
            // The label is written before the backing field, while the setter reads _upgradePoints
            // for the difference, so the difference above is always worked out against the old
            // total.
            _upgradePoints = value;
        }
    }

    void HideExpForKillPopup()
    {
        expForKillText.gameObject.SetActive(false);
    }

    void Awake()
    {
        // Set before the mode check so that even a disabled instance can be reached through
        // instance.
        instance = this;

        if (ConnectMenuSP.instance.gameMode.Contains("Sp"))
        {
            // Turning the component off stops Update and FixedUpdate from handling Tab, and the
            // label below is never set up.
            enabled = false;

            return;
        }

        if (instance != null)
        {
            Debug.Log("Initialized");
        }

        // Uses the "Upgrade points: " format, and the setter later replaces it with "$ " plus the
        // value.
        upgradePointsText.text = "Upgrade points: " + _upgradePoints.ToString();
    }

    public void ShowCrosshair(Sprite crosshairSprite)
    {
        VehicleCrosshair.sprite = crosshairSprite;
        // The sprite is assigned before the Image is turned on, so the old sprite never shows for
        // a frame.
        VehicleCrosshair.enabled = true;
    }

    public void HideCrosshair()
    {
        VehicleCrosshair.enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        FeedScoreboard();
        // Opens screen 1 (scoreboard or win screen) at start only when the mode is none of the
        // nine listed names; the listed modes start with the panels as they were set up in the
        // scene.
        if (RoomMultiplayerMenuSP.instance.gameMode!="TDM"&& RoomMultiplayerMenuSP.instance.gameMode != "Zombies" && RoomMultiplayerMenuSP.instance.gameMode != "PropHunt" &&
            RoomMultiplayerMenuSP.instance.gameMode != "DM" && RoomMultiplayerMenuSP.instance.gameMode != "WaveZombies"
            && RoomMultiplayerMenuSP.instance.gameMode != "YouVsZombie" && RoomMultiplayerMenuSP.instance.gameMode != "YouVsSoldier"
            && RoomMultiplayerMenuSP.instance.gameMode != "GunGame" && RoomMultiplayerMenuSP.instance.gameMode != "FindObject")
            SetScreen(1);
    }

    // Update is called once per frame
    void Update()
    {
        // The Tab scoreboard toggle runs only while no vehicle, buy or gun-buy menu is open; with
        // one open, Tab goes to the else-if branch below and closes the buy menus.
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Tab) &&
            !BuyVehicleMenu.Instance.buyMenu.activeInHierarchy && !RoomMultiplayerMenuSP.instance.buyMenu.activeInHierarchy &&
            !RoomMultiplayerMenuSP.instance.buyGunMenu.activeInHierarchy)
        {
            // Hides the weapons grid while a character or weapon chooser is open, before the
            // branches below run and may turn it back on.
            if (InitalCharacterChooserZombiesTeamHumans.activeInHierarchy||
                InitalCharacterChooserZombiesTeamZombies.activeInHierarchy||
                InitalCharacterChooserWeapons.activeInHierarchy)
                RoomMultiplayerMenuSP.instance.weaponsAvailableGrid.SetActive(false);
         
            // Tab has three outcomes: with the weapon list open it closes everything; when not on
            // screen 1 it pauses and shows the scoreboard; on screen 1 it goes back to play, but
            // not while the win screen is up.
            if (MyWeapons.activeInHierarchy)
            {
                RoomMultiplayerMenuSP.instance.isPaused = false;
                GameResourcesSP.instance.CursorLocked = true;
                RoomMultiplayerMenuSP.instance.weaponsAvailableGrid.SetActive(true);
                SetScreen(IngameScreens.Blank);
            }
            else if (curScreen != 1)
            {
                FeedScoreboard();
                RoomMultiplayerMenuSP.instance.isPaused = true;
                RoomMultiplayerMenuSP.instance.weaponsAvailableGrid.SetActive(false);
                SetScreen(1);
            }
            else
            {
                // Keeps the win screen from being closed with Tab after a round ends.
                if (WinScreen.gameObject.activeInHierarchy == false)
                {
                    RoomMultiplayerMenuSP.instance.isPaused = false;
                    GameResourcesSP.instance.CursorLocked = true;
                    RoomMultiplayerMenuSP.instance.weaponsAvailableGrid.SetActive(true);
                    SetScreen(IngameScreens.Blank);
                }
            }
        }
        else if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Tab))
        {
            // Both buy-menu singletons are checked before HideMenu is called;
            // BuyVehicleMenu.Instance is called without a check, so it has to exist in the scene.
            if(MultiplayerBuyGunMenuSP.Instance)
                MultiplayerBuyGunMenuSP.Instance.HideMenu();
            
            if(SingletonSP<MultiplayerBuyAmmoAndHpSP>.Instance)
                SingletonSP<MultiplayerBuyAmmoAndHpSP>.Instance.HideMenu();
            
            BuyVehicleMenu.Instance.HideMenu();
        }
        
        
    }

    void FixedUpdate()
    {
        // Runs every physics step, so the weapons grid stays hidden while a scoreboard or chooser
        // is visible, even if other code turns it on in between.
        if (Scores.activeInHierarchy || ScoresDM.activeInHierarchy ||
            InitalCharacterChooserZombiesTeamHumans.activeInHierarchy || InitalCharacterChooserZombiesTeamZombies.activeInHierarchy ||
            InitalCharacterChooserWeapons.activeInHierarchy)
            RoomMultiplayerMenuSP.instance.weaponsAvailableGrid.SetActive(false);
        
    }


    public void PlayerJoinedTeam(PlayerDataSP pd)
    {
        // Removes any row the player already has, so joining again or switching teams leaves one
        // row and not two.
        if (pd.scorePlayerSlot)
        {
            Destroy(pd.scorePlayerSlot.gameObject);
        }

        // Team modes get a row on the two-team board and free-for-all modes on the DM board; any
        // other mode adds no row but still refreshes the team counts.
        if (RoomMultiplayerMenuSP.instance.gameMode == "TDM" || RoomMultiplayerMenuSP.instance.gameMode == "Zombies" || RoomMultiplayerMenuSP.instance.gameMode == "PropHunt")
        {
            ScoreBoard.AddPlayerSlot(pd);
        }
        else if (RoomMultiplayerMenuSP.instance.gameMode == "DM" || RoomMultiplayerMenuSP.instance.gameMode == "WaveZombies"
            || RoomMultiplayerMenuSP.instance.gameMode == "YouVsZombie" || RoomMultiplayerMenuSP.instance.gameMode == "YouVsSoldier"
            || RoomMultiplayerMenuSP.instance.gameMode == "GunGame" || RoomMultiplayerMenuSP.instance.gameMode == "FindObject")
        {
            DMBoard.AddPlayerSlot(pd);
        }

        UpdatePlayerCount();
    }

    public void PlayerKilled(PlayerDataSP pd)
    {
        // Needs pd.scorePlayerSlot to be set, which PlayerJoinedTeam sets up by way of
        // AddPlayerSlot; it copies the current kill total and does not add to it.
        pd.scorePlayerSlot.Kills.text = pd.kills.ToString();
    }

    public void PlayerDied(PlayerDataSP pd)
    {
        pd.scorePlayerSlot.Deaths.text = pd.deaths.ToString();
    }

    public void PlayerLeft(PlayerDataSP pd)
    {
        // Any exception from destroying the row or removing the entry is caught and ignored, so
        // the caller goes on either way.
        try
        {
            if (pd.scorePlayerSlot)
            {
                Debug.Log("Player data scoreboard slot found!");

                Destroy(pd.scorePlayerSlot.gameObject);

                // The player is taken out of playerData by name, and only when a scoreboard row
                // existed.
                RoomMultiplayerMenuSP.instance.playerData.Remove(pd.name);

                Debug.Log("Player data removed");
            }
        }
        catch
        {
        }
    }

    public void FeedScoreboard()
    {
       
    }

    public void UpdateScores()
    {
        // Only clears the rows under each board's content transforms; rows come back only when
        // players are added again through PlayerJoinedTeam.
        if (RoomMultiplayerMenuSP.instance.gameMode == "TDM" || RoomMultiplayerMenuSP.instance.gameMode == "Zombies" || RoomMultiplayerMenuSP.instance.gameMode == "PropHunt")
        {
            foreach (Transform child in ScoreBoard.TeamAContent)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in ScoreBoard.TeamBContent)
            {
                Destroy(child.gameObject);
            }
        }
        else if (RoomMultiplayerMenuSP.instance.gameMode == "DM" || RoomMultiplayerMenuSP.instance.gameMode == "WaveZombies"
            || RoomMultiplayerMenuSP.instance.gameMode == "YouVsZombie" || RoomMultiplayerMenuSP.instance.gameMode == "YouVsSoldier"
            || RoomMultiplayerMenuSP.instance.gameMode == "GunGame" || RoomMultiplayerMenuSP.instance.gameMode == "FindObject")
        {
            foreach (Transform child in DMBoard.ScrollContent)
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void UpdatePlayerCount()
    {
        // Writes team name and count, for example "Red: 3", to the two-team board even in
        // free-for-all modes.
        ScoreBoard.TeamAName.text = RoomMultiplayerMenuSP.instance.team_1.teamName + ": " + RoomMultiplayerMenuSP.instance.team1Count.ToString();
        ScoreBoard.TeamBName.text = RoomMultiplayerMenuSP.instance.team_2.teamName + ": " + RoomMultiplayerMenuSP.instance.team2Count.ToString();
    }

    public void SetScreen(IngameScreens screen)
    {
        SetScreen((int)screen);
    }

    public void SetScreen(int i)
    {
        // Stored before the switch, so an early return or a number with no case still changes
        // curScreen and what Tab does next.
        curScreen = i;
        switch (i)
        {
            // Hide-all leaves the Scores panel as it is, and does nothing once the game is over.
            case -1:
                //hide all

                if (RoomMultiplayerMenuSP.instance.gameOver)
                    return;

                if (Menu) Menu.SetActive(false);
                if (Settings) Settings.SetActive(false);

                if (TeamAbuton) TeamAbuton.SetActive(false);
                if (TeamBbuton) TeamBbuton.SetActive(false);
                if (Character) Character.SetActive(false);

                if (MyWeapons) MyWeapons.SetActive(false);
                if (WinScreen) WinScreen.Hide();
                RoomMultiplayerMenuSP.instance.isPaused = false;
                GameResourcesSP.instance.CursorLocked = true;
                break;

            case 0:
                //main menu

                if (RoomMultiplayerMenuSP.instance.gameOver)
                    return;

                GameResourcesSP.instance.CursorLocked = false;
                if (Menu) Menu.SetActive(true);
                if (Settings) Settings.SetActive(false);

                if (TeamAbuton) TeamAbuton.SetActive(false);
                if (TeamBbuton) TeamBbuton.SetActive(false);
                if (Character) Character.SetActive(false);

                if (MyWeapons) MyWeapons.SetActive(false);
                if (WinScreen) WinScreen.Hide();
                RoomMultiplayerMenuSP.instance.isPaused = true;
                break;

            // After the round has ended, screen 1 shows the win screen in place of the menu and
            // scoreboard.
            case 1:
                //team screen
                if (RoomMultiplayerMenuSP.instance.roundEnded)
                {
                    GameResourcesSP.instance.CursorLocked = false;
                    if (WinScreen) WinScreen.Show();

                    if (TeamAbuton) TeamAbuton.SetActive(false);
                    if (TeamBbuton) TeamBbuton.SetActive(false);
                    if (Character) Character.SetActive(false);

                    if (MyWeapons) MyWeapons.SetActive(false);
                }
                else
                {
                    if (Menu) Menu.SetActive(true);
                    if (Scores) Scores.SetActive(true);
                    if (Settings) Settings.SetActive(false);

                    if (TeamAbuton) TeamAbuton.SetActive(false);
                    if (TeamBbuton) TeamBbuton.SetActive(false);
                    if (Character) Character.SetActive(false);

                    if (MyWeapons) MyWeapons.SetActive(false);

                    GameResourcesSP.instance.CursorLocked = false;
                    if (WinScreen) WinScreen.Hide();
                }
                break;

            // Cases 2 and 5 do the same thing: only the settings panel is left visible and the
            // cursor is freed.
            case 2:
                //settings
                if (Menu) Menu.SetActive(false);
                if (Scores) Scores.SetActive(false);
                if (Settings) Settings.SetActive(true);

                if (TeamAbuton) TeamAbuton.SetActive(false);
                if (TeamBbuton) TeamBbuton.SetActive(false);
                if (Character) Character.SetActive(false);

                if (MyWeapons) MyWeapons.SetActive(false);

                GameResourcesSP.instance.CursorLocked = false;
                if (WinScreen) WinScreen.Hide();
                break;

            // Hides only the menu, scoreboard, settings and win screen, and leaves the team
            // buttons, weapon list and cursor as they are.
            case 3:
                //game over
                if (Menu) Menu.SetActive(false);
                if (Scores) Scores.SetActive(false);
                if (Settings) Settings.SetActive(false);
                if (WinScreen) WinScreen.Hide();
                break;

            case 4:
                //end of round
                GameResourcesSP.instance.CursorLocked = false;
                if (Menu) Menu.SetActive(false);
                if (Scores) Scores.SetActive(false);
                if (Settings) Settings.SetActive(false);

                if (TeamAbuton) TeamAbuton.SetActive(false);
                if (TeamBbuton) TeamBbuton.SetActive(false);
                if (Character) Character.SetActive(false);

                if (MyWeapons) MyWeapons.SetActive(false);
                if (WinScreen) WinScreen.Show();
                break;

            case 5:
                //settings
                if (Menu) Menu.SetActive(false);
                if (Scores) Scores.SetActive(false);
                if (Settings) Settings.SetActive(true);

                if (TeamAbuton) TeamAbuton.SetActive(false);
                if (TeamBbuton) TeamBbuton.SetActive(false);
                if (Character) Character.SetActive(false);

                if (MyWeapons) MyWeapons.SetActive(false);

                GameResourcesSP.instance.CursorLocked = false;
                if (WinScreen) WinScreen.Hide();
                break;

            // Cases 6 and 7 differ only in which team button is shown next to the character panel.
            case 6:
                //Team A select
                if (Menu) Menu.SetActive(false);
                if (Scores) Scores.SetActive(false);
                if (Settings) Settings.SetActive(false);

                if (TeamAbuton) TeamAbuton.SetActive(true);
                if (TeamBbuton) TeamBbuton.SetActive(false);
                if (Character) Character.SetActive(true);

                if (MyWeapons) MyWeapons.SetActive(false);

                GameResourcesSP.instance.CursorLocked = false;
                if (WinScreen) WinScreen.Hide();
                break;

            case 7:
                //Team B select
                if (Menu) Menu.SetActive(false);
                if (Scores) Scores.SetActive(false);
                if (Settings) Settings.SetActive(false);

                if (TeamAbuton) TeamAbuton.SetActive(false);
                if (TeamBbuton) TeamBbuton.SetActive(true);
                if (Character) Character.SetActive(true);

                if (MyWeapons) MyWeapons.SetActive(false);

                GameResourcesSP.instance.CursorLocked = false;
                if (WinScreen) WinScreen.Hide();
                break;

            // Once the round has ended, only the team A button, character panel and weapon list
            // are changed, and the menu, cursor and win screen stay as the end-of-round screen
            // left them.
            case 8:
                //team select
                if (RoomMultiplayerMenuSP.instance.roundEnded)
                {
                    if (TeamAbuton) TeamAbuton.SetActive(true);
                    if (TeamBbuton) TeamBbuton.SetActive(false);
                    if (Character) Character.SetActive(true);

                    if (MyWeapons) MyWeapons.SetActive(false);
                }
                else
                {
                    if (Menu) Menu.SetActive(false);
                    if (Scores) Scores.SetActive(false);
                    if (Settings) Settings.SetActive(false);

                    if (TeamAbuton) TeamAbuton.SetActive(true);
                    if (TeamBbuton) TeamBbuton.SetActive(false);
                    if (Character) Character.SetActive(true);

                    if (MyWeapons) MyWeapons.SetActive(false);

                    GameResourcesSP.instance.CursorLocked = false;
                    if (WinScreen) WinScreen.Hide();
                }
                break;

            case 9:
                //weapon select
                if (Menu) Menu.SetActive(false);
                if (Scores) Scores.SetActive(false);
                if (Settings) Settings.SetActive(false);

                if (TeamAbuton) TeamAbuton.SetActive(false);
                if (TeamBbuton) TeamBbuton.SetActive(false);
                if (Character) Character.SetActive(false);

                if (MyWeapons) MyWeapons.SetActive(true);

                GameResourcesSP.instance.CursorLocked = false;
                if (WinScreen) WinScreen.Hide();
                break;

            // Shows the menu with the cursor free but sets the game unpaused, unlike case 0, which
            // pauses.
            case 10:
                //end game screen
                if (Menu) Menu.SetActive(true);
                if (Settings) Settings.SetActive(false);
                if (MyWeapons) MyWeapons.SetActive(false);

                GameResourcesSP.instance.CursorLocked = false;
                if (WinScreen) WinScreen.Hide();
                RoomMultiplayerMenuSP.instance.isPaused = false;
                break;
        }
    }
}
