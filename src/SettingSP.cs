/*
 * Holds mouse sensitivity and graphics quality for a screen that has its own slider and quality
 * label. Start loads both values from PlayerPrefs, and the update methods write them back on
 * change. It shares the "sensitivity" and "quality" keys with SettingsSP, whose quality buttons
 * also refresh this class's label.
 */
using DalvoMex.Utilities.Unity.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingSP : SingletonSP<SettingSP>
{
    /// <summary>
    /// Set in Awake to the most recent instance, separately from the Instance that SettingsSP reads
    /// from the base class.
    /// </summary>
    public static SettingSP instance;

    public float Sensitivity = 1.5f;
    public float OriginalSensitivity;

        public Slider senseSlider;

    public bool IsInGame;
    public KeyboardStyleSP style;

    public Text qualityText;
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
        // GetFloat returns 0 for a missing key, so an unsaved value and a saved 0 both take the
        // 1.5 default. A saved 25 would be clamped to 10.
        if (PlayerPrefs.GetFloat("sensitivity") != 0)
        {
            Sensitivity = Mathf.Clamp(PlayerPrefs.GetFloat("sensitivity"), 0.1f, 10.0f);
            OriginalSensitivity = Sensitivity;
            
            senseSlider.value=Sensitivity;

        }
        else
        {
            Sensitivity = 1.5f;
            OriginalSensitivity = 1.5f;
            senseSlider.value=Sensitivity;
            
        }

        // Without a saved quality level, level 3 applies.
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

        // Shows the name of whichever level is active, so it must run after SetQualityLevel has
        // been applied.
        qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];

       
    }

    /// <summary>
    /// Steps the quality up, relabels it, and persists the new index so the next OnStart restores
    /// it.
    /// </summary>
    public void SetNextQualityLevel()
    {
        QualitySettings.IncreaseLevel();
        qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
        PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());
    }
     public void SetPreviousQualityLevel()
    {
        QualitySettings.DecreaseLevel();
         qualityText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
        PlayerPrefs.SetInt("quality", QualitySettings.GetQualityLevel());
    }

    /// <summary>
    /// Clamps the value to the range 0.1 to 10 and saves it. It does not move senseSlider, so a
    /// caller passing a value that did not come from the slider leaves the slider showing the old
    /// value.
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
