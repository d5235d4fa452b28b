using System.Collections;
using UnityEngine;

/// <summary>
/// The single-player pause menu. Show opens it and stops time, Tab closes it again. Its own buttons
/// resume, open the settings menu and leave the match.
/// </summary>
public class tabmenuspSP : MonoBehaviour
{
    public static tabmenuspSP Instance;
    private int lastToggleFrame = -1;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The menu object is active when the map loads, so Instance is set; it starts closed.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The Tab that opened the menu in this frame does not close it again.
    /// </summary>
    public void Show()
    {
        if (gameObject.activeSelf || lastToggleFrame == Time.frameCount)
        {
            return;
        }
        lastToggleFrame = Time.frameCount;
        gameObject.SetActive(true);
        Time.timeScale = 0;
        GameResourcesSP.instance.CursorLocked = false;
    }

    void Update()
    {
        if (ControlFreak2.CF2Input.GetKeyDown(KeyCode.Tab) && lastToggleFrame != Time.frameCount)
        {
            Resume();
        }
    }

    public void Resume()
    {
        lastToggleFrame = Time.frameCount;
        gameObject.SetActive(false);
        Time.timeScale = 1;
        SinglePlayerGameManagerSP.Instance.weaponsAvailableGrid.SetActive(true);
        GameResourcesSP.instance.CursorLocked = true;
    }

    public void OpenSettings()
    {
        SinglePlayerGameManagerSP.Instance.settingsMenu.SetActive(true);
        gameObject.SetActive(false);
    }

    public void IngameDisconnect()
    {
        SinglePlayerGameManagerSP.Instance.StartCoroutine(_IngameDisconnect());
    }

    /// <summary>
    /// Time runs again first. A campaign mission exits to LOGIN with ConnectMenuSP destroyed, free
    /// play exits to the single-player menu, and a scene without a game manager exits to "Main".
    /// </summary>
    public IEnumerator _IngameDisconnect()
    {
        Time.timeScale = 1;
        FeedbackSP.ShowPopup("LOADING", 10);
        FeedbackSP.instance.Loading.SetActive(true);
        yield return new WaitForSeconds(1);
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
}
