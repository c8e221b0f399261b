// Stand-in for the analytics SDK and its build settings: events are recorded in memory and logged.
using System.Collections.Generic;
using GaldaLin.Analytics.Implementation;
using UnityEngine;

namespace GaldaLin.Analytics.Implementation
{
	public class AnalyticsEvent
	{
		public readonly string Name;
		public readonly float Value;

		public AnalyticsEvent(string name) : this(name, 0)
		{
		}

		public AnalyticsEvent(string name, float value)
		{
			Name = name;
			Value = value;
		}
	}
}

namespace GaldaLin.Analytics
{
	public class AGAnalytics : AutoSerializedAsset<AGAnalytics>
	{
		public readonly List<AnalyticsEvent> Events = new List<AnalyticsEvent>();

		public void PushEvent(AnalyticsEvent analyticsEvent)
		{
			Events.Add(analyticsEvent);
			Debug.Log("Analytics event: " + analyticsEvent.Name + " " + analyticsEvent.Value);
		}
	}

	public class AGBuildSettings : AutoSerializedAsset<AGBuildSettings>
	{
		public bool areCheatsEnabled;
		/// <summary>
		/// The build number; a higher one than the stored one counts as a new version.
		/// </summary>
		public int lastBuildId = 1;
	}
}
