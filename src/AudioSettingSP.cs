using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class AudioSettingSP : MonoBehaviour
{
    //Slider that controlls the audio volume
    private Slider slider;

    public void Awake()
    {
        //Getting the UI Slider
        slider = GetComponent<Slider>();
    }

    //Called when the script has been enabled
    public void OnEnable()
    {
        //Setting the Slider value to the actual audio value
        slider.value = AudioListener.volume;
    }

    /// <summary>
    /// The slider value is written to the static field, the prefs and the listener. The static
    /// field matters most, because AudioManagerSP copies it to the listener on every fixed step and
    /// would overwrite a value set only on the listener.
    /// </summary>
    public void SetVolume()
    {
        AudioManagerSP.volume = slider.value;
        PlayerPrefs.SetFloat("Volume", slider.value);
        AudioListener.volume = slider.value;
    }
}
