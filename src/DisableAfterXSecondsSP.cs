using System.Collections;
using UnityEngine;

/// <summary>
/// Hides its object the given seconds after it is enabled. OnEnable is public so a caller can
/// restart the timer.
/// </summary>
public class DisableAfterXSecondsSP : MonoBehaviour
{
    public float seconds = 3;

    public void OnEnable()
    {
        StartCoroutine(DisableLater());
    }

    IEnumerator DisableLater()
    {
        yield return new WaitForSeconds(seconds);
        gameObject.SetActive(false);
    }
}
