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
        FeedbackSP.ShowPopup("LOADING", 10);
        FeedbackSP.instance.Loading.SetActive(true);
        SinglePlayerGameManagerSP.Instance.StartCoroutine(_IngameDisconnect());
    }

    /// <summary>
    /// Leaves the match as the in-game disconnect button does, with time running again first so
    /// its wait ends even from the pause menu.
    /// </summary>
    public IEnumerator _IngameDisconnect()
    {
        Time.timeScale = 1;
        return MenuButtonSP._IngameDisconnect();
    }
}
