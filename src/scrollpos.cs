/*
 * Restores a ScrollRect's scroll position from PlayerPrefs on Start and saves it again whenever
 * SaveScroll is called.
 */
using UnityEngine;
using UnityEngine.UI;
public class scrollpos : MonoBehaviour
{
    public ScrollRect myScrollRect = null;

    void Start()
    {
        myScrollRect.verticalNormalizedPosition
            = PlayerPrefs.GetFloat("vertScroll");
        myScrollRect.horizontalNormalizedPosition
            = PlayerPrefs.GetFloat("horiScroll");

        // GetFloat returns 0 for a missing key, so on first run the vertical position is replaced
        // with 0.82 while horizontal stays 0.
        if (!PlayerPrefs.HasKey("vertScroll"))
        {
            myScrollRect.verticalNormalizedPosition = 0.82f;
        }
    }

    public void SaveScroll()
    {
        PlayerPrefs.SetFloat("vertScroll",
                myScrollRect.verticalNormalizedPosition);
        PlayerPrefs.SetFloat("horiScroll",
                myScrollRect.horizontalNormalizedPosition);
    }
}
