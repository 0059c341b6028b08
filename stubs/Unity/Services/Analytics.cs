// Stand-in for the Unity Analytics service (UnityEngine.Cloud.Analytics.UnityAnalytics): StartSDK
// and CustomEvent, as the game's unityanalytics script calls them. Events are recorded in Events
// and printed, nothing is sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
	public static class UnityAnalytics
	{
		// Every custom event sent, as "name {key=value, ...}".
		public static readonly List<string> Events = new List<string>();

		public static void StartSDK(string appId)
		{
			Console.WriteLine("analytics: started " + appId);
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string line = customEventName + " {" + (eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))) + "}";
			lock (Events) Events.Add(line);
			Console.WriteLine("analytics: " + line);
		}
	}
}
