using UnityEngine;

/// <summary>
/// The room's end-of-match screen; IngameInterfaceSP shows it once the round or the match ends.
/// </summary>
public class InGameWinScreenSP : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
