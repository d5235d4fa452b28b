/*
 * Switches the login menu among its panels and sends the player either to the login form or to the
 * singleplayer leaderboard. Start prefills the username and password fields from PlayerPrefs, and
 * SetScreen(int) turns each panel on or off per case, touching loadSavePanel and
 * profileSingleplayerPanel only when they are assigned. SubmitScores and case 6 hand off to the
 * AuthenticationSP singleton by raising its isSubmittingScore or isGoingSpLeaderboard flag, or by
 * starting its leaderboard coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Newtonsoft.Json;

public class LoginInterfaceSP : MonoBehaviour {

    /// <summary>
    /// The screens of SetScreen(int) that buttons name.
    /// </summary>
    public enum LoginScreens
    {
        /// <summary>
        /// Only the register screen has a name here; the other screens are reached by their int
        /// value.
        /// </summary>
        RegisterScreen = 1
    }

    /// <summary>
    /// Set in Awake; SubmitScores and case 6 also reach this menu through it.
    /// </summary>
    public static LoginInterfaceSP instance;

    public Text Feedback;

    public GameObject Main;
    public GameObject Register;
    public GameObject Recover;

    public InputField Username;
    public InputField RecoverUsername;
    public InputField Password;
    public InputField RegisterUsername;
    public InputField RegisterPassword;
    public InputField RegisterPasswordConfirm;

    /// <summary>
    /// Used without a null check in cases 3 to 6, so it must be assigned before those screens open.
    /// </summary>
    public GameObject keepOrResetStatsPanel;
    /// <summary>
    /// Optional: every case checks this panel and profileSingleplayerPanel first and skips them
    /// when they are unassigned or destroyed.
    /// </summary>
    public GameObject loadSavePanel;
    public GameObject profileSingleplayerPanel;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Only non-empty saved values replace the fields' text; an empty or missing key leaves
        // whatever the fields already held.
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("username"))) {
            Username.text = PlayerPrefs.GetString("username");
        }
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("password"))) {
            Password.text = PlayerPrefs.GetString("password");
        }
    }

    public void SubmitScores() {
        // Shows the main login panel first, then activates this object so the panel appears even
        // when the login menu was hidden.
        instance.SetScreen(0);
        gameObject.SetActive(true);
        AuthenticationSP.instance.isSubmittingScore = true;
    }
    
    public void SetScreen(LoginScreens screen)
    {
        SetScreen((int)screen);
    }

    public void SetScreen(int screen)
    {
        switch (screen)
        {
            // Hides every panel except keepOrResetStatsPanel, which it leaves as it was.
            case -1:
                Main.SetActive(false);
                Register.SetActive(false);
                Recover.SetActive(false);
                if (loadSavePanel) {
                    loadSavePanel.SetActive(false);
                }
                if (profileSingleplayerPanel) {
                    profileSingleplayerPanel.SetActive(false);
                }
                break;
            case 0:
                // The white colour is reset only here; the other cases change the text but keep
                // whatever colour it last had.
                Feedback.color = Color.white;
                Feedback.text = "Login , Create New Account or Recover your Password\n- Recover Your rank by Login\n-To see Leader Board you need to login to your account\n- If you want to submit your offline rank to your account will not work ";
                Main.SetActive(true);
                Recover.SetActive(false);
                Register.SetActive(false);
                if (loadSavePanel) {
                    loadSavePanel.SetActive(false);
                }
                if (profileSingleplayerPanel) {
                    profileSingleplayerPanel.SetActive(false);
                }
                break;
            case 1:
                Feedback.text = "Fill all the fields to create your account";
                Main.SetActive(false);
                Register.SetActive(true);
                Recover.SetActive(false);
                if (loadSavePanel) {
                    loadSavePanel.SetActive(false);
                }
                if (profileSingleplayerPanel) {
                    profileSingleplayerPanel.SetActive(false);
                }
                break;
            case 2:
                Main.SetActive(false);
                Register.SetActive(false);
                Recover.SetActive(true);
                if (loadSavePanel) {
                    loadSavePanel.SetActive(false);
                }
                if (profileSingleplayerPanel) {
                    profileSingleplayerPanel.SetActive(false);
                }
                break;
            // Cases 3 to 6 leave Recover untouched, while cases -1 to 2 leave
            // keepOrResetStatsPanel untouched.
            case 3:
                Main.SetActive(false);
                Register.SetActive(false);
                keepOrResetStatsPanel.SetActive (true);
                if (loadSavePanel) {
                    loadSavePanel.SetActive(false);
                }
                if (profileSingleplayerPanel) {
                    profileSingleplayerPanel.SetActive(false);
                }
                break;
            case 4:
                Main.SetActive(false);
                Register.SetActive(false);
                keepOrResetStatsPanel.SetActive (false);
                if (loadSavePanel) {
                    loadSavePanel.SetActive(true);
                }
                if (profileSingleplayerPanel) {
                    profileSingleplayerPanel.SetActive(false);
                }
                break;
            case 5:
                Main.SetActive(false);
                Register.SetActive(false);
                keepOrResetStatsPanel.SetActive (false);
                if (loadSavePanel) {
                    loadSavePanel.SetActive(false);
                }
                if (profileSingleplayerPanel) {
                    profileSingleplayerPanel.SetActive(true);
                }
                break;
            case 6:
                Main.SetActive(false);
                Register.SetActive(false);
                keepOrResetStatsPanel.SetActive (false);
                if (loadSavePanel) {
                    loadSavePanel.SetActive(false);
                }
                if (profileSingleplayerPanel) {
                    profileSingleplayerPanel.SetActive(false);
                }

                // With no logged-in username, this falls back to the login screen and flags that
                // the player was heading to the leaderboard; an account sees the board at once.
                if (string.IsNullOrEmpty(AuthenticationSP.instance.MyAccount.username)) {
                    // Opens case 0 and then activates this object, in the same way as
                    // SubmitScores.
                    SetScreen (0);
                    instance.gameObject.SetActive (true);
                    AuthenticationSP.instance.isGoingSpLeaderboard = true;
                } else if (!AuthenticationSP.instance.MyAccount.IsGuest) {
                    // The coroutine runs on AuthenticationSP, so its lifetime is tied to that
                    // object and not to this menu.
                    AuthenticationSP.instance.StartCoroutine (AuthenticationSP.instance.ShowSpLeaderboard ());
                }
                break;
        }
    }
}
