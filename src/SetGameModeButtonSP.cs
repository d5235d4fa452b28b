/*
 * Lets the single-player lobby pick a game mode. Clicking one of these buttons stores its
 * ModeToSet and shows only the option panels that mode uses. OnPointerClick first switches
 * LobbyInterfaceSP's option objects on or off for the mode. It then writes the mode to
 * ConnectMenuSP.instance.gameMode, moves the check mark to this button, picks the time-option
 * list, asks each TimePlay IntegerSettingControllerSP to switch, and saves the mode to
 * PlayerPrefs. LobbyInterfaceSP.instance and ConnectMenuSP.instance must both exist when a click
 * arrives, because neither is null-checked.
 */
using GarterProtection;
using DalvoMex.Utilities.Unity.Singleton;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// One component per mode button. The buttons act as a radio group through their check marks.
/// OnPointerClick fires only if the scene has an EventSystem and this object has a raycast target.
/// </summary>
public class SetGameModeButtonSP : MonoBehaviour, IPointerClickHandler
{

    /// <summary>
    /// Mark shown while this button is the selected one. Clicking any button turns it on here and
    /// off on every other active button, so each button needs one assigned.
    /// </summary>
    public GameObject check;
    /// <summary>
    /// Compared by exact, case-sensitive equality, so a value like "tdm" falls to the else branch.
    /// Unity serializes this public field, so a value set in the Inspector replaces the "TDM"
    /// initializer.
    /// </summary>
    public string ModeToSet="TDM";
    /// <summary>
    /// Order matters: panels are toggled first, then the selected mode, check marks, time list,
    /// time controllers and saved preference are updated.
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
        // Nine mode names are recognised here. Any other value takes the else branch, which hides
        // every panel, yet the value is still stored as the game mode and saved below.
        if (ModeToSet == "Zombies" || ModeToSet == "WaveZombies" || ModeToSet == "DM" || ModeToSet == "TDM" || ModeToSet == "YouVsSoldier" || ModeToSet == "YouVsZombie" || ModeToSet == "GunGame" || ModeToSet == "FindObject"  || ModeToSet == "PropHunt")
        {
            // Hides every option panel first, so only the panels a branch below turns back on stay
            // visible. RoundTime is hidden here and in every branch, so no mode shows it.
            LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
            LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(false);
            LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(false);
            LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
            LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
            LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
            LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
            LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
            LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
            LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
            LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
            LobbyInterfaceSP.instance.BotKillNumber.SetActive(false);
            LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
            LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);

            // WaveZombies shows only its own two panels: MaxPlayersWave and
            // WaveMaxZombiePerPlayer. Like each branch below, it sets every panel explicitly, so
            // the result does not depend on the hide pass above or on the mode shown before.
            if (ModeToSet == "WaveZombies")
            {
              
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(true);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(true);

                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(false);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);
            }

            // Zombies shows three panels: the shared MaxPlayersTdmDmYouZombie, TimeYouZombie and
            // YouZombieMaxZombiePerPlayer. It does not show YouVsZombieMaxZombiePerPlayer, a
            // different panel used by YouVsZombie.
            if (ModeToSet == "Zombies")
            {
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(true);
                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(false);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(true);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(true);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);

            }

            // TDM shows four panels: the shared player count, both per-team bot panels
            // (MaxZombiePerTeamTdmDm and MaxBotSoldierPerTeamTdmDm) and TdmKillNumber.
            if (ModeToSet == "TDM")
            {
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(true);
                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(true);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(true);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(true);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);

            }

            // DM uses the same layout as TDM except that its kill-target panel is DmKilNumber
            // instead of TdmKillNumber.
            if (ModeToSet == "DM")
            {
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(true);
                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(true);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(true);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(true);
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(false); 
                LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);
            }

            // YouVsSoldier hides the shared MaxPlayersTdmDmYouZombie. It uses its own player-count
            // and bots-per-player panels plus BotKillNumber.
            if (ModeToSet == "YouVsSoldier")
            {
                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(true);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(true);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(true);
                LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);
            }

            // YouVsZombie mirrors YouVsSoldier: its own player-count and zombies-per-player
            // panels, with ZmKillNumber as the kill-target panel.
            if (ModeToSet == "YouVsZombie")
            {
                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(true);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(true);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(false);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.ZmKillNumber.SetActive(true);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);
            }
            
            // GunGame shows a single panel, the shared MaxPlayersTdmDmYouZombie player count. It
            // has no bot, time or kill-target panel.
            if (ModeToSet == "GunGame")
            {
                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(false);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(true);
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);
            }

            // FindObject reuses TDM's player-count and per-team panels and adds ObjectFind in
            // place of a kill-target panel.
            if (ModeToSet == "FindObject")
            {
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(true);
                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(true);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(true);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(true);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
                // Two statements share this line; the second hides ZmKillNumber.
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(false); LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);
            }
            // PropHunt hides everything except its own player-count and time panels. Its time
            // panel pairs with propHuntTimeOptions, chosen further down.
            if (ModeToSet == "PropHunt")
            {
                LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(false);
                LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(false);
                LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
                LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
                LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
                LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
                LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
                LobbyInterfaceSP.instance.BotKillNumber.SetActive(false); LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
                LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(true);
                LobbyInterfaceSP.instance.TimePropHunt.SetActive(true);
            }
        }
        else
        {
            // An unrecognised mode leaves no option panel visible at all.
            LobbyInterfaceSP.instance.RoundTime.gameObject.SetActive(false);
            LobbyInterfaceSP.instance.MaxZombiePerTeamTdmDm.gameObject.SetActive(false);
            LobbyInterfaceSP.instance.MaxBotSoldierPerTeamTdmDm.SetActive(false);
            LobbyInterfaceSP.instance.YouVsSoldierMaxBotSoldierPerPlayer.SetActive(false);
            LobbyInterfaceSP.instance.YouVsZombieMaxZombiePerPlayer.SetActive(false);
            LobbyInterfaceSP.instance.WaveMaxZombiePerPlayer.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersTdmDmYouZombie.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersWave.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersYouVsSoldier.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersYouVsZombie.SetActive(false);
            LobbyInterfaceSP.instance.TimeYouZombie.SetActive(false);
            LobbyInterfaceSP.instance.ObjectFind.SetActive(false);
            LobbyInterfaceSP.instance.YouZombieMaxZombiePerPlayer.SetActive(false);
            LobbyInterfaceSP.instance.TdmKillNumber.SetActive(false);
            LobbyInterfaceSP.instance.DmKilNumber.SetActive(false);
            LobbyInterfaceSP.instance.BotKillNumber.SetActive(false); LobbyInterfaceSP.instance.ZmKillNumber.SetActive(false);
            LobbyInterfaceSP.instance.MaxPlayersPropHunt.SetActive(false);
            LobbyInterfaceSP.instance.TimePropHunt.SetActive(false);
        }

        
        // Assigned for every value, recognised or not, so ConnectMenuSP can receive a mode none of
        // the branches above handled.
        ConnectMenuSP.instance.gameMode = ModeToSet;
        // Marks this button as selected before the loop clears the others.
        check.SetActive(true);
        // FindObjectsOfType with no arguments returns only active objects, so buttons on inactive
        // GameObjects keep their current check state.
        foreach(SetGameModeButtonSP g in FindObjectsOfType<SetGameModeButtonSP>())
        {
            if (g != this)
                g.check.SetActive(false);
        }

        // PropHunt gets its own time choices. Every other mode, unrecognised ones included, gets
        // _timeOptions, so moving off PropHunt restores the general list.
        if (ModeToSet == "PropHunt")
        {
            ConnectMenuSP.instance.timeOptions = ConnectMenuSP.instance.propHuntTimeOptions;
        }
        else
        {
            ConnectMenuSP.instance.timeOptions = ConnectMenuSP.instance._timeOptions;
        }
        // Runs after timeOptions is assigned. A TimePlay controller that reads
        // ConnectMenuSP.instance.timeOptions during SwitchMod therefore sees the list for the new
        // mode. Controllers of other types are left untouched.
        foreach(IntegerSettingControllerSP g in FindObjectsOfType<IntegerSettingControllerSP>())
        {
            if(g.type==IntegerSettingTypeSP.TimePlay)
            {
                g.SwitchMod();
            }
            
        }
        // Written on every click, even for an unrecognised mode. PlayerPrefs keeps it in memory
        // until Unity writes prefs to disk, on quit or on PlayerPrefs.Save.
        PlayerPrefs.SetString("LastSelectedGameMode",ModeToSet);
    }
}
