// Stand-in for the native store-review prompt: a request is recorded and logged; no prompt is shown.
using System.Collections.Generic;
using UnityEngine;

namespace Libs
{
	public static class ReviewRequest
	{
		/// <summary>
		/// Each request as { title, message, remindLater, rate, dontAsk, link }.
		/// </summary>
		public static readonly List<string[]> Requests = new List<string[]>();

		public static void AskForReview(string title, string message, string remindLater, string rate, string dontAsk, string link)
		{
			Requests.Add(new string[] { title, message, remindLater, rate, dontAsk, link });
			Debug.Log("Review requested: " + title + " (" + link + ")");
		}
	}

	public static class ReviewLink
	{
		public static string GetLink()
		{
			return "market://details?id=com.studio.example";
		}
	}
}
