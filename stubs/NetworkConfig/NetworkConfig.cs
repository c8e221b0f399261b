// Stand-in for the remote key/value configuration: there is no server, so every key is unknown (null).
using System.Collections.Generic;
using UnityEngine;

public class NetworkConfig : MonoSingletonPersistent<NetworkConfig>
{
	/// <summary>
	/// The keys asked for, in order.
	/// </summary>
	public readonly List<string> Asked = new List<string>();

	public string GetValue(string key)
	{
		Asked.Add(key);
		Debug.Log("Network config asked for " + key + ": none");
		return null;
	}
}
