using UnityEngine;

/// <summary>
/// Removes a one-shot sound object once its AudioSource has finished playing.
/// </summary>
public class DestroyAfterPlaySP : MonoBehaviour
{
    void Update()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (!source || !source.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
