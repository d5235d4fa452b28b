/*
 * Loads the saved volume once, storing 1 if none exists, then applies the static volume every
 * physics step.
 */
using UnityEngine;

public class AudioManagerSP : MonoBehaviour
{
    public static float volume = 1.0f;

    private void Start()
    {
        if (PlayerPrefs.HasKey("Volume"))
            volume = PlayerPrefs.GetFloat("Volume");
        else
            PlayerPrefs.SetFloat("Volume", 1.0f);
    }

    private void FixedUpdate()
    {
        AudioListener.volume = volume;
    }
}
