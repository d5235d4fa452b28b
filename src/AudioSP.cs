/*
 * Plays one-shot and looping sounds at world positions, creating a new GameObject with its own
 * AudioSource for each call. Awake registers the static instance through which callers reach it.
 * One-shot sounds get a DestroyAfterPlaySP component; looping ones get none and stay in the scene.
 */
using UnityEngine;

public class AudioSP : MonoBehaviour
{
    public static AudioSP instance;
    public float MaxAudioVolume = 0.5f;

    private void Awake()
    {
        instance = this;
    }

    public void PlaySound(AudioClip clip, float volume, Vector3 position)
    {
        if (clip == null || clip.name == null)
        {
            return;
        }

        GameObject go = new GameObject("SOUND_" + clip.name);
        go.transform.position = position;
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        // Example: volume 0.8 with the default MaxAudioVolume of 0.5 plays at 0.5; a negative
        // volume plays at 0.
        source.volume = Mathf.Clamp(volume, 0, MaxAudioVolume);
        source.Play();
        go.AddComponent<DestroyAfterPlaySP>();
    }

    public void PlaySoundLoop(AudioClip clip, float volume, Vector3 position)
    {
        if (clip == null || clip.name == null)
        {
            return;
        }

        GameObject go = new GameObject("SOUND_" + clip.name);
        go.transform.position = position;
        go.AddComponent<AudioSource>();
        go.GetComponent<AudioSource>().clip = clip;
        go.GetComponent<AudioSource>().volume = Mathf.Clamp(volume, 0, MaxAudioVolume);
        // Caps loops at 0.5 even when MaxAudioVolume is raised, e.g. MaxAudioVolume 1 and volume
        // 0.8 give 0.5.
        if (go.GetComponent<AudioSource>().volume > 0.5f)
            go.GetComponent<AudioSource>().volume = 0.5f;
        go.GetComponent<AudioSource>().Play();
        go.GetComponent<AudioSource>().loop = true;
    }

    public void PlaySound(AudioClip clip, float volume, Vector3 position, bool ignoreMaxAudio)
    {
        // This overload has no null check and no MaxAudioVolume clamp, so clip must not be null
        // and volume is applied as given.
        GameObject go = new GameObject("SOUND_" + clip.name);
        go.transform.position = position;
        go.AddComponent<AudioSource>();
        go.GetComponent<AudioSource>().clip = clip;
        go.GetComponent<AudioSource>().volume = volume;
        go.GetComponent<AudioSource>().Play();
        go.AddComponent<DestroyAfterPlaySP>();
    }
}
