using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup messages and the loading indicator. It lives through scene loads, and a load hides both.
/// </summary>
public class FeedbackSP : MonoBehaviour
{
    public static FeedbackSP instance;
    public GameObject Popup;
    public Text PopupText;
    public GameObject Loading;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Shows the message for the given seconds of real time, so it also hides while paused.
    /// </summary>
    public static void ShowPopup(string message, float duration)
    {
        instance.StopAllCoroutines();
        instance.PopupText.text = message;
        instance.Popup.SetActive(true);
        instance.StartCoroutine(instance.HideLater(duration));
    }

    public static void ClosePopup()
    {
        instance.StopAllCoroutines();
        instance.Popup.SetActive(false);
    }

    IEnumerator HideLater(float duration)
    {
        yield return new WaitForSecondsRealtime(duration);
        Popup.SetActive(false);
    }

    void OnLevelWasLoaded(int level)
    {
        ClosePopup();
        Loading.SetActive(false);
    }
}
