using UnityEngine;

public class GarterLiteCallbacks
{
	GameObject objectWithScript;

	string nameOfGameObjectContainingScriptForDataManagement = "ExampleObjectForSdkInteraction"; // setting path to the object with necessary script

	/// <summary>
	/// Returns null until Initialized has found the object, or when the object has no
	/// DataManagerExample.
	/// </summary>
	private DataManagerExample GameSdkManagerExample()
	{
		DataManagerExample reqScript = null;
		if (objectWithScript != null)
		{
			objectWithScript.GetComponent(typeof(DataManagerExample));
			reqScript =	objectWithScript.GetComponent(typeof(DataManagerExample)) as DataManagerExample;
		}
		else
		{
			Debug.LogError("GARTER | GameObject was not found. Set right path to the required function");
		}
		return reqScript;
	}

	public void Initialized(GarterWWW www)
	{
		// The object is looked up only here. GameObject.Find matches only active objects, so the
		// callbacks do nothing before this or if none matches.
		objectWithScript = GameObject.Find(nameOfGameObjectContainingScriptForDataManagement);
		if (GameSdkManagerExample() != null)
		{
			GameSdkManagerExample().DataInitialized(www);
		}
	}

	/// <summary>
	/// Opens the portal's exchange window without involving the game script.
	/// </summary>
	public void ShopButtonPressed()
	{
		// triggered when shop button is pressed in portal menu
		// player wants to see special game offers
		Garter.I.OpenSdkWindow("exchange");
	}

	public void DataSynchronistationRequired()
	{
		if (GameSdkManagerExample() != null)
		{
			GameSdkManagerExample().PostData(true); //true - in case new data are received -> initialize game with new values	// false - just warning message
		}
	}

	public void CurrencyUpdate(decimal currencyValue)
	{
		if (GameSdkManagerExample() != null)
		{
			GameSdkManagerExample().CurrencyUpdate(currencyValue);
		}
	}

	public void SettingsButtonPressed()
	{
		Debug.Log("GARTER CALLBACK - open settings");
		// user pressed settings button in portal
		// mandotory to activate (pause) game to make camera input or another functionality available for player in portal game window
	}

	/// <summary>
	/// Logs each badge in order. An empty array logs nothing.
	/// </summary>
	public void BadgeReceived(string[] badgeName)
	{
		for(byte i = 0; i < badgeName.Length; i++)
		{
			Debug.Log("Badge received | "+badgeName[i]);
			// callback - user has reached a milestone
			// string value is milestone item name (.Item)
		}
	}

	public void RewardedAdCallback(string state)
	{
		Debug.Log("rewarded-ad| "+state);
		// callback from rewarded-ad portal feature
		// used for special cases only
	}

	public void GetUnfocused()
	{
	}
}
