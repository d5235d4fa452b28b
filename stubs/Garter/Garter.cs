// Stand-in for the Garter portal SDK (not the SDK): the entry point, the data packet it hands
// over and its sample data manager. Compiled into the game, whose local store (HGarterPlayerPrefs)
// it keeps its data in, as the SDK would.
using System;
using UnityEngine;

public class Garter
{
    static Garter instance;
    public string nick = "";
    /// <summary>
    /// The portal's local store of the account and the game's data, hash and events.
    /// </summary>
    public readonly HGarterPlayerPrefs store = new HGarterPlayerPrefs();

    public static Garter I { get { return instance ?? (instance = new Garter()); } }

    public string UserNick() { return nick; }

    public void OpenSdkWindow(string windowName) { Console.WriteLine("Portal opens window: " + windowName); }
}

/// <summary>The data the portal hands over when it initialises: the account and the game's saved data.</summary>
public class GarterWWW
{
    public string nick;
    public string accountData;
    public string gameData;
}

/// <summary>The SDK's sample data manager: keeps what the portal gives it.</summary>
public class DataManagerExample : MonoBehaviour
{
    public GarterWWW data;
    public decimal currency;
    public int posts;

    public void DataInitialized(GarterWWW www)
    {
        data = www;
        Debug.Log("Portal data initialized for " + www.nick);
    }

    public void PostData(bool reinitialize)
    {
        posts++;
        Debug.Log(reinitialize ? "Portal data posted, game reinitialized" : "Portal data posted");
    }

    public void CurrencyUpdate(decimal currencyValue)
    {
        currency = currencyValue;
        Debug.Log("Portal currency: " + currencyValue);
    }
}
