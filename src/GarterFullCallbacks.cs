using UnityEngine;

/// <summary>
/// Each callback only writes to the log and changes no game state.
/// </summary>
public class GarterFullCallbacks
{
    public void Initialized()
    {
        Debug.Log("Full SDK Initialized - all data, features and calls are available");
        // Reads Garter.I, so that instance must exist when the portal reports initialization.
        Debug.Log("UserNick: " + Garter.I.UserNick());
        // will trigger any time the data is available to initialize
        // all functions can be used during
        // if you want to disable some functions while not initialized - this is the function
    }

    public void SettingsButtonPressed()
    {
        Debug.Log("GARTER CALLBACK - open settings");
        // user pressed settings button in portal
        // mandotory to activate (pause) game to make camera input or another functionality available for player in portal game window
    }
    
    public void RewardedAdCallback(string state)
    {
        Debug.Log("rewarded-ad| " + state);
        // callback from rewarded-ad portal feature
        // used for special cases only
    }

    /// <summary>
    /// Currency arrives as a float here, while the lite callbacks receive a decimal.
    /// </summary>
    public void CurrencyUpdateInOwnGui(float currentValue)
    {
        Debug.Log("new currency value: " + currentValue);
        // used only when you want to define your own gui layer in portal for currency value viewing
        // changing currency value from game will work as usual
        // if you will not set callback - portal will use defined field (if you define it while creating data item) to show currency value in portal gui
    }
}
