/*
 * Parameterless public methods, suitable for UI event bindings, each open one fixed external page
 * through openWindow, a function imported from "__Internal", which Unity resolves to code linked
 * into the player itself, such as a WebGL JavaScript plugin.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class Link : MonoBehaviour
{
   
    //take us to other sites
    [DllImport("__Internal", EntryPoint = "openWindow")]
    static extern void openWindow(string url);
    public void OpenPaco()
    {
        openWindow("https://www.pacogames.com/developers/example-developer");
    }

    public void Opencrazy()
    {
        openWindow("https://www.crazygames.com/t/example-developer");
    }

    public void OpenKizi10()
    {
        openWindow("https://www.kizi10.org/");
    }
   
   
    public void OpenYoutube()
    {
        openWindow("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    public void OpenAppFacebook()
    {
        openWindow("https://www.facebook.com/ExampleGamesPage/");
    }

    public void OpenDiscord()
    {
        openWindow("https://discord.gg/EXAMPLE");
    }

    


    public void OpenPlayStore()
    {
        openWindow("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }
}
