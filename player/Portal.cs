// The host's part for the game portal: the `portal` command delivers the portal's events to the
// game's callbacks, made here as the SDK makes them, and reads and writes the portal's store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace PlayerHost
{
    /// <summary>
    /// One lite and one full callbacks object live for the whole run, so every portal event reaches
    /// the same pair. The store is fetched again from Garter.I on each call.
    /// </summary>
    public static class Portal
    {
        static readonly GarterLiteCallbacks lite = new GarterLiteCallbacks();
        static readonly GarterFullCallbacks full = new GarterFullCallbacks();

        /// <summary>
        /// w[0] is the event name. A missing word throws, and Host.Run, which called this method,
        /// logs the error.
        /// </summary>
        public static void Run(List<string> w, string rest)
        {
            HGarterPlayerPrefs store = Garter.I.store;
            switch (w[0])
            {
                case "init":
                    // The nick is stored on Garter.I before the callbacks run. Lite also gets the
                    // first account-data entry from the store.
                    Garter.I.nick = rest;
                    lite.Initialized(new GarterWWW { nick = rest, accountData = store.GetAccountData()[0] });
                    full.Initialized();
                    break;
                case "shop":
                    lite.ShopButtonPressed();
                    break;
                case "sync":
                    lite.DataSynchronistationRequired();
                    break;
                case "currency":
                    // The value is parsed with a dot, whatever the culture. Lite receives it as a
                    // decimal and full receives it as a float.
                    decimal value = decimal.Parse(w[1], CultureInfo.InvariantCulture);
                    lite.CurrencyUpdate(value);
                    full.CurrencyUpdateInOwnGui((float)value);
                    break;
                case "badge":
                    lite.BadgeReceived(w.Skip(1).ToArray());
                    break;
                case "ad":
                    lite.RewardedAdCallback(rest);
                    full.RewardedAdCallback(rest);
                    break;
                case "settings":
                    lite.SettingsButtonPressed();
                    full.SettingsButtonPressed();
                    break;
                case "unfocus":
                    lite.GetUnfocused();
                    break;
                case "account":
                    // With two values after "account" the command writes them. With fewer it
                    // prints the stored account data.
                    if (w.Count > 2)
                        store.SetAccountData(w[1], w[2]);
                    else
                        Console.WriteLine("Portal account: " + string.Join(" ", store.GetAccountData()));
                    break;
                case "save":
                    // Three single words come first, and every word after them goes in as the
                    // array.
                    store.SetGameData(w[1], w[2], w[3], w.Skip(4).ToArray());
                    break;
                case "data":
                    string[] events = store.GetSaveEvents(w[1]);
                    // Prints "none" when the store has no save events for that key.
                    Console.WriteLine("Portal data: " + string.Join(" ", store.GetGameData(w[1])) + " events: " + (events == null ? "none" : string.Join(",", events)));
                    break;
                case "clear":
                    store.Clear(w[1]);
                    break;
                default:
                    Console.WriteLine("Unknown portal event: " + w[0]);
                    break;
            }
        }
    }
}
