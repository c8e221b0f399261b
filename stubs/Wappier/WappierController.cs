// Stand-in for the loyalty-tracking SDK's controller: tracked actions and purchases are recorded and logged.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class WappierController : MonoSingletonPersistent<WappierController>
{
	/// <summary>
	/// Each action by name, each purchase as "price currency" (for example "0.99 USD").
	/// </summary>
	public readonly List<string> Tracked = new List<string>();

	public void TrackAction(string action)
	{
		Tracked.Add(action);
		Debug.Log("Wappier action: " + action);
	}

	public void TrackPurchase(float price, string currency)
	{
		string purchase = price.ToString(CultureInfo.InvariantCulture) + " " + currency;
		Tracked.Add(purchase);
		Debug.Log("Wappier purchase: " + purchase);
	}
}
