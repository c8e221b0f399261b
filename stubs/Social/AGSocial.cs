// Stand-in for the social-network SDK: no Facebook; a feed post is recorded and logged.
using System.Collections.Generic;
using UnityEngine;

namespace GaldaLin.SocialNetworks
{
	public class AGSocial : AutoSerializedAsset<AGSocial>
	{
		public bool IsFBSupported;

		/// <summary>
		/// Each post as { link, name, caption, description, picture }.
		/// </summary>
		public readonly List<string[]> Feeds = new List<string[]>();

		public static AGSocial Instance
		{
			get { return Asset; }
		}

		public void FBFeed(string link, string name, string caption, string description, string picture)
		{
			Feeds.Add(new string[] { link, name, caption, description, picture });
			Debug.Log("Facebook feed: " + name + " - " + caption);
		}
	}
}
