// Stand-in for the Unity Ads service (UnityEngine.Advertisements): Advertisement, ShowOptions,
// ShowResult, with only the members the game's scripts call. No ad is shown: once initialized every
// placement is ready unless NoAdReady is set, and Show ends the ad at once, Finished, or Skipped when
// SkipAds is set.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		// Setting: ads end Skipped instead of Finished (env ADS_SKIP=1).
		public static bool SkipAds = Environment.GetEnvironmentVariable("ADS_SKIP") == "1";
		// Setting of the start: no ad is ready.
		public static bool NoAdReady;
		public static bool isSupported = true;
		static bool initialized;

		public static void Initialize(string appId, bool testMode)
		{
			initialized = true;
			Console.WriteLine("ads: initialized " + appId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady(string placementId)
		{
			return initialized && !NoAdReady;
		}

		public static void Show(string placementId, ShowOptions options)
		{
			ShowResult result = !IsReady(placementId) ? ShowResult.Failed : SkipAds ? ShowResult.Skipped : ShowResult.Finished;
			Console.WriteLine("ads: " + placementId + " " + result);
			if (options != null && options.resultCallback != null) options.resultCallback(result);
		}
	}
}
