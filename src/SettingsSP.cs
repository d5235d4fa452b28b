/*
 * Single-player settings holder. It loads mouse sensitivity and quality level from PlayerPrefs and
 * mirrors them onto whichever interface applies: LobbyInterfaceSP when IsInGame is false,
 * IngameInterfaceSP when it is true. Quality steps update that interface's label, persist the
 * level, and refresh SettingSP's label as well. IsInGame has to be set before Start runs for
 * OnStart to target the right interface.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsSP : MonoBehaviour
{
    public static SettingsSP instance;

    public float Sensitivity = 1.5f;
    public float OriginalSensitivity;

    public bool IsInGame;
    public KeyboardStyleSP style;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        OnStart();
    }

    public void OnStart()
    {
        // A missing key reads as 0, so it falls to the 1.5 default. Stored values are clamped to
        // the range 0.1 to 10.
        if (PlayerPrefs.GetFloat("sensitivity") != 0)
        {
            Sensitivity = Mathf.Clamp(PlayerPrefs.GetFloat("sensitivity"), 0.1f, 10.0f);
            OriginalSensitivity = Sensitivity;

            // Returning here in the LOGIN scene also skips the quality block at the end of this
            // method, so no saved level is applied there.
            if (SceneManager.GetActiveScene().name == "LOGIN")
                return;

            if (IsInGame)
            {
                if (IngameInterfaceSP.instance != null)
                {
                    IngameInterfaceSP.instance.Sensitivity.value = Sensitivity;
                }
            }
            else
            {
                if (LobbyInterfaceSP.instance != null)
                {
                    LobbyInterfaceSP.instance.Sensitivity.value = Sensitivity;
                }
            }
        }
        else
        {
            Sensitivity = 1.5f;
            OriginalSensitivity = 1.5f;

            // Same early exit as above: in LOGIN the quality block is skipped here too.
            if (SceneManager.GetActiveScene().name == "LOGIN")
                return;
            if (!IsInGame)
            {
                if (LobbyInterfaceSP.instance != null)
                {
                    LobbyInterfaceSP.instance.Sensitivity.value = Sensitivity;
                }
            }
            else
            {
                if (IngameInterfaceSP.instance != null)
                {
                    IngameInterfaceSP.instance.Sensitivity.value = Sensitivity;
                }
            }
        }

        // Without a saved quality level, level 3 applies, as in SettingSP.
        if(PlayerPrefs.HasKey("quality"))
        {
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality"));
              ApplyFeedback();
        }
        else
        {
            QualitySettings.SetQualityLevel(3);
            ApplyFeedback();
        }
    }

    public void ApplyFeedback()
    {
        // In the LOGIN scene no label is updated.
        if (SceneManager.GetActiveScene().name == "LOGIN")
        
            return;
        if (!IsInGame)
        {
            if (LobbyInterfaceSP.instance != null)
            {
                LobbyInterfaceSP.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
            }
        }
        else if(!SinglePlayerGameManagerSP.Instance && RoomMultiplayerMenuSP.instance)
        {
            // Reached only in game when SinglePlayerGameManagerSP.Instance is absent and
            // RoomMultiplayerMenuSP.instance is present. Unity's bool conversion treats destroyed
            // objects as absent.
            IngameInterfaceSP.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
        }
    }

    public void SetNextQualityLevel()
    {
        QualitySettings.IncreaseLevel();
        if (!IsInGame)
        {
            if (LobbyInterfaceSP.instance)
            {
                LobbyInterfaceSP.instance.QualityLevel.text =
                QualitySettings.names[QualitySettings.GetQualityLevel()];
            }
        }
        else if(IngameInterfaceSP.instance)
        {
            IngameInterfaceSP.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
        }

        
        PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());

        // Keeps SettingSP's label in step with the level changed here, when that singleton exists.
        if(SettingSP.Instance)
        SettingSP.Instance.qualityText.text=QualitySettings.names[QualitySettings.GetQualityLevel()];

    }

     public void SetPreviousQualityLevel()
    {
        QualitySettings.DecreaseLevel();
        if (!IsInGame)
        {
            if (LobbyInterfaceSP.instance)
            {
                LobbyInterfaceSP.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
            }
        }
        else if(IngameInterfaceSP.instance)
        {
            IngameInterfaceSP.instance.QualityLevel.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
        }
          
        
        PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());

        if(SettingSP.Instance)
        SettingSP.Instance.qualityText.text=QualitySettings.names[QualitySettings.GetQualityLevel()];

    }

    /// <summary>
    /// Clamps to 0.1–10 and writes the same "sensitivity" key that SettingSP uses, so the last
    /// writer wins.
    /// </summary>
    public void UpdateSensitivity(float sens)
    {
        Sensitivity = Mathf.Clamp(sens, 0.1f, 10.0f);
        OriginalSensitivity = Sensitivity;
        PlayerPrefs.SetFloat("sensitivity", Sensitivity);
    }

    public void UpdateKeyboardStyle(KeyboardStyleSP s)
    {
        style = s;
    }
}
