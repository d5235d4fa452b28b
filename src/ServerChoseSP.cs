/*
 * When OnDisconnectedFromPhoton runs, it clears ConnectMenuSP.chooseserve, hides the lobby object
 * and shows the server dialog.
 */
using UnityEngine;

public class ServerChoseSP : MonoBehaviour
{
    public string GameVersion = "2.0";

    bool connected;

    int connectiontryings = 0;

    public GameObject lob;
    public GameObject serverdialog;

    void Update()
    {
        
    }

    public void us()
    {

    }
    public void eu()
    {

    }
    public void au()
    {

    }
    public void asia()
    {

    }
    public void jp()
    {

    }
    public static void chooseserverondisconect()
    {

    }

    void OnDisconnectedFromPhoton()
    {
        ConnectMenuSP.chooseserve = false;
        // Both lob and serverdialog are used without a null check, so each must be assigned in the
        // inspector.
        lob.SetActive(false);
        serverdialog.SetActive(true);
    }
}
